/*
 * Front for a platoon's boids. It forwards damage to the damage component, reads counts from the
 * squads component, and picks a random squad to supply an individual target. It also wraps the
 * applied damage into DamageData, crediting experience only when the attacker is on another side.
 */
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.Platoons
{
    public class PlatoonBoids : PlatoonBaseClass
    {
        /// <summary>
        /// Scratch list, cleared at the start of each ClaimIndividualTarget, that holds the indices
        /// of squads with alive boids.
        /// </summary>
        private List<int> validIndices = new List<int>();

        public PlatoonBoidDamage dismDmg;
        public PlatoonBoidSquads dismSquads;

        /// <summary>
        /// Fraction of boids alive; for example, 6 of 8 gives 0.75. The cast to float keeps it from
        /// truncating to 0.
        /// </summary>
        public float relativeBoidCount => (float)aliveBoidCount / totalBoidCount;
        public int aliveBoidCount => dismSquads.aliveBoidCount;
        public int totalBoidCount => dismSquads.totalBoidCount;


        public IIndividualTarget ClaimIndividualTarget(float boidMod = 0f)
        {
            validIndices.Clear();

            //add all squads with number of boids grater than 0
            for (int i = 0; i < dismSquads.squads.Count; i++)
            {
                if (dismSquads.squads[i].aliveBoidCount > 0) { validIndices.Add(i); }
            }

            if (validIndices.Count == 0) { return null; }

            // Each squad with a live boid is equally likely to be picked, whatever its size.
            int index = validIndices.GetRandom();

            return dismSquads.squads[index].ClaimIndividualTarget(0f);
        }

        public void ReceiveDamage_DEBUG(float value)
        {
            dismDmg.ReceiveDamage_DEBUG(value);
        }

        public meldefen.Regiments.Platoons.Damage.DamageData ReceiveAreaDamage(AreaDamage areaDamage, Vector3 impactPosition)
        {
            float dmg = dismDmg.ReceiveAreaDamage(areaDamage, impactPosition);
            return GetDamageData(dmg, areaDamage.caller.side);
        }

        //is executed only on the platoon that is the target or is nearby
        public meldefen.Regiments.Platoons.Damage.DamageData ReceiveDamage(meldefen.Regiments.Projectiles.ProjectileAssignment assignment, DirectHitData hitData)
        {
            float dmg = dismDmg.ReceiveDamage(assignment, hitData);
            return GetDamageData(dmg, assignment.shooterSide);
        }

        private meldefen.Regiments.Platoons.Damage.DamageData GetDamageData(float dmg, eSides attackerSide)
        {
            meldefen.Regiments.Platoons.Damage.DamageData dmgData = new meldefen.Regiments.Platoons.Damage.DamageData();
            // XP equals the applied damage, which is one per boid removed, when the sides differ;
            // friendly fire earns none.
            dmgData.damage += dmg;
            //add any XP only if the receiving platoon is on the enemy side
            dmgData.gainedXP += attackerSide == platoon.side ? 0f : dmg * 1f;
            return dmgData;
        }
    }
}
