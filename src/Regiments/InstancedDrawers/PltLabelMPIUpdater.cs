/*
 * Builds the per-instance data for a platoon's instanced label: type icon and colours, health with
 * a lagging bar, morale, reload, ammo, cover, selection and dismount counts. OnEnable finds the
 * platoon among the parents, subscribes to damage and, for mechanized platoons, dismount-death
 * events, and creates the timers; OnDisable undoes each step. Update eases the lagging health and
 * dismount values, and the event handlers hold that easing back briefly after a loss.
 * AddMPIAInstanceData reads the platoon state and writes one entry at the array's current count.
 */
using meldefen.Regiments.GUI;
using meldefen.Regiments.GUI.WorldGUI;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Platoons.Damage;
using meldefen.Regiments.Platoons.Modules;
using meldefen.Regiments.UserActions;

using System;

using UnityEngine;

namespace meldefen.Regiments.InstancedDrawers
{
    public class PltLabelMPIUpdater : MonoBehaviour, IMPIUpdater
    {
        protected PlatoonCore platoon;
        protected bool hasFoundPlt;

        protected PlatoonCarryModule carryModule;
        protected bool hasCarryModule;

        PltLabelManager manager;

        public CanvasGroup canvasGroup;
        public PltLabelNames pltNames;

        Color typeIconColor;
        Color typeIconBkgColor;

        ColorAnimator ammoColorAnim;

        float hpLagValue;
        RTTimer lagTimer;

        const float minDmgSensitivity = 0.5f;
        const float lag = 0.35f;
        const float boidLag = 0.5f;

        float boidLagCount;
        RTTimer boidLagTimer;

        bool isMech;

        protected void Awake()
        {
            manager = PltLabelManager.active;

            // The refit ammo icon ping-pongs between the refit colour and an almost transparent
            // copy of it over 0.5.
            ammoColorAnim = new ColorAnimator(manager.refitColor, manager.refitColor._SwitchAlpha(0.01f), 0.5f, ColorAnimator.eMode.PingPong);
        }

        protected void OnEnable()
        {
            platoon = null;
            // A PlatoonCore must be on this object or a parent, since the lines below use it
            // without a check.
            platoon = GetComponentInParent<PlatoonCore>();
            hasFoundPlt = true;

            carryModule = platoon.GetComponent<PlatoonCarryModule>();
            hasCarryModule = carryModule != null;

            // Each enable gets its own persistent timer of length lag; stopping and
            // force-finishing it leaves it done, so the health bar eases freely until the first
            // heavy hit.
            lagTimer = TimerManager.active.GetRTPersistentTimer(lag, "pltMPIlag");
            lagTimer.Stop();
            lagTimer.ForceFinish();

            platoon.events.Damaged += DamageEventHandler;

            // Starting the lagging value at current HP keeps the bar from sweeping when the label
            // appears.
            hpLagValue = platoon.health.relativeHP;

            isMech = platoon.parameters.isMechanized;
            if (isMech) {
                // The dismount timer is set up the same way and started by BoidDied.
                boidLagTimer = TimerManager.active.GetRTPersistentTimer(lag, "pltMPIboidlag");
                boidLagTimer.Stop();
                boidLagTimer.ForceFinish();

                platoon.events.BoidDied += BoidDiedHandler;

                boidLagCount = isMech ? platoon.dismounts.aliveBoidCount : 0;
            }
        }

        protected void OnDisable()
        {
            // The isMech flag from OnEnable decides whether the dismount handler and timer exist
            // to be removed.
            platoon.events.Damaged -= DamageEventHandler;
            TimerManager.active.RemovePersistentTimer(lagTimer);
            if (isMech) {
                platoon.events.BoidDied -= BoidDiedHandler;
            }
            if (isMech) {
                TimerManager.active.RemovePersistentTimer(boidLagTimer);
            }
            platoon = null;
            hasFoundPlt = false;
        }

        void Update()
        {
            var hp = platoon.health.relativeHP;
            // The lagging HP eases only after the post-damage timer is done, or at once when the
            // gap exceeds 0.33 so large losses are not held back. Lerp by unscaledDeltaTime closes
            // that fraction of the gap each frame, about 1.7% at 60 fps, regardless of game time
            // scale.
            if (lagTimer.isDone || Mathf.Abs(hpLagValue - hp) > 0.33f) {
                hpLagValue = Mathf.Lerp(hpLagValue, hp, Time.unscaledDeltaTime);
            }

            if (isMech) {
                // Same rule for dismounts with a gap threshold of 5; e.g. a lagging 12 against 6
                // alive eases even while the timer runs.
                if (boidLagTimer.isDone || Mathf.Abs(boidLagCount - platoon.dismounts.aliveBoidCount) > 5) {
                    boidLagCount = Mathf.Lerp(boidLagCount, platoon.dismounts.aliveBoidCount, Time.unscaledDeltaTime);
                }
            }
        }

        public void AddMPIAInstanceData(IMPIArray mpia)
        {
            if (!(mpia is PltLabelMaterialPropertyItemArray mpiaTyped)) {

                throw new ArgumentException("InstancedDraw Exception: MPIA type is incompatible with updater");
            }

            // Fills the typeIconColor fields that the entry below reads.
            AdjustTypeIconColor();

            GetMoraleValues(out var moraleValue, out var moraleColor);

            // Only the player's own platoons show aim or reload progress; others keep 0, which
            // also sets aimingActive to 0.
            var aimBarValue = 0f;
            var aimBarColor = default(Color);
            if (platoon.isPlayerPlatoon) {
                GetReloadProgress(out aimBarValue, out aimBarColor);
            }

            GetAmmoValues(out var ammoIcon, out var ammoColor);

            // Later checks override earlier ones: negative cover (3) beats a prepared trench (2),
            // which beats plain cover (1); 0 means none.
            var coverIcon = 0;
            if (platoon.mobility.isInCover) {
                coverIcon = 1;
            }
            if (platoon.trench.state == eTrenchState.Prepared) {
                coverIcon = 2;
            }
            if (platoon.mobility.isNegCover) {
                coverIcon = 3;
            }

            var idx = mpiaTyped.mpiCount;
            // Identification shows as full when the platoon is identified or a global override
            // shows everything. Allegiance is 0 for the player's own, 1 for the active player's
            // side, 2 otherwise. Companies get unitCount 0 and bkgType 1; coyState is 1 for a
            // company, 2 when isSlave, else 0. The mode bar shows unload progress while unloading,
            // else transition progress for identified platoons. xpLevel is offset by one, so
            // unidentified platoons report 1. Dismount counts appear only for mechanized platoons
            // whose names are visible but not displayed.
            mpiaTyped.properties[idx] = new PltLabelMaterialPropertyItemArray.PltLabelProperties {
                typeIcon = (int)platoon.displayType,
                identStatus = (int)(platoon.isIdentified || GLOBALOVERRIDES.ALL_PRESENTATIONS_VISIBLE ? eIdentification.Full : platoon.status.identifiedStatus.ident),
                typeMod1 = (int)platoon.displayModifier1,
                typeMod2 = (int)platoon.displayModifier2,
                typeIconColor = typeIconColor,
                typeIconBkgColor = typeIconBkgColor,
                altModeActive = platoon.mode.currentMode == ePltMode.Special ? 1 : 0,
                allegianceType = platoon.isPlayerPlatoon ? 0 : platoon.side == GameQueries.activePlayer.side ? 1 : 2,
                unitCount = !platoon.isCompany ? platoon.unitCount : 0,
                hpValue = platoon.health.relativeHP,
                hpLagValue = hpLagValue,

                moraleValue = moraleValue,
                moraleColor = moraleColor,

                modeBarActive = hasCarryModule && carryModule.state == PlatoonCarryModule.eState.Unloading ? 1 : platoon.isIdentified && platoon.mode.isInTransition ? 1 : 0,
                modeBarValue = hasCarryModule && carryModule.state == PlatoonCarryModule.eState.Unloading ? carryModule.unloadProgress : platoon.mode.transitionProgress,
                aimingActive = aimBarValue == 0 ? 0 : 1,
                aimingValue = aimBarValue,
                aimingColor = aimBarColor,
                xpLevel = (int)(platoon.isIdentified ? platoon.experience.XPLevel : 0) + 1,
                xpColor = PlatoonIcons.active.GetXPColor(platoon.isIdentified ? platoon.experience.XPLevel : 0),
                holdFire = !platoon.isPlayerPlatoon || platoon.fireMode.currentMode != eFireMode.HoldFire ? 0 : 1,
                ammoIconActive = ammoIcon,
                ammoIconColor = ammoColor,
                fadeVal = canvasGroup.alpha,
                isSelected = IsSelected(platoon) ? 1 : 0,
                coverIcon = coverIcon,
                boidCount = platoon.parameters.isMechanized && pltNames.isVisible && !pltNames.shouldDisplay ? platoon.dismounts.aliveBoidCount : 0,
                boidLagCount = platoon.parameters.isMechanized && pltNames.isVisible && !pltNames.shouldDisplay ? boidLagCount : 0,
                bkgType = !platoon.isCompany ? 0 : 1,
                coyState = platoon.isCompany ? 1 : platoon.isSlave ? 2 : 0,
            };

            // Advancing the count makes the next updater in the cycle write the following entry.
            mpiaTyped.Increment();
        }

        /// <summary>
        /// A platoon counts as selected when it is, when it isSlave and its company leader is
        /// selected, or when it is a company with any selected slave platoon, so a company and its
        /// members highlight together.
        /// </summary>
        bool IsSelected(PlatoonCore platoon)
        {
            if (platoon.isSelected) {
                return true;
            }

            if (platoon.isSlave && platoon.coyLeader.isNotNull()) {
                return platoon.coyLeader.isSelected;
            }

            if (platoon.isCompany) {
                return platoon.leaderModule.slavePlts.Exists(s => s.isSelected);
            }

            return false;
        }

        void GetReloadProgress(out float reloadValue, out Color reloadColor)
        {
            // Aim progress is tried first with the aim colour; the second query, with true, uses
            // the reload colour; when neither reports progress the bar gets 0 and a clear colour.
            if (platoon.weaponQueries.TryGetAimReloadProgress(out var processBarProgressRel)) {
                reloadValue = processBarProgressRel;
                reloadColor = manager.aimColor;
                return;
            }

            if (platoon.weaponQueries.TryGetAimReloadProgress(out processBarProgressRel, true)) {
                reloadValue = processBarProgressRel;
                reloadColor = manager.reloadColor;
                return;
            }

            reloadValue = 0;
            reloadColor = Color.clear;
        }

        void GetAmmoValues(out float ammoIcon, out Color ammoColor)
        {
            ammoIcon = 0;
            ammoColor = Color.clear;

            // Ammo warnings show only for Blue platoons; refitting wins, then critical ammo, then
            // ammo01 below 0.45, e.g. 0.4 shows the low colour.
            if (platoon.side != eSides.Blue) {

                return;
            }

            if (platoon.refit.isRefitting) {

                ammoIcon = 1f;
                ammoColor = ammoColorAnim.currentColor;
                return;
            }

            if (platoon.ammo.ammoCritical) {
                ammoIcon = 1f;
                ammoColor = manager.criticalColor;
                return;
            }

            if (platoon.ammo.ammo01 < 0.45f) {
                ammoIcon = 1f;
                ammoColor = manager.lowColor;
                return;            
            }

            ammoIcon = 0f;
        }

        void GetMoraleValues(out float moraleValue, out Color moraleColor)
        {
            moraleColor = Color.clear;
            moraleValue = platoon.suppression.relativeSuppression;

            // The value is always the relative suppression; the state picks only the colour, and
            // any other state leaves it clear.
            switch (platoon.suppression.currentState) {
                default:
                    return;

                case eSupressionState.Calm:
                    moraleColor = new Color(0.8f, 0.8f, 0.8f);
                    return;

                case eSupressionState.Supressed:
                    moraleColor = new Color(0.9f, 0.4f, 0.2f);
                    return;

                case eSupressionState.Panic:
                    moraleColor = new Color(1f, 0.2f, 0.2f);
                    return;
            }
        }

        /// <summary>
        /// Focused means the cursor's player platoon or part of an active drag selection, but never
        /// while attaching or with the cursor over UI.
        /// </summary>
        bool isFocused {
            get {
                if (InputStateController.active.state == InputStateController.eInputState.Attaching) {
                    return false;
                }

                if (CursorData.active.isOverUI) {
                    return false;
                }

                if (CursorData.active.playerPlatoon == platoon) { 
                    return true;
                }

                if (SelectionUserAction.instance.isActiveDragSelection && SelectionUserAction.instance.IsPltFocused(platoon, true)) { 
                    return true;
                }

                return false;
            }
        }

        void AdjustTypeIconColor()
        {
            var isPlayer = platoon.isPlayerPlatoon;
            var subClr = platoon.commander.color;
            var baseClr = isFocused || platoon.isSelected ? manager.iconColorSelected : manager.iconColorUnselected;

            // Retreating platoons get desaturated colours whatever their focus or selection.
            if (platoon.isRetreating) {
                typeIconColor = baseClr.GetDesaturatedColor();
                typeIconBkgColor = subClr.GetDesaturatedColor();
                return;
            }

            // A focused but unselected player platoon shows the full selected colours as a hover
            // highlight.
            if (isFocused && !platoon.isSelected && isPlayer) {
                typeIconColor = baseClr;
                typeIconBkgColor = subClr;
                return;
            }

            // Otherwise the player's unselected platoons dim to 80%, and other platoons blend 30%
            // toward the commander colour.
            typeIconColor = isPlayer ? platoon.isSelected ? baseClr : baseClr._Mult(0.8f) : Color.Lerp(baseClr, subClr, 0.3f);
            typeIconBkgColor = subClr.GetIconSelectionColor(platoon.isSelected);
        }

        void DamageEventHandler(DamageData dmgData)
        {
            // Hits below 0.5 are ignored and a running timer is not restarted, so a burst of hits
            // holds the bar back only for one timer length.
            if (lagTimer.isDone && dmgData.damage >= minDmgSensitivity) {

                lagTimer.Start();
            }
        }

        void BoidDiedHandler()
        {
            // A running timer is not restarted, so several deaths in a row share one hold.
            if (boidLagTimer.isDone) {
                boidLagTimer.Start();
            }
        }
    }
}
