/*
 * Tracks a platoon's ammunition as a pool of points scaled by unit count and flags when it runs
 * low. OnCustomSpawnInit fills the pool from the current unit count and builds a FloatTransition
 * with one threshold level, whose callbacks set and clear ammoCritical. Until OnCustomSpawnInit
 * runs, SetAmmo ignores every change. Firing code checks IsAmmoAvailable before UseAmmo, and
 * refills go through SetAmmoLeft or RestoreAmmo01; all of these funnel into SetAmmo. Start
 * subscribes to unit losses, which trim the pool proportionally, and the subscription is dropped
 * when the platoon itself is removed.
 */
namespace meldefen.Regiments.Platoons
{
    using System;
    using Audio;
    using Projectiles;
    using Units;
    using UnityEngine;

    public class PlatoonAmmo : PlatoonBaseClass
    {
        protected float maxAmmoPoints;
        protected float currentAmmoPoints;
        protected FloatTransition ammoTransition;

        /// <summary>
        /// Capacity for the surviving units, used only for the ammo01 ratio; maxAmmoPoints stays at
        /// full-strength capacity.
        /// </summary>
        protected float currentMaxAmmoPoints
        {
            get
            {
                return ammoPerUnit * platoon.unitCount;
            }
        }

        private int ammoPerUnit
        {
            get
            {
                // When overrideAmmo is set, parameters.altAmmoPerUnit replaces the unit type's own
                // count.
                if (!parameters.overrideAmmo)
                    return parameters.unitParameters.mainAmmoCountPerUnit;
                return parameters.altAmmoPerUnit;
            }
        }

        public float ammo01
        {
            get
            {
                // With no units the ratio would divide by zero, so it reports full.
                if (currentMaxAmmoPoints == 0f)
                    return 1f;
                return currentAmmoPoints / currentMaxAmmoPoints;
            }
        }

        public bool ammoCritical { get; protected set; }

        private void Start()
        {
            PlatoonEvents.UnitRemoved += UnitDeathHandler;
        }

        protected override void PltRemovedHandler(PlatoonCore plt, PlatoonDeathEventData pded)
        {
            base.PltRemovedHandler(plt, pded);
            if (!IsEventApplicable(plt))
            {
                return;
            }
            PlatoonEvents.UnitRemoved -= UnitDeathHandler;
        }

        private void UnitDeathHandler(UnitCore unit, UnitDeathEventData uded)
        {
            if (uded == null)
                return;
            if (uded.loss.platoon != platoon)
                return;
            // Losing the last unit leaves the pool unchanged.
            if (platoon.unitCount != 0)
                ReduceAmmoDueToUnitLoss();
        }

        public void OnCustomSpawnInit()
        {
            ammoCritical = false;
            maxAmmoPoints = ammoPerUnit * platoon.maxUnitCount;
            currentAmmoPoints = ammoPerUnit * platoon.unitCount;
            ammoTransition = new FloatTransition(currentAmmoPoints);
            const float losteriaAmmoPointAccum = 0.1f;
            // The low-ammo threshold is a tenth of full capacity, but never below 1. For example,
            // 10 units at 20 points each give 200 points and a threshold of 20.
            float critThreshold = Mathf.Max(1f, maxAmmoPoints * losteriaAmmoPointAccum);
            ammoTransition.AddLevel(
                new FloatRange(critThreshold, critThreshold),
                new Action<int>(OnAmmoRestore),
                new Action<int>(OnAmmoCritical));
        }

        public void SetAmmoLeft(float value01)
        {
            // Sets a fraction of full-strength capacity: 0.5 with a 200-point maximum sets 100.
            SetAmmo(value01 * maxAmmoPoints);
        }

        public void RestoreAmmo01(float value01)
        {
            // Adds a fraction of full capacity on top of what is left; the clamp in SetAmmo caps
            // the result at maxAmmoPoints.
            SetAmmo(currentAmmoPoints + (maxAmmoPoints * value01));
        }

        public bool IsAmmoAvailable(ProjectileValues values)
        {
            return currentAmmoPoints >= values.ammoCost;
        }

        public void UseAmmo(ProjectileValues values)
        {
            SetAmmo(currentAmmoPoints - values.ammoCost);
        }

        public void ReduceAmmoDueToUnitLoss()
        {
            // Each lost unit removes one unit's share of what remains, not a fixed amount. With 10
            // maximum units and 150 points left, 15 are removed, leaving 135.
            float unitShare = 1f / platoon.maxUnitCount;
            // Pools of 1 point or less are left as they are.
            if (currentAmmoPoints <= 1f)
                return;
            SetAmmo(currentAmmoPoints - (currentAmmoPoints * unitShare));
        }

        private void SetAmmo(float newValue)
        {
            // A negative target throws instead of clamping, so callers must check IsAmmoAvailable
            // first.
            if (newValue < 0f)
            {
                throw new Exception("Ammo level is negative. Check ammo level by IsAmmoAvailable() before using it with UseAmmo()!");
            }
            if (ammoTransition == null)
                return;
            currentAmmoPoints = Mathf.Clamp(newValue, 0f, maxAmmoPoints);
            // The transition receives the requested value and invokes the level callbacks.
            ammoTransition.SetNewValue(newValue);
        }

        private void OnAmmoCritical(int uselessIndex)
        {
            ammoCritical = true;
            PltStatusMessagesManager.active.AddMessage(platoon, eStatusMessageType.Warning,
                "LS_FloatingMessage_AmmoLow", false);
            VoiceReportsManager.active.AddVoiceReport(eVoiceReportTypes.AmmoLow, commander, platoon.voiceNationality);
            if (platoon.isPlayerPlatoon)
            {
                // Only the player's own platoons add a game log entry.
                GameLogManager.AddMessage(new GameLogMessage(eLogActionTypes.AmmoLow, parameters.displayName, platoon.side, positionXZ));
            }
        }

        private void OnAmmoRestore(int uselessIndex)
        {
            ammoCritical = false;
        }
    }
}
