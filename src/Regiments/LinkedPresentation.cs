/*
 * Presentation that also ties visibility to the platoon found among its parents. Rendering needs
 * both the distance check and a spotting check, unless presentations are globally disabled,
 * manually overridden, or globally forced visible. Updates run only once a platoon is found and
 * stop for good when the PlatoonRemoved event reports that platoon. The spotting check can further
 * filter enemy platoons by how fully they are identified.
 */
using UnityEngine;
using meldefen.Regiments.Platoons;

namespace meldefen.Regiments {
    public class LinkedPresentation : Presentation {
        public bool displayWhenSpotted = true;
        public bool displayWhenHidden;

        public bool allowWhenFullID = true;
        public bool allowWhenPartialID = true;
        public bool constrainByID = false;
        public bool allowWhenNoneID = false;

        protected PlatoonCore platoon;
        /// <summary>
        /// Latches true on the first successful lookup, so the lookup and event subscription happen
        /// at most once per component.
        /// </summary>
        protected bool foundPlatoon;

        protected bool allowUpdates;

        protected override void Start() {
            base.Start();
            RecachePlatoon();
        }

        private void OnEnable() {
            // OnEnable may run before Start; both call RecachePlatoon and the latch stops a second
            // subscription.
            RecachePlatoon();
        }

        protected override void SceneUpdate() {
            if (allowUpdates)
                base.SceneUpdate();
        }

        void RecachePlatoon() {
            if (foundPlatoon)
                return;

            platoon = GetComponentInParent<PlatoonCore>();
            foundPlatoon = NullChecks.isNotNull(platoon);

            if (foundPlatoon){
                allowUpdates = true;
                PlatoonEvents.PlatoonRemoved += PlatoonRemovedHandler;
            }
        }

        void PlatoonRemovedHandler(PlatoonCore plt, PlatoonDeathEventData pded){
            // The event is raised for every platoon, so others are ignored here.
            if(plt != platoon)
                return;

            allowUpdates = false;
            PlatoonEvents.PlatoonRemoved -= PlatoonRemovedHandler;
        }

        protected override bool RenderingCheck() {
            if (RENDERINGOVERRIDES.DISABLE_ALL_PRESENTATIONS)
                return false;

            if (manualOverride != eManualOverride.None)
                return ManualOverrideCheck();

            if (GLOBALOVERRIDES.ALL_PRESENTATIONS_VISIBLE)
                return true;

            return DoDistanceCheck() && DoSpottingCheck();
        }

        protected bool DoSpottingCheck() {
            // platoon is non-null here because SceneUpdate only reaches the render check while
            // allowUpdates is set, which requires a found platoon.
            var isSpotted = platoon.IsVisibleToPlr();

            // Only spotted enemy platoons are filtered; e.g. an enemy with Type identification and
            // allowWhenPartialID false is treated as hidden and then shows only if
            // displayWhenHidden is set.
            if (constrainByID && isSpotted && platoon.side != GameQueries.activePlayer.side) {
                var ident = platoon.status.identifiedStatus.ident;

                if (ident == eIdentification.Full)
                    isSpotted = allowWhenFullID == true;
                else if (ident == eIdentification.Type)
                    isSpotted = allowWhenPartialID == true;
                else if (ident == eIdentification.None)
                    isSpotted = allowWhenNoneID == true;
            }

            // Spotted objects follow displayWhenSpotted, hidden ones follow displayWhenHidden.
            if (isSpotted && displayWhenSpotted == false)
                return false;

            if (!isSpotted && displayWhenHidden == false)
                return false;

            return true;
        }
    }
}
