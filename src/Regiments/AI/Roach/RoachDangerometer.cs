/*
 * Decides whether a roach wants to retreat and whether it may. A retreat is wanted on critical
 * ammo, on being useless in a spent swarm with no healthy swarm nearby, or on a mechanized platoon
 * lacking needed infantry. It is also wanted when health is at or below a per-roach threshold
 * while fighting or under indirect fire.
 */
using System.Linq;
using meldefen.Regiments.AI.Swarm;
using meldefen.Regiments.Platoons;
using UnityEngine;

namespace meldefen.Regiments.AI.Roach
{
    public class RoachDangerometer : RoachBase
    {
        /// <summary>
        /// The threshold is drawn once in Start from 0.15 to 0.35 of relative HP, so roaches in one
        /// swarm break at different losses.
        /// </summary>
        private readonly FloatRange healthRange = new FloatRange(0.15f, 0.35f);
        float healthThreshold;

        void Start()
        {
            healthThreshold = healthRange.randomValue;
        }

        public bool WantsToRetreat()
        {
            if (this.IsCriticalAmmo())
            {
                return true;
            }

            if (this.IsUseless() || this.IsMechUseless())
            {
                return true;
            }

            if (platoon.health.relativeHP <= this.healthThreshold)
            {
                if (this.platoon.status.IsInCombat || this.platoon.status.underIndirectFireStatus.isActive)
                {
                    return true;
                }
            }

            return false;
        }

        private bool IsCriticalAmmo()
        {
            PlatoonParameters platoonParameters = this.platoon.parameters;
            // Ammo only counts for artillery, helicopters or platoons in combat; mechanized
            // platoons at 33% HP or more never report critical ammo.
            if (!this.platoon.parameters.isArtillery && !this.platoon.parameters.isHelicopter && !this.platoon.status.IsInCombat)
            {
                return false;
            }

            if (platoonParameters.isMechanized && this.platoon.health.relativeHP >= 0.33f)
            {
                return false;
            }

            if (!this.platoon.weaponQueries.HasAmmo())
            {
                return true;
            }

            // In a prepared trench the roach holds until ammo is almost gone, below 1%, rather
            // than at the usual critical flag.
            if (this.platoon.trench.state == eTrenchState.Prepared)
            {
                return this.platoon.ammo.ammo01 < 0.01f;
            }

            return this.platoon.ammo.ammoCritical;
        }
        /// <summary>
        /// Only roaches in a degenerate swarm can be useless, and then only if no healthy swarm
        /// lies within 350 times the range modifier, they are not dug in, and they are AA, are
        /// artillery or have no active weapon.
        /// </summary>
        private bool IsUseless()
        {
            if (this.roach.swarm != null && IsDegenerateSwarm(this.roach.swarm))
            {
                if (this.roach.skitter.swarmLister.swarms.Exists((s) => s.position.XZDistTo(this.roach.position) <= 350f * GLOBALOVERRIDES.RANGE_MOD && !IsDegenerateSwarm(s)))
                {
                    // a nearby swarm that is not degenerate exists
                    return false;
                }

                // If in prepared position, useless units still help
                if (this.roach.platoon.trench.state == eTrenchState.Prepared)
                {
                    return false;
                }

                if (this.roach.platoon.parameters.isAA || this.roach.platoon.parameters.isArtillery || this.roach.platoon.parameters.unitParameters.weaponRig.weapons.Where(w => w.isActive).Count() == 0)
                {
                    return true;
                }
            }

            return false;
        }

        private bool IsMechUseless()
        {
            PlatoonCore platoon = this.roach.platoon;
            if (platoon.parameters.isMechanized && platoon.parameters.AIHint_uselessWithoutInf && platoon.dismounts.aliveBoidCount == 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A swarm is degenerate when no member is a combat roach that isn't retreating; an empty
        /// swarm counts as degenerate.
        /// </summary>
        private bool IsDegenerateSwarm(SwarmAI swarm)
        {
            return !swarm.roachLister.roaches.Exists((r) => r.IsCombatRoach() && !r.platoon.isRetreating);
        }

        public bool CanRetreat()
        {
            return !this.platoon.isRetreating && (
                this.roach.swarm == null ||
                this.roach.swarm.behaviour.retreatsAllowed
            );
        }
    }
}
