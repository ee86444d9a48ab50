/*
 * Builds RoachBehaviour presets by adding loops to a list whose order is their priority, since
 * RoachBehaviour lets only earlier loops preempt the running one. Retreat is first in each preset
 * that includes it, so it can interrupt anything. Platoon parameters such as mechanized, artillery
 * and AA decide which optional loops are added, and SelectCombatLoop picks the one combat loop for
 * land presets.
 */
using meldefen.Regiments.AI.Swarm;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Zones;
using System.Collections.Generic;

namespace meldefen.Regiments.AI.Roach
{
    /// <summary>
    /// Presets for common behaviours so that they don't have to be maintained manually everywhere they re used. The
    /// only changes should relate to new loops being added, i.e. the behaviours should not be subject to gameplay
    /// tuning, as that belongs on the client side of things.
    /// </summary>
    public static class RoachBehaviourFactory
    {
        #region Ground Behaviours
        /// <summary>
        /// Retreat and cover loops are opt-in here; trench digging is added for combat roaches,
        /// then either fire support for artillery or ambush for the rest, as the lowest priority.
        /// </summary>
        public static RoachBehaviour StaticDefBehaviour(RoachAI roach, bool allowRetreat, bool allowToChooseCover = false)
        {
            List<IRoachLoop> loops = new List<IRoachLoop>();
            if (allowRetreat) { loops.Add(new RoachRetreatLoop(roach)); }
            if (allowToChooseCover) { loops.Add(new RoachTakeCoverLoop(roach)); }

            // Side effect at build time: mechanized platoons are switched to Special mode
            // immediately, before any loop runs.
            if (roach.platoon.parameters.isMechanized)
            {
                roach.platoon.mode.SwitchTo(ePltMode.Special);
            }

            if (roach.IsCombatRoach())
            {
                loops.Add(new RoachDropTrenchLoop(roach));
            }

            if (roach.platoon.parameters.isArtillery)
            {
                loops.Add(new RoachFireSupportLoop(roach));
            }
            else
            {
                loops.Add(new RoachAmbushLoop(roach));
            }

            return new RoachBehaviour(loops);
        }

        /// <summary>
        /// Moves to a single point with no combat loop, so the roach can only retreat, lead or
        /// follow movement, take cover and, if mechanized, idle mounted.
        /// </summary>
        public static RoachBehaviour MoveAndHoldBehaviour(RoachAI roach, PointOfInterest POI)
        {
            List<IRoachLoop> loops = new List<IRoachLoop>();
            loops.Add(new RoachRetreatLoop(roach));
            loops.Add(new RoachMoveLeaderLoop(roach, POI));
            loops.Add(new RoachMoveFollowerLoop(roach));
            loops.Add(new RoachTakeCoverLoop(roach));

            if (roach.platoon.parameters.isMechanized)
            {
                loops.Add(new RoachIdleMountLoop(roach));
            }

            return new RoachBehaviour(loops);
        }

        /// <summary>
        /// Both movement presets share MakeBaseLandBehaviour and differ only in the leader loop:
        /// one target point here, and a path of points, optionally looped, below.
        /// </summary>
        public static RoachBehaviour AdvanceLandBehaviour(RoachAI roach, PointOfInterest POI)
        {
            return MakeBaseLandBehaviour(roach, new RoachMoveLeaderLoop(roach, POI));
        }

        public static RoachBehaviour MoveLandBehaviour(RoachAI roach, List<PointOfInterest> POIs, bool loopPath)
        {
            return MakeBaseLandBehaviour(roach, new RoachMoveLeaderLoop(roach, POIs, loopPath));
        }

        /// <summary>
        /// Priority order: retreat, artillery evasion, refit wait, combat, leader movement,
        /// follower movement, cover, then idle mount for mechanized platoons; combat sitting above
        /// movement lets a fight interrupt travel.
        /// </summary>
        private static RoachBehaviour MakeBaseLandBehaviour(RoachAI roach, RoachMoveLeaderLoop leaderLoop)
        {
            List<IRoachLoop> loops = new List<IRoachLoop>();
            loops.Add(new RoachRetreatLoop(roach));
            loops.Add(new RoachArtyEvasionLoop(roach, 0.075f));
            loops.Add(new RoachWaitForRefitLoop(roach, 1f, 1f));

            loops.Add(SelectCombatLoop(roach));

            loops.Add(leaderLoop);
            loops.Add(new RoachMoveFollowerLoop(roach));
            loops.Add(new RoachTakeCoverLoop(roach));

            if (roach.platoon.parameters.isMechanized)
            {
                loops.Add(new RoachIdleMountLoop(roach));
            }

            return new RoachBehaviour(loops);
        }

        /// <summary>
        /// Same order as the base land preset, with the objective loop between combat and movement
        /// so that capturing outranks travelling to the point.
        /// </summary>
        public static RoachBehaviour TakeObjectiveBehaviour(RoachAI roach, PointOfInterest POI, ObjectiveZone objZone)
        {
            List<IRoachLoop> loops = new List<IRoachLoop>();
            loops.Add(new RoachRetreatLoop(roach));
            loops.Add(new RoachArtyEvasionLoop(roach, 0.075f));
            loops.Add(new RoachWaitForRefitLoop(roach, 1.0f, 1.0f));

            loops.Add(SelectCombatLoop(roach));

            loops.Add(new RoachTakeObjectiveLoop(roach, objZone));

            loops.Add(new RoachMoveLeaderLoop(roach, POI));
            loops.Add(new RoachMoveFollowerLoop(roach));
            loops.Add(new RoachTakeCoverLoop(roach));

            if (roach.platoon.parameters.isMechanized)
            {
                loops.Add(new RoachIdleMountLoop(roach));
            }

            return new RoachBehaviour(loops);
        }

        /// <summary>
        /// Preset that RoachLogic keeps as its fallback and restores on ResetBehaviour; it has no
        /// movement loop, and artillery gets fire support above cover.
        /// </summary>
        public static RoachBehaviour BasicBehaviour(RoachAI roach)
        {
            List<IRoachLoop> loops = new List<IRoachLoop>();
            loops.Add(new RoachRetreatLoop(roach));
            loops.Add(new RoachArtyEvasionLoop(roach, 0.033f));

            if (roach.platoon.parameters.isArtillery)
            {
                loops.Add(new RoachFireSupportLoop(roach));
            }

            loops.Add(new RoachTakeCoverLoop(roach));

            if (roach.platoon.parameters.isMechanized)
            {
                loops.Add(new RoachIdleMountLoop(roach));
            }

            return new RoachBehaviour(loops);
        }
        #endregion Ground Behaviours

        #region Air Behaviours
        /// <summary>
        /// Refit wait is last here, so it only runs when no movement, following or support loop is
        /// suitable; the follow loop is added only when a swarm is given, at a distance of 300.
        /// </summary>
        public static RoachBehaviour HeloBehaviour(RoachAI roach, SwarmAI swarmToFollow)
        {
            List<IRoachLoop> loops = new List<IRoachLoop>();
            loops.Add(new RoachRetreatLoop(roach));
            loops.Add(new RoachArtyEvasionLoop(roach, 0.033f));
            loops.Add(new RoachMoveFromStartLoop(roach));
            if (swarmToFollow != null)
            {
                loops.Add(new RoachFollowSwarmLoop(roach, swarmToFollow, 300f));
            }
            loops.Add(new RoachHeloSupportLoop(roach));
            loops.Add(new RoachWaitForRefitLoop(roach, 1f, 1f));
            return new RoachBehaviour(loops);
        }

        /// <summary>
        /// Holds only retreat, evasion and refit loops, so the roach has no loop of its own for
        /// moving or fighting.
        /// </summary>
        public static RoachBehaviour ReconBehaviour(RoachAI roach)
        {
            return new RoachBehaviour(new List<IRoachLoop>()
            {
                new RoachRetreatLoop(roach),
                new RoachArtyEvasionLoop(roach, 0.033f),
                new RoachWaitForRefitLoop(roach, 1f, 1f)
            });
        }

        public static RoachBehaviour FollowSwarmBehaviour(RoachAI roach, SwarmAI swarmToFollow, float followDist = 100f)
        {
            List<IRoachLoop> loops = new List<IRoachLoop>();
            loops.Add(new RoachRetreatLoop(roach));
            loops.Add(new RoachArtyEvasionLoop(roach, 0.033f));
            loops.Add(new RoachWaitForRefitLoop(roach, 1f, 1f));
            // AA platoons get the AA loop above following, so engaging air targets outranks
            // keeping up with the swarm.
            if (roach.platoon.parameters.isAA)
            {
                loops.Add(new RoachAALoop(roach));
            }
            loops.Add(new RoachFollowSwarmLoop(roach, swarmToFollow, followDist));
            loops.Add(new RoachTakeCoverLoop(roach));

            if (roach.platoon.parameters.isMechanized)
            {
                loops.Add(new RoachIdleMountLoop(roach));
            }

            return new RoachBehaviour(loops);
        }

        public static RoachBehaviour ArtilleryBehaviour(RoachAI roach, SwarmAI swarmToFollow = null)
        {
            List<IRoachLoop> loops = new List<IRoachLoop>();
            loops.Add(new RoachRetreatLoop(roach));
            loops.Add(new RoachArtyEvasionLoop(roach, 0.033f));
            loops.Add(new RoachMoveFromStartLoop(roach));
            if (swarmToFollow != null)
            {
                // The follow distance is half the longest range viable against artillery targets;
                // for example, a range of 2000 gives 1000.
                float followRange = roach.platoon.weaponQueries.GetViableMaximumRange(eTargetType.ArtyTarget) / 2f;
                loops.Add(new RoachFollowSwarmLoop(roach, swarmToFollow, followRange));
            }
            // Fire support ranks below following, so keeping up with a given swarm comes before
            // firing.
            loops.Add(new RoachFireSupportLoop(roach));
            loops.Add(new RoachWaitForRefitLoop(roach, 1, 1));
            loops.Add(new RoachTakeCoverLoop(roach));

            if (roach.platoon.parameters.isMechanized)
            {
                loops.Add(new RoachIdleMountLoop(roach));
            }

            return new RoachBehaviour(loops);
        }
        #endregion Air Behaviours

        #region Helper Methods
        /// <summary>
        /// Mechanized non-artillery platoons get the mech combat loop; any artillery, mechanized or
        /// not, gets fire support; all others get the plain combat loop.
        /// </summary>
        private static IRoachLoop SelectCombatLoop(RoachAI roach)
        {
            if (roach.platoon.parameters.isMechanized && !roach.platoon.parameters.isArtillery)
            {
                return new RoachMechCombatLoop(roach);
            }

            if (roach.platoon.parameters.isArtillery)
            {
                return new RoachFireSupportLoop(roach);
            }

            return new RoachCombatLoop(roach);
        }
        #endregion Helper Methods
    }
}
