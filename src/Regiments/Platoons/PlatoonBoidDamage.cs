/*
 * Turns incoming area and direct-fire damage into the removal of individual boids from the
 * platoon's squads, and adds boids back as healing builds up. Both damage paths divide the raw
 * damage by a resistance built from modifiers and the squad rig, floored at 1. They then roll
 * random chances, remove boids through the squads component and report the number removed to the
 * under-fire status. Direct hits also pass that number to the attack record. When the global
 * invulnerability override is set, both paths report zero.
 */
using UnityEngine;
using meldefen.Regiments.Dismounts;
using meldefen.Regiments.Projectiles;
using meldefen.Regiments.Units;
using meldefen.Regiments.Platoons.Damage;

namespace meldefen.Regiments.Platoons
{
    public class PlatoonBoidDamage : PlatoonBaseClass
    {
        private float receivedHP = 0f;

        /// <summary>
        /// Applies AD to Platoon. Returns the amount of damage applied (normalized in 0-1 range)
        /// </summary>
        public float ReceiveAreaDamage(AreaDamage areaDamage, Vector3 impactPoint)
        {
            // Height is dropped so falloff depends only on horizontal distance to the platoon's XZ
            // position.
            Vector3 impactXZ = new Vector3(impactPoint.x, 0f, impactPoint.z);
            float mod = areaDamage.parameters.GetDmgFalloffMod(impactXZ.DistTo(platoon.positionXZ));

            float dmg = areaDamage.damage * mod;

            ApplyAreaDamage(dmg, impactPoint, areaDamage, out float cummDmg);

            status.underFireStatus.Activate(cummDmg);

            return cummDmg;
        }

        /// <summary>
        /// Applies a damage shot to the platoon (by a firearm). Returns the amount of damage applied (normalized in 0-1 range)
        /// </summary>
        public float ReceiveDamage(ProjectileAssignment assignment, DirectHitData hitData)
        {
            eHitDirection hitDir = ProjectileQueries.DetermineHitDirection(platoon, hitData.direction);

            // Side hits are multiplied by 2.5 and rear hits by 2.9 below; for example, a 0.3 hit
            // from the rear becomes 0.87 before resistance.
            float finalDamage = hitData.damage;

            //hit direction modifiers
            if (hitDir == eHitDirection.Side) { finalDamage *= 2.5f; }
            else if (hitDir == eHitDirection.Rear) { finalDamage *= 2.9f; }

            ApplyDamage(assignment.projectile, finalDamage, assignment.individualTarget, out float cumDmg);

            status.underFireStatus.Activate(cumDmg);

            // The attack record receives the same applied amount as the under-fire status, which
            // for a direct hit is 0 or 1.
            status.ParseAttackRecord(assignment, hitData, cumDmg);

            return cumDmg;
        }

        public void RestoreHealth(float inHealth)
        {
            // Healing builds up in fractions. Once the total reaches 1, one boid is added and the
            // total resets to 0 even if the add fails. Any excess is dropped, so 0.6 + 0.7 adds
            // one boid and leaves 0, not 0.3.
            receivedHP += inHealth;

            if(receivedHP >= 1)
            {
                dismounts.dismSquads.TryAddBoid();
                receivedHP = 0;
            }
        }

        public void ReceiveDamage_DEBUG(float damage)
        {
            // Each whole unit, plus a final fractional remainder, removes one boid, so 2.5 removes
            // three.
            while (damage > 0)
            {
                damage--;
                dismounts.dismSquads.TryRemoveBoid();
            }
        }

        #region Private Methods ================================================================================
        /// <summary>
        /// A direct hit only affects a boid target that still has a squad and unit and is valid as
        /// an individual; any other target leaves the applied damage at 0.
        /// </summary>
        private void ApplyDamage(ProjectileCore projectile, float finalDamage, IIndividualTarget indivTarget, out float appliedDamage)
        {
            appliedDamage = 0f;

            if (GLOBALOVERRIDES.UNIT_INVULNERABILITY) { return; }

            if (indivTarget is BoidCore boid)
            {
                if (boid.squad.IsNotNull() && boid.squad.unit.IsNotNull() && indivTarget.isValidAsIndividual)
                {
                    float inherentDmgRes = GetInherentDmgResistance();

                    float coverRes = projectile.values.ignoresCover ? 0f : modifiers.GetModifierValue(eModifierType.CoverBoidDirDmgRes);

                    // The floor of 1 means resistance can only reduce damage: cover 1.5 times
                    // inherent 1.2 gives 1.8, and damage 0.9 becomes 0.5.
                    float totalRes = Mathf.Max(1f, coverRes * inherentDmgRes);

                    finalDamage /= totalRes;

                    finalDamage = Mathf.Clamp(finalDamage, 0f, 1f);

                    // The clamped damage is the kill probability, since the hit is discarded when
                    // the roll exceeds it; a 0.5 hit removes the boid on about half the rolls.
                    if (finalDamage < Random.value) { return; }

                    // If the squad refuses the removal, nothing is counted.
                    if (boid.squad.TryRemoveBoid(boid, false))
                    {
                        appliedDamage = 1f;
                    }
                }
            }
        }

        private void ApplyAreaDamage(float baseDamage, Vector3 attackCenter, AreaDamage areaDamage, out float appliedDamage)
        {
            appliedDamage = 0f;

            if (GLOBALOVERRIDES.UNIT_INVULNERABILITY) { return; }

            float inherentDmgRes = GetInherentDmgResistance();

            float coverRes = modifiers.GetModifierValue(eModifierType.CoverBoidAreaDmgRes);
            coverRes = ProjectileQueries.AdjustCoverADResistance(coverRes, areaDamage.parameters);
            // Universal area resistance is multiplied in as well, and the product is floored at 1.
            float totalRes = Mathf.Max(1f, coverRes * inherentDmgRes * modifiers.GetModifierValue(eModifierType.UniversalAreaDmgRes));

            float damageRemains = baseDamage / totalRes;

            // Each 2 units remove one boid outright, and whatever is left rolls per unit. For
            // example, 5 units remove two boids, then the remaining 1 removes a third with
            // probability 0.67.
            while (damageRemains > 0)
            {
                if (damageRemains >= 2)
                {
                    damageRemains -= 2f;

                    if (dismounts.dismSquads.TryRemoveBoid()) { appliedDamage += 1f; }
                }
                else
                {
                    // The chance is the probability that the boid is spared, because removal
                    // happens on a roll at or above it. A remainder below 1 is spared at 0.66 and
                    // one from 1 to 2 at 0.33. High lethality multiplies either value by 0.66,
                    // which makes removal more likely.
                    float chance = damageRemains < 1 ? 0.66f : 0.33f;
                    if (GameQueries.advRules.HighLethality) { chance *= 0.66f; }

                    // Only one unit is used per roll, so a remainder of 1.5 gets two rolls: one at
                    // 0.33, then one at 0.66 for the 0.5 left.
                    damageRemains -= 1f;

                    if (Random.value >= chance)
                    {
                        if (dismounts.dismSquads.TryRemoveBoid()) { appliedDamage += 1f; }
                    }
                }
            }
        }

        /// <summary>
        /// Damage resistance made up of alteration mods and squadRig.
        /// 1 is neutral, lower is better
        /// </summary>
        private float GetInherentDmgResistance()
        {

            float alterationMod = modifiers.GetModifierValue(eModifierType.BoidDmgRes);
            float rigMod = parameters.squadRig.damageResistance;
            // Both values are centered on 1 and their offsets add, so an alteration of 0.9 and a
            // rig of 1.2 give 1.1.
            return alterationMod + rigMod - 1f;
        }
        #endregion
    }
}
