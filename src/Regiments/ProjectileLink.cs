/*
 * Ties one weapon of a platoon to a persistent reload timer and answers whether it can fire at a
 * target. ResetTimer sets the next delay from the weapon's base delay, the platoon's reload
 * modifier, the range to the target and the target type, and isReady reports when that delay has
 * run out. IsViableVsTarget covers state, mode, ammo and targetability, and IsUsableVsTarget adds
 * range and visibility. OnDestroy hands the timer back to the TimerManager.
 */
using meldefen.Regiments.Platoons;
using UnityEngine;

namespace meldefen.Regiments
{
    /// <summary>
    /// Designed to handle shot timers.
    /// </summary>
    public class ProjectileLink
    {
        public ProjectileCore projectile;
        public bool isKeyWeapon;
        public bool isLongRange;
        public bool isSpecialModeOnly;

        protected PlatoonCore platoon;
        protected MBTimer delayTimer;


        public ProjectileLink(PlatoonCore platoon, ProjectileCore projectile, bool isKeyWeapon, bool isSpecialModeOnly)
        {
            this.platoon = platoon;
            this.projectile = projectile;

            this.isKeyWeapon = isKeyWeapon;
            this.isSpecialModeOnly = isSpecialModeOnly;
            // Weapons reaching more than 400 units count as long range.
            this.isLongRange = projectile.values.maxRange > 400;

            delayTimer = TimerManager.active.GetPersistentTimer(projectile.values.coyDelay, "plink");
            // Finishing the new timer at once makes isReady true, so the weapon can fire straight
            // after creation.
            delayTimer.ForceFinish();
        }

        public void ResetTimer(AttackRequest atkReq)
        {
            // Example: a base delay of 4 with a reload modifier of 1.2 and a global modifier of 1
            // gives 4.8.
            float delayTime = projectile.values.coyDelay * platoon.GetModifierValue(eModifierType.ReloadTime) * GLOBALOVERRIDES.RELOAD_MOD;

            // Increases the rate of attack at assault range
            if (projectile.values.delayDivAtAssault != 1)
            {
                // 0 at 50 units or closer, 1 at 100 or beyond. At 75 units this is 0.5, so the
                // divisor is halfway between delayDivAtAssault and 1.
                float posInAgro = Mathf.InverseLerp(50, 100, WPUtils.HorizontalDistance(atkReq.target.GetPosition(), platoon.position));
                // Beyond 100 units the divisor is 1, so the delay stays at its base value.
                float delayMod = Mathf.Lerp(projectile.values.delayDivAtAssault, 1, posInAgro);
                // With delayDivAtAssault 2 at 75 units, delayMod is 1.5, so a delay of 4.8 becomes
                // 3.2.
                delayTime /= delayMod;
            }

            // Increases rate vs vehicles
            PlatoonCore tgtPlt = atkReq.target as PlatoonCore;
            // Only platoon targets flagged as mechanized apply the multiplier; a value below 1
            // shortens the delay.
            if (tgtPlt != null && tgtPlt.parameters.isMechanized == true)
                delayTime *= projectile.values.vsMechMult;

            delayTimer.interval = delayTime;
            delayTimer.Reset();
        }

        public bool isReady
        {
            get
            {
                return delayTimer.isDone;
            }
        }

        public void OnDestroy()
        {
            // The guard allows repeated calls: later calls find the timer null and do nothing.
            if (delayTimer == null) return;
            TimerManager.active.RemovePersistentTimer(delayTimer);
            delayTimer = null;
        }

        public bool IsAmmoAvailable()
        {
            return platoon.ammo.IsAmmoAvailable(projectile.values);
        }

        public bool IsViableVsTarget(ITargetable target, bool ignoreMode = false)
        {
            // The null check comes first so the later checks never call into a missing target.
            if (NullChecks.IsNull(target)) return false;
            if (platoon.isRetreating) return false;
            if (!ignoreMode && isSpecialModeOnly && platoon.mode.currentMode != ePltMode.Special) return false;
            if (!IsAmmoAvailable()) return false;
            if (!target.isTargetableBy(platoon, projectile)) return false;

            return true;
        }

        /// <summary>
        /// A lighter check for firing at a position. It skips retreat state, targetability and
        /// visibility, and it always applies the special-mode rule.
        /// </summary>
        public bool IsUsableVsTargetPos(ITargetable target)
        {
            if (NullChecks.IsNull(target)) return false;
            if (isSpecialModeOnly && platoon.mode.currentMode != ePltMode.Special) return false;
            if (!IsAmmoAvailable()) return false;
            if (!IsInRange(target)) return false;

            return true;
        }

        public bool IsUsableVsTarget(ITargetable target, bool ignoreMode = false)
        {
            if (!IsViableVsTarget(target, ignoreMode)) return false;
            if (!IsInRange(target)) return false;
            if (!target.isVisibleBy(platoon, projectile)) return false;

            return true;
        }

        protected bool IsInRange(ITargetable target)
        {
            // Straight 3D distance, height included, checked against the modified range band.
            float dist = Vector3.Distance(target.GetPosition(), platoon.GetPosition());
            if (dist < projectile.values.modMinRange || dist > projectile.values.modMaxRange)
                return false;
            return true;
        }
    }
}
