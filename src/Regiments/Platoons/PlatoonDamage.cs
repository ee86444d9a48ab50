/*
 * Turns incoming area hits and direct hits into DamageData for a vehicle platoon. It then hands
 * that data to the health module and updates the under-fire statuses, voice reports and attack
 * record. The base class derives the HP limits from the unit parameters. For a direct hit, the
 * code rolls a hull or turret hit, compares AP against armor to decide penetration, and then
 * scales the damage by randomness, lethality, leak-through, hit direction and resistance. Debug
 * kill helpers compute the exact HP needed to drop one unit.
 */
using UnityEngine;
using meldefen.Regiments.Units;
using meldefen.Regiments.Platoons.Damage;
using meldefen.Regiments.Projectiles;
using meldefen.Regiments.Units.Rigging;
using meldefen.Regiments.Audio;
using meldefen.Regiments.Commanders;
using meldefen.Formations;
using System.Linq;

#pragma warning disable 649
namespace meldefen.Regiments.Platoons
{
    public abstract class PlatoonDamageBase : PlatoonBaseClass
    {
        public float maxHPPerUnit => parameters.unitParameters.healthParams.HPPerUnit;
        /// <summary>
        /// The buffer is scaled by LARGE_PLT_BUFFER_HP_MULT only when the platoon holds four or
        /// more units. The result is rounded to a whole number but returned as a float.
        /// </summary>
        public float maxBufferHP => Mathf.RoundToInt(parameters.unitParameters.healthParams.BufferHP * (platoon.maxUnitCount >= 4 ? GLOBALS.LARGE_PLT_BUFFER_HP_MULT : 1f));
        /// <summary>
        /// Example: with a buffer of 10, 20 HP per unit and a maximum of 3 units, the total is 10 +
        /// 60 = 70. With 2 units alive, maxHPCurrent is 10 + 40 = 50.
        /// </summary>
        public float maxHPTotal => maxBufferHP + (maxHPPerUnit * platoon.maxUnitCount);
        public float maxHPCurrent => maxBufferHP + (maxHPPerUnit * platoon.unitCount);
        public UnitArmorRig armor => parameters.unitParameters.armorRig;
    }

    public class PlatoonDamage : PlatoonDamageBase
    {
        //==================================================================================================================
        public DamageData ReceiveAreaDamage(AreaDamage areaDamage, Vector3 impactPoint)
        {
            // A dead platoon takes nothing, and no status is touched.
            if (health.isDead) return DamageData.zero;
            DamageData data = DamageData.zero;

            CalculateAreaDamage(areaDamage, impactPoint, ref data);
            health.ApplyAreaDamage(data, impactPoint, areaDamage);

            // The indirect-fire status is set only for area damage flagged as indirect. The
            // under-fire status is set for every area hit, even one dealing zero damage.
            if (areaDamage.parameters.consideredIndirect)
            {
                status.underIndirectFireStatus.Activate(data.damage);
            }
            status.underFireStatus.Activate(data.damage);
            return data;
        }
        public DamageData ReceiveDamage(ProjectileAssignment assignment, DirectHitData hitData)
        {
            if (health.isDead) return DamageData.zero;
            DamageData data = DamageData.zero;

            // Damage is computed only for a valid individual target. Without one, the data stays
            // zero, but the under-fire status and the attack record are still updated.
            if (NullChecks.IsNotNull(assignment.individualTarget) && assignment.individualTarget.isValidAsIndividual)
            {
                UnitCore targetedUnit = assignment.individualTarget as UnitCore;

                CalculateDirectDamage(targetedUnit, hitData, ref data);
                health.ApplyDamage(data, targetedUnit, assignment, hitData);
                // Shake needs more than 5 times DIR_DAMAGE_MOD damage and is skipped for
                // helicopters. Mathf.Lerp clamps its factor, so 2.5 damage gives a magnitude of
                // 7.5, any damage of 5 or more gives 10, and the result is then scaled by a random
                // 0.8 to 1.2 along the hit's yaw.
                if (data.damage > 5f * GLOBALOVERRIDES.DIR_DAMAGE_MOD && !targetedUnit.platoon.parameters.isHelicopter) //Only shake the unit if sufficient damage is done
                    targetedUnit.shake.AddShake(hitData.direction._Y() * Vector3.forward, Random.Range(0.8f, 1.2f) * Mathf.Lerp(5f, 10f, data.damage / 5f));
            }

            // A voice report is queued only when the hit deals more than 1 damage.
            if (data.damage > 1f) VoiceReportsManager.active.AddVoiceReport(eVoiceReportTypes.UnderAttack, commander, platoon.voiceNationality);
            status.underFireStatus.Activate(data.damage);
            status.ParseAttackRecord(assignment, hitData, data.damage);
            return data;
        }



        //**********************************************************************************************************
        /// <summary>
        /// Calculates Area Damage
        /// </summary>
        private void CalculateAreaDamage(AreaDamage areaDamage, Vector3 impactPoint, ref DamageData dmgData)
        {
            // The distance is measured on the XZ plane from the impact point to the platoon.
            var distance = Vector3Extensions.XZDistTo(impactPoint, positionXZ);
            // Area damage always uses non-HEAT hull armor, frontal and side, whatever the rolled
            // hit area.
            var frontalArmor = GetArmorAtDirection(eHitDirection.Frontal, eHitArea.Hull, false);
            var lateralArmor = GetArmorAtDirection(eHitDirection.Side, eHitArea.Hull, false);
            var resistenceMod = modifiers.GetModifierValue(eModifierType.UniversalAreaDmgRes);
            // Helicopters get an extra 0.5 of area-damage resistance.
            if (platoon.parameters.isHelicopter) resistenceMod += 0.5f;
            var coverSuppressionMod = modifiers.GetModifierValue(eModifierType.CoverVehAreaDmgRes);

            var totalDamage = ProjectileQueries.GetAdjustedAreaDamage(areaDamage.parameters, areaDamage.damage, distance, frontalArmor, lateralArmor, resistenceMod, coverSuppressionMod);
            if (GameQueries.advRules.HighLethality) totalDamage *= Random.Range(1f, 1.33f);
            dmgData.damage += totalDamage;
            // The bypass fraction replaces any earlier value instead of adding to it.
            dmgData.bufferBypassFrac = areaDamage.parameters.bufferBypassFrac;
        }
        private void CalculateDirectDamage(UnitCore targetedUnit, DirectHitData hitData, ref DamageData dmgData)
        {
            var hitDir = ProjectileQueries.DetermineHitDirection(targetedUnit.platoon, hitData.direction);
            var dmgMod = hitData.damage;

            // Penetration is decided before any randomizing, so only the raw AP against armor
            // matters.
            dmgData.didPenetrate = CheckPenetration(hitDir, hitData, out int armorOvermatch);
            if (GLOBALOVERRIDES.RAMBO_MODE && !platoon.isPlayerPlatoon) dmgData.didPenetrate = true;

            dmgMod = WPUtils.RandomizeValue(dmgMod, 15f);
            if (GameQueries.advRules.HighLethality)
            {
                // The lethality range grows with overmatch, and Lerp clamps it. Overmatch 6 gives
                // 1.3 to 2.25, overmatch 12 or more gives 1.6 to 2.5, and negative overmatch gives
                // 1 to 2.
                var minMod = Mathf.Lerp(1f, 1.6f, armorOvermatch / 12f);
                var maxMod = Mathf.Lerp(2f, 2.5f, armorOvermatch / 12f);
                dmgMod *= Random.Range(minMod, maxMod);
            }

            if (!dmgData.didPenetrate)
            {
                // Non-penetrating hits keep only the leak-through share, which is computed after
                // the lethality scaling.
                dmgMod = GetLeakThroughDamage(dmgMod, hitData.AP);
            }

            // Side hits deal 1.25 times the damage and rear hits 1.45 times. Frontal hits are not
            // scaled.
            if (hitDir == eHitDirection.Side)
            {
                dmgMod *= 1.25f;
            }
            else if (hitDir == eHitDirection.Rear)
            {
                dmgMod *= 1.45f;
            }

            dmgMod /= modifiers.GetModifierValue(eModifierType.VehDirDmgRes);
            dmgData.damage += dmgMod;
            dmgData.bufferBypassFrac = hitData.bufBypassFrac;
        }

        private float GetLeakThroughDamage(float damage, int AP)
        {
            bool isHigh = GameQueries.advRules.HighLethality;
            float minAPMult = isHigh ? 0.110f : 0.05f;
            float MaxAPMult = isHigh ? 0.2f : 0.125f;

            // The leak multiplier rises linearly from AP 4 to AP 22 and is clamped outside that
            // range. At AP 13 under normal rules it is 0.0875.
            float apMult = Mathf.Lerp(minAPMult, MaxAPMult, (AP - 4) / (22f - 4));
            // The threshold is random for each hit. Example under normal rules with DIR_DAMAGE_MOD
            // 1: damage 10 at AP 13 clears a threshold of 1.25 to 3.75 and leaks 0.875. Damage
            // below the threshold leaks nothing.
            float req = (isHigh ? 3.5f : 2.50f) * GLOBALOVERRIDES.DIR_DAMAGE_MOD * Random.Range(0.5f, 1.5f);

            if (damage >= req)
            {
                return damage * apMult;
            }

            return 0;
        }
        private bool CheckPenetration(eHitDirection hitDirection, DirectHitData hitData, out int armorOvermatch)
        {
            var rolledHitArea = RollHitArea();
            var dirArmorValue = GetArmorAtDirection(hitDirection, rolledHitArea, hitData.isHeat);
            // The overmatch is AP minus the armor of the rolled area. It can be negative, and it
            // feeds the lethality range.
            armorOvermatch = hitData.AP - dirArmorValue;
            return ProjectileQueries.DidPenetrate(hitData.AP, dirArmorValue);
        }



        //==================================================================================================================
        public void KillUnit()
        {
            if (health.isDead) return;

            // Damage goes to the first unit in the enumeration, and nothing happens when there are
            // no units.
            var unit = platoon.enumerableUnits.FirstOrDefault();
            if (NullChecks.IsNull(unit)) return;
            float dmg = GetHPForKillingOneUnit();
            health.ApplyDamage_DEBUG(dmg, unit);
        }
        public void KillUnit(IIndividualTarget indivTarget)
        {
            if (health.isDead) return;
            float dmg = GetHPForKillingOneUnit();
            UnitCore unit = indivTarget as UnitCore;
            health.ApplyDamage_DEBUG(dmg, unit);
        }



        //============HELPER FUNCTIONS=============
        private float GetHPForKillingOneUnit()
        {
            // Example: with a buffer of 10, a pool of 55, 3 units and 20 HP per unit, the result
            // is 10 + (55 − 40) = 25. That removes the buffer plus the pool above what two units
            // hold.
            return health.bufferHP + (health.poolHP - ((platoon.unitCount - 1) * maxHPPerUnit));
        }
        /// <summary> Roll for a random armor hit area </summary>
        private eHitArea RollHitArea()
        {
            // Helicopters and units without a turret are always hit on the hull. For the others, a
            // prepared trench gives a 15% hull chance, a hasty trench 30%, and no trench 50%. The
            // rest of the rolls hit the turret.
            if (platoon.parameters.isHelicopter || !armor.hasDefinedTurret) return eHitArea.Hull; //Skip hit area calc for helicopters and turretless units

            if (platoon.trench.state == eTrenchState.Prepared)
            {
                if (UnityEngine.Random.value < 0.15f) return eHitArea.Hull;
                else return eHitArea.Turret;
            }
            else if (platoon.trench.state == eTrenchState.Hasty)
            {
                if (UnityEngine.Random.value < 0.3f) return eHitArea.Hull;
                else return eHitArea.Turret;
            }
            else
            {
                if (UnityEngine.Random.value < 0.5f) return eHitArea.Hull;
                else return eHitArea.Turret;
            }
        }
        public int GetArmorAtDirection(eHitDirection direction, eHitArea area, bool isHeat)
        {
            switch (direction)
            {
                case eHitDirection.Frontal:
                    // HEAT values are used only when the armor rig defines separate HEAT values.
                    int valueTurret = (isHeat && armor.sepHeatValues) ? armor.frontTurretHEAT : armor.frontTurret;
                    int valueHull = (isHeat && armor.sepHeatValues) ? armor.frontHullHEAT : armor.frontHull;
                    if (area == eHitArea.Turret) return valueTurret;
                    if (area == eHitArea.Hull) return valueHull;
                    // An area that is neither turret nor hull gets the stronger of the two frontal
                    // values.
                    return Mathf.Max(valueTurret, valueHull);

                // Side and rear armor ignore the hit area and the HEAT flag. An unmatched
                // direction falls back to side hull armor.
                case eHitDirection.Side:
                    return armor.sideHull;
                case eHitDirection.Rear:
                    return armor.rear;
            }
            return armor.sideHull;
        }
    }
}
