/*
 * Drives a helicopter platoon's support attacks. A retarget timer, run immediately in OnStart and
 * then every 10 to 20 units, keeps or picks a relevant swarm threat. It then tries up to three
 * attack positions beside and ahead of that threat and queues a move to the first one not covered
 * by enemy AA. When that move finishes, OnRepositionComplete issues the attack. With no usable
 * threat, the platoon falls back toward the nearest friendly spawn zone. The loop completes once
 * no swarm threat is relevant.
 */
using meldefen.Regiments.AI.Swarm;
using meldefen.Regiments.Zones;
using MoreLinq;
using System.Linq;
using UnityEngine;
namespace meldefen.Regiments.AI.Roach
{
    public class RoachHeloSupportLoop : RoachLoopBase, IRoachLoop
    {
        protected MBTimer retargetTimer;
        /// <summary>
        /// Kept across retarget ticks while it stays relevant; OnRepositionComplete attacks
        /// whichever threat is held when the move finishes.
        /// </summary>
        protected SwarmThreatReport currentThreat = null;

        public string debugName => "HeloSupport";

        public RoachHeloSupportLoop(RoachAI roach) : base()
        {
            this.roach = roach;
            state = eState.Idle;

            // Persistent timer, removed only in OnDestroy, so one activation's subscription must
            // be undone in OnCompletion.
            retargetTimer = TimerManager.active.GetPersistentTimer(10, hint: "helosup"); //Share the tag for the whole roach AI swarm.
        }

        #region IRoachLoop
        public virtual bool IsSuitable()
        {
            if (swarm == null)
                return false;

            //Just so long as one is good
            for (int i = 0; i < swarm.threats.reports.Count; i++)
            {
                if (IsThreatRelevant(swarm.threats.reports[i]))
                    return true;
            }
            return false;
        }

        public override bool isComplete => state == eState.Complete;

        public override void OnStart()
        {
            base.OnStart();

            state = eState.Active;
            retargetTimer.TimerElapsed += OnRetargetingTimerEvent;
            retargetTimer.Start();
            // Called directly so the first target and move are chosen without waiting for the
            // timer.
            OnRetargetingTimerEvent();
        }

        public override void OnCompletion()
        {
            base.OnCompletion();

            retargetTimer.TimerElapsed -= OnRetargetingTimerEvent;
            retargetTimer.Stop();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            retargetTimer.TimerElapsed -= OnRetargetingTimerEvent;
            TimerManager.active.RemovePersistentTimer(retargetTimer);
            retargetTimer = null;
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            if (!IsSuitable())
            {
                state = eState.Complete;
                return;
            }
        }


        private void OnRetargetingTimerEvent()
        {
            // Rescheduled first with a random 10 to 20, so the timer keeps cycling even when this
            // tick returns early.
            retargetTimer.Start(UnityEngine.Random.Range(10f, 20f));

            if (!IsSuitable())
            {
                state = eState.Complete;
                return;
            }

            // The current threat is kept while it stays relevant; otherwise a random relevant one
            // replaces it.
            if (currentThreat == null || !IsThreatRelevant(currentThreat))
                currentThreat = GetRelevantThreat();

            // Without a threat, the platoon pulls back toward its own spawn zone instead of
            // attacking.
            if (NullChecks.isNull(currentThreat))
            {
                Vector3 holdPos = GenerateHoldPosition();

                MoveOrder hold = new MoveOrder();
                hold.Init(platoon, holdPos);
                hold.Issue();
                return;
            }

            //Generate random attack position
            float maxRange = platoon.weaponQueries.GetViableMaximumRange(currentThreat.threatPlatoon);
            Vector3 fwdToThreat = currentThreat.threatPlatoon.forwardXZ;
            // The approach side is picked at random, left or right of the threat's facing, with
            // even odds.
            Vector3 perpendicularToThreat = UnityEngine.Random.value > 0.5 ? fwdToThreat.NormOrtoLeft() : fwdToThreat.NormOrtoRight();

            // At most three random positions are tried. The first one ConsiderPosition accepts
            // gets a move, and the threat is kept for the attack.
            for (int i = 0; i < 3; i++)
            {
                Vector3 atkPos = GenerateAttackPosition(fwdToThreat, perpendicularToThreat, maxRange);
                //Consider pssoible danger (AAa)
                if (ConsiderPosition(atkPos))
                {
                    MoveOrder move = new MoveOrder();
                    move.Init(platoon, atkPos);
                    AddLoopStep(move, OnRepositionComplete);

                    return; //exit, keeping the threat for OnRepositionComplete
                }
            }
            // Cleared only when no attack position was found this tick.
            currentThreat = null;
        }

        private Vector3 GenerateHoldPosition()
        {
            //Get closest spawn zone
            SpawnZone friendlyZone = ZoneManager.active.spawnZones.FindClosestZoneForCommander(platoon.commander, platoon.GetPosition());

            //If we're under fire, move pretty far, otherwise, spread out
            float moveDist = platoon.status.underFireStatus.isActive ? 1500 : Random.Range(100, 250);

            // MoveTowards never passes the randomized point near the closest friendly spawn zone,
            // so the platoon moves at most moveDist. The integer Random.Range gives 100 to 249
            // when not under fire.
            return Vector3.MoveTowards(platoon.GetPosition(), Vector3Extensions.RandomizeCircular(friendlyZone.core.position, 400), moveDist);
        }

        private Vector3 GenerateAttackPosition(Vector3 threatFwd, Vector3 threatSide, float range)
        {
            //Randomize the perpendicular [priority side] bias and non-offset bias portion
            float orthoBias = Random.Range(0.3f, 0.9f);
            float fwdBias = 1-orthoBias;
            // Example: range 100 with orthoBias 0.6 gives 40 along the chosen side plus 60 along
            // the threat's forward. If both vectors are unit length, that is about 72 from the
            // threat, within range.
            return threatSide * range * fwdBias + threatFwd * range * orthoBias + currentThreat.threatPlatoon.positionXZ;
        }

        private bool ConsiderPosition(Vector3 pos)
        {
            var enemyPlatoons = GameQueries.GetEnemyPlatoonsFor(platoon.commander);
            float avoidWeight = 0;

            foreach (var enemy in enemyPlatoons)
            {
                if (enemy.parameters.isAA)
                {
                    //Mild buffer
                    float aaVsHeloRange = enemy.weaponQueries.GetViableMaximumRange(eTargetType.Helo) * 1.1f; 
                    if (enemy.DistanceTo(pos) > aaVsHeloRange)
                        continue;
                    // Each AA platoon in reach adds its unit count, cut to a quarter while
                    // panicking. Example: one platoon of 2 units gives 2 and rejects the spot,
                    // while a panicking platoon of 4 gives 1.0 and allows it.
                    float penalty = enemy.unitCount * (enemy.suppression.currentState == eSupressionState.Panic ? 0.25f : 1);
                    avoidWeight += penalty;
                    if (avoidWeight > 1.5f)
                        return false; // Totally unsuitable.
                }
            }
            return true;
        }

        /// <summary>
        /// Rechecks the threat after the move, because it may have retreated, become AA-covered or
        /// lost relevance while the helicopter travelled.
        /// </summary>
        private void OnRepositionComplete()
        {
            //Double check viability
            if (!IsSuitable() || currentThreat == null || !IsThreatRelevant(currentThreat))
            {
                state = eState.Complete;
                return;
            }

            //Attack
            new AttackOrder(platoon, currentThreat.threatPlatoon).Issue();
        }

        #endregion

        #region Helos Logic/selection
        private SwarmThreatReport GetRelevantThreat()
        {
            // Random pick among relevant threats; OnRetargetingTimerEvent checks the result for
            // null before using it.
            return swarm.threats.reports.Where(r => IsThreatRelevant(r)).GetRandom(); 
        }

        private bool IsThreatRelevant(SwarmThreatReport threat)
        {
            if (threat.isValid == false)
                return false;

            var tarPltParams = threat.threatPlatoon.parameters;
            // AA platoons are never targeted, and neither are retreating ones.
            if (threat.threatPlatoon.isRetreating || tarPltParams.isAA)
                return false;

            //Don't attack if trenched in a mech - too strong
            if (tarPltParams.isMechanized && threat.threatPlatoon.trench.state == eTrenchState.Prepared)
                return false;

            if (!threat.IsAware)
                return false;

            if (platoon.weaponQueries.IsViableVsTarget(threat.threatPlatoon) == false)
                return false;

            // The product must reach 5.5. Example: danger 3 with readiness 2 gives 6 and passes; 2
            // with 2.5 gives 5 and fails.
            if (threat.DangerRating * threat.ReadinessRating < 5.5f)
                return false;

            return true;
        }
        #endregion
    }
}
