/*
 * Resolves damage against two health stores kept in PlatoonHealth: a buffer that absorbs damage
 * first, and a pool shared by the units at maxHPPerUnit each. DamageData carries damage in and
 * returns killed units, XP and a penetration flag; its + operator merges two results. Direct hits
 * can kill at most the targeted unit. Area hits mark units from the end of the unit list until the
 * count matches the remaining pool. Healing fills the buffer, then the pool, and respawns units
 * only once the buffer is full.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using meldefen.Regiments.Units;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.Projectiles;

namespace meldefen.Regiments.Platoons.Damage
{
    public class DamageData
    {
        public float damage;
        public List<UnitCore> killedUnits;
        public float gainedXP;
        /// <summary>
        /// Fraction of damage that skips the buffer and goes straight to the pool; left at 0, all
        /// damage meets the buffer first.
        /// </summary>
        public float bufferBypassFrac;
        public int killCount { get { return killedUnits.Count; } }
        public bool didPenetrate;

        public DamageData()
        {
            damage = 0f;
            killedUnits = new List<UnitCore>();
            gainedXP = 0f;
        }

        DamageData(float damage, float xp, List<UnitCore> killedUnits = null)
        {
            this.damage = damage;
            this.killedUnits = killedUnits ?? new List<UnitCore>();
            gainedXP = xp;
        }

        /// <summary>
        /// A new empty instance on every read, so callers may change it freely.
        /// </summary>
        public static DamageData zero { get { return new DamageData(); } }

        /// <summary>
        /// Damage and XP are summed and the killed lists concatenated, keeping duplicates.
        /// didPenetrate is true if either side penetrated, while bufferBypassFrac is not carried
        /// over and stays 0.
        /// </summary>
        public static DamageData operator +(DamageData b, DamageData c)
        {
            float dmg = b.damage + c.damage;
            float xp = b.gainedXP + c.gainedXP;
            List<UnitCore> killedUnits = new List<UnitCore>();
            killedUnits.AddRange(b.killedUnits);
            killedUnits.AddRange(c.killedUnits);
            DamageData dd = new DamageData(dmg, xp, killedUnits);
            dd.didPenetrate = (b.didPenetrate || c.didPenetrate);
            return dd;
        }
    }

    public class HealthCalc
    {
        PlatoonCore plt;
        PlatoonHealth pltHealth;
        bool isDead { get { return pltHealth.isDead; } }

        public HealthCalc(PlatoonHealth platoonHealth)
        {
            pltHealth = platoonHealth;
            plt = pltHealth.platoon;
        }

        public void ProcessDamageData(UnitCore targetedUnit, DamageData dmgData, ProjectileAssignment assignment)
        {
            // A rejected hit zeroes the reported damage so callers see that nothing was dealt.
            if (GLOBALOVERRIDES.UNIT_INVULNERABILITY || isDead || NullChecks.IsNull(targetedUnit) || !(plt.unitManager.units.Contains(targetedUnit)) || plt.parameters.isOnlyDismounts)
            {
                dmgData.damage = 0f;
                return;
            }
            float dmgInflicted = 0f;
            if (GLOBALOVERRIDES.RAMBO_MODE)
                dmgData.damage *= plt.isPlayerPlatoon ? 0.2f : 5f;
            
            ApplyBufferDamage(dmgData, ref dmgInflicted, out float overflowDmg);

            // The pool floor for this hit is one unit below the current count. With 4 units at 100
            // each the floor is 300, so a pool of 400 taking 150 overflow stops at 300:
            // dmgInflicted gains 100, the target is killed, and the remaining 50 is lost.
            float minimalCriticalPoolHP = (pltHealth.platoon.unitCount - 1) * pltHealth.maxHPPerUnit;
            float afterPoolHP = Mathf.Clamp(pltHealth.poolHP - overflowDmg, minimalCriticalPoolHP, pltHealth.maxHPTotal);
            dmgInflicted += pltHealth.poolHP - afterPoolHP;

            if (afterPoolHP <= minimalCriticalPoolHP)
            {
                dmgData.killedUnits.Add(targetedUnit);
                if (targetedUnit.hasSquad)
                    dmgData.gainedXP += targetedUnit.squad.aliveBoidCount * 1f;
            }
            pltHealth.poolHP = afterPoolHP;
            if (NullChecks.isNotNull(assignment))
            {
                // Hits from the platoon's own side give no XP.
                dmgData.gainedXP += (assignment.shooterSide == plt.side) ? 0f : GetXPValue(dmgInflicted);
            }
        }

        public void ProcessAreaDamageData(DamageData dmgData, Vector3 impactPoint, AreaDamage areaDamage)
        {
            if (GLOBALOVERRIDES.UNIT_INVULNERABILITY || isDead || plt.parameters.isOnlyDismounts)
            {
                dmgData.damage = 0f;
                return;
            }
            float dmgInflicted = 0f;

            ApplyBufferDamage(dmgData, ref dmgInflicted, out float overflowDmg);

            float dmgReduction = Mathf.Clamp(overflowDmg, 0f, pltHealth.poolHP);
            pltHealth.poolHP -= dmgReduction;
            dmgInflicted += dmgReduction;
            // Units needed to hold the remaining pool, rounded up: a pool of 250 at 100 per unit
            // needs 3, so with 4 units the last one in the list is marked killed. The unit list
            // itself is not changed here.
            int requiredUnitCount = Mathf.CeilToInt(pltHealth.poolHP / pltHealth.maxHPPerUnit);
            int i = pltHealth.platoon.unitCount;
            while (i > requiredUnitCount)
            {
                UnitCore unit = pltHealth.platoon.units[i - 1];
                i--;
                dmgData.killedUnits.Add(unit);
                if (unit.hasSquad)
                    dmgData.gainedXP += unit.squad.aliveBoidCount * 1f;
            }
            dmgData.gainedXP += (areaDamage.caller.side == plt.side) ? 0f : GetXPValue(dmgInflicted);

            // Within this class only area damage sets isDead; a direct hit stops at the floor
            // above.
            if (pltHealth.poolHP <= 0f)
                pltHealth.isDead = true;
        }

        public void RestoreHealth01(float value01, bool allowUnitRespawn, out int afterUnitCount)
        {
            if (isDead)
            {
                afterUnitCount = 0;
                return;
            }
            // value01 is a fraction of maxHPTotal, so 0.5 of 800 requests 400 HP.
            float requestedHealth = pltHealth.maxHPTotal * value01;
            RestoreHealth(requestedHealth, allowUnitRespawn, out afterUnitCount);
        }

        void RestoreHealth(float inHealth, bool allowUnitRespawn, out int afterUnitCount)
        {
            float vacantBufferHP = pltHealth.maxBufferHP - pltHealth.bufferHP;
            afterUnitCount = plt.unitCount;
            if (vacantBufferHP > 0f)
            {
                float healthRestored = Mathf.Clamp(inHealth, 0, vacantBufferHP);
                inHealth -= healthRestored;
                pltHealth.bufferHP += healthRestored;
            }
            // With respawn allowed the pool may refill up to maxUnitCount units' worth; otherwise
            // only up to the units now present.
            float maxPossiblePoolHeal = (allowUnitRespawn ? plt.maxUnitCount : plt.unitCount) * pltHealth.maxHPPerUnit - pltHealth.poolHP;
            if (maxPossiblePoolHeal > 0f)
            {
                float healthRestored = Mathf.Clamp(inHealth, 0, maxPossiblePoolHeal);
                inHealth -= healthRestored;
                pltHealth.poolHP += healthRestored;
            }
            // Units respawn only once the buffer is completely full, and spawning stops at the
            // first failed TrySpawnUnit.
            if (pltHealth.bufferHP == pltHealth.maxBufferHP)
            {
                afterUnitCount = Mathf.CeilToInt(pltHealth.poolHP / pltHealth.maxHPPerUnit);
                while (pltHealth.platoon.unitCount < afterUnitCount)
                {
                    if (!pltHealth.platoon.unitManager.TrySpawnUnit())
                        break;
                }
            }
            // Caps the pool at what the living units can hold, dropping health meant for units
            // that failed to spawn. Heal left over after both stores is discarded.
            pltHealth.poolHP = Mathf.Min(pltHealth.maxHPPerUnit * plt.unitCount, pltHealth.poolHP);
        }

        void ApplyBufferDamage(DamageData dmgData, ref float dmgInflicted, out float overflowDmg)
        {
            // For 100 damage with bypass 0.3 and a buffer of 50: 70 hits the buffer, which absorbs
            // 50. The overflow of 20 plus the 30 bypassed sends 50 on to the pool, and
            // dmgInflicted gains 50.
            float receivedDamage = dmgData.damage * (1f - dmgData.bufferBypassFrac);
            float bypassedDamage = dmgData.damage * dmgData.bufferBypassFrac;
            overflowDmg = ReduceBufferAndGetOverflow(receivedDamage);
            dmgInflicted += receivedDamage - overflowDmg;
            overflowDmg += bypassedDamage;
        }

        float ReduceBufferAndGetOverflow(float damage)
        {
            float drain = Mathf.Clamp(damage, 0f, pltHealth.bufferHP);
            pltHealth.bufferHP -= drain;
            damage -= drain;
            return damage;
        }

        float GetXPValue(float dmgInflicted)
        {
            // XP is the platoon price times the share of maxHPTotal dealt: 200 of 800 on a price
            // of 40 gives 10.
            float dmgFract = dmgInflicted / pltHealth.maxHPTotal;
            return plt.parameters.price * dmgFract;
        }
    }
}
