using System;
using UnityEngine;
using meldefen.Regiments.GUI.WorldGUI;

namespace meldefen.Regiments.Platoons.Modules
{
    /// <summary>
    /// Raises WasScouted once, when the platoon is identified or removed with an EoL state of Removed.
    /// </summary>
    public class PlatoonScoutTargetModule : PlatoonBaseClass
    {
        public event Action WasScouted;

        PltLabelScoutTarget labelModule;
        bool wasScouted;


        public void Init(PltLabelScoutTarget labelModule)
        {
            this.labelModule = labelModule;
            CacheLinksFromOther(this, GetComponent<PlatoonCore>());
        }


        protected override void PltRemovedHandler(PlatoonCore plt, PlatoonDeathEventData pded)
        {
            base.PltRemovedHandler(plt, pded);
            if (!IsEventApplicable(plt))
                return;

            // A plain removal (not a kill or retreat) also counts as scouted.
            if (!wasScouted && pded.eolState == ePltEOLState.Removed)
            {
                wasScouted = true;
                WasScouted?.Invoke();
            }

            // Clearing the event drops subscribers so it never fires twice.
            WasScouted = null;
        }


        void Update()
        {
            if (wasScouted)
                return;

            if (platoon.isIdentified)
            {
                wasScouted = true;
                labelModule.Show();
                WasScouted?.Invoke();
                WasScouted = null;
            }
        }
    }
}
