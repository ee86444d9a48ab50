/*
 * Holds a platoon's hit points as a pool plus a buffer and turns incoming hits into unit deaths
 * and platoon death. Init must run first because it creates the HealthCalc helper. Each damage
 * entry point lets that helper fill the DamageData, then passes it to ProcessDamageData, which
 * raises events, removes killed units and kills the platoon once none remain. cachedRelHP is
 * refreshed every frame for readers that need a delayed value.
 */
using meldefen.Regiments.Platoons.Damage;
using meldefen.Regiments.Projectiles;
using meldefen.Regiments.Units;
using UnityEngine;

namespace meldefen.Regiments.Platoons
{
    public class PlatoonHealth : PlatoonDamageBase
    {
        protected HealthCalc healthCalc;

        public float currentHP => poolHP + bufferHP;
        public float relativeHP => (poolHP + bufferHP) / maxHPTotal;
        public float relativeHPToSurvivors => (poolHP + bufferHP) / maxHPCurrent;

        // Values
        public float poolHP;
        public float bufferHP;

        // Flags
        public bool isDead;

        // Delayed data (needed for smoke effects)
        public float cachedRelHP;

        public void Init(float poolHP, float bufferHP)
        {
            healthCalc = new HealthCalc(this);
            this.poolHP = poolHP;
            this.bufferHP = bufferHP;

            isDead = false;
        }

        protected void Update()
        {
            cachedRelHP = relativeHP;
        }

        public void ApplyDamage(DamageData dmgData, UnitCore targetedUnit, ProjectileAssignment assignment, DirectHitData hitData)
        {
            healthCalc.ProcessDamageData(targetedUnit, dmgData, assignment);
            ProcessDamageData(dmgData, assignment.caller, assignment.shooter);
        }

        public void ApplyAreaDamage(DamageData dmgData, Vector3 impactPoint, AreaDamage areaDamage)
        {
            healthCalc.ProcessAreaDamageData(dmgData, impactPoint, areaDamage);
            ProcessDamageData(dmgData, areaDamage.caller, areaDamage.linkedPlatoon);
        }

        /// <summary>
        /// Debug path: picks a random unit from the unit manager and forwards to the overload
        /// below.
        /// </summary>
        public DamageData ApplyDamage_DEBUG(float receivedDmg)
        {
            UnitCore targetedUnit = unitManager.units.GetRandom();

            return ApplyDamage_DEBUG(receivedDmg, targetedUnit);
        }

        public DamageData ApplyDamage_DEBUG(float receivedDmg, UnitCore targetedUnit)
        {
            var dmgData = new DamageData();
            dmgData.damage = receivedDmg;
            // The hit counts as penetrating and has no projectile assignment. It is credited to
            // the active player's commander, with no killing platoon.
            dmgData.didPenetrate = true;

            healthCalc.ProcessDamageData(targetedUnit, dmgData, null);

            ProcessDamageData(dmgData, GameQueries.activePlayer);

            return dmgData;
        }

        private void ProcessDamageData(DamageData dmgData, Commanders.Commander killingCmdr, PlatoonCore killer = null)
        {
            // if the platoon has no alive boids, all damage must be applied to combat units
            if (platoon.parameters.isOnlyDismounts && platoon.dismounts.aliveBoidCount == 0)
            {
                // Units already in the list are skipped, so a unit HealthCalc has already marked
                // is not removed twice.
                foreach (UnitCore unit in platoon.units)
                {
                    if (!dmgData.killedUnits.Contains(unit)) dmgData.killedUnits.Add(unit);
                }
            }

            // Damaged fires only for positive damage, but the killed units below are still
            // processed when damage is zero.
            if (dmgData.damage > 0)
            {
                events.OnDamage(dmgData);
            }

            foreach (UnitCore killedUnit in dmgData.killedUnits)
            {
                unitManager.RemoveUnit(killedUnit);
                events.OnUnitRemoved(killedUnit, new UnitDeathEventData(killedUnit, killer, killingCmdr));
            }

            if (dmgData.killCount > 0) meldefen.Regiments.Audio.VoiceReportsManager.active.AddVoiceReport(eVoiceReportTypes.Die, commander, platoon.voiceNationality);

            // Die runs only when this very hit killed units and left none, so a zero-kill hit on
            // an empty platoon does not call it.
            if (platoon.unitCount == 0 && dmgData.killCount > 0)
            {
                platoon.Die(new PlatoonDeathEventData(platoon, killer, killingCmdr));
            }
        }

        // Restore hps to 0-1
        public void RestoreHealth01(float value01, bool allowUnitRespawn = false)
        {
            healthCalc.RestoreHealth01(value01, allowUnitRespawn, out int livingUnits);
        }
    }
}
