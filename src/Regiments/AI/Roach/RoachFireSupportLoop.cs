/*
 * Runs a shoot-and-scoot fire mission for one roach platoon. IsSuitable and IsValid decide whether
 * the loop may run. OnStart puts mechanized platoons into Special mode. OnUpdate waits for the
 * persistent cooldown timer and that mode switch, then OnReadyForAttack picks the highest-scored
 * swarm threat and queues a FireMissionLoopStep. When that step finishes, OnAttackComplete either
 * completes at once (prepared trench) or starts a reposition delay. After the delay, a random move
 * is queued, and its completion ends the loop and restarts the cooldown. Every wait passes through
 * GetDelay, which scales it by AI difficulty.
 */
using meldefen.Regiments;
using meldefen.Regiments.AI.Skitter;
using meldefen.Regiments.AI.Swarm;
using meldefen.Regiments.Platoons;
using System.Linq;
using UnityEngine;
using MoreLinq;
using System;

namespace meldefen.Regiments.AI.Roach
{
    public class RoachFireSupportLoop : RoachLoopBase, IRoachLoop
    {
        /// <summary>
        /// Base cooldown between fire missions. GetDelay scales and randomizes it when the timer is
        /// created and again each time OnRepositionComplete restarts it.
        /// </summary>
        public const float postAtkDelay = 45;
        /// <summary>
        /// Base wait between the end of a fire mission and the reposition move, also passed through
        /// GetDelay.
        /// </summary>
        public const float repositionDelay = 6;
        //Actually a persistent reference
        private MBTimer postAtkTimer_forRef;
        /// <summary>
        /// Created for each fire mission in OnAttackComplete. OnCompletion clears its events and
        /// stops it, so OnRepositionDelayElapsed cannot run after the loop has ended.
        /// </summary>
        private MBTimer repositionTimer;

        /// <summary>
        /// Stages of the shoot-and-scoot sequence. OnUpdate only starts an attack from Idle, and
        /// OnStart resets to Idle on each activation.
        /// </summary>
        private enum eFSState { Idle, Shoot, ScootDelay, Scoot }
        private eFSState fireState = eFSState.Idle;

        public string debugName => "FireSupport";

        public RoachFireSupportLoop(RoachAI roach) : base()
        {
            this.roach = roach;
            state = eState.Idle;
            // The timer is persistent, so its cooldown carries over between activations of this
            // loop. ForceFinish marks it done from the start so the first activation can fire
            // immediately.
            postAtkTimer_forRef = TimerManager.active.GetPersistentTimer(GetDelay(postAtkDelay));
            postAtkTimer_forRef.ForceFinish();
        }

        #region IRoachLoop
        public virtual bool IsSuitable()
        {
            if (IsValid() == false)
                return false;
            // Fire support needs at least one combat swarm in the skitter's lister; with none, the
            // loop is never suitable.
            if (skitter.swarmLister.swarms.Where(s => s.swarmType == eSwarmType.Combat).Count() == 0)
                return false;

            //Just so long as one is good
            for (int i = 0; i < swarm.threats.reports.Count; i++)
            {
                if (IsThreatRelevant(swarm.threats.reports[i]))
                    return true;
            }
            return false;
        }
        
        private bool IsValid()
        {
            if (swarm == null)
                return false;
            // Hold-fire mode or force-disabled attacks make the loop invalid. OnUpdate checks this
            // every tick and completes the loop as soon as it turns false.
            if (platoon.fireMode.currentMode == eFireMode.HoldFire || platoon.attack.forceDisableAttacks)
                return false;

            return true;
        }

        public override bool isComplete => state == eState.Complete;

        public override void OnStart()
        {
            base.OnStart();

            state = eState.Active;
            fireState = eFSState.Idle;

            //Set up for arty pos
            if(platoon.parameters.isMechanized)
                platoon.mode.SwitchTo(ePltMode.Special);
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            if (IsValid() == false)
            {
                state = eState.Complete;
                return;
            }

            if (state != eState.Active)
                return;

            // An attack starts only from Idle with the cooldown done. Mechanized platoons also
            // wait until the Special mode requested in OnStart is current, and this condition is
            // polled every update until it holds.
            if (fireState == eFSState.Idle && postAtkTimer_forRef.isDone)
            {
                //Wait till mounted first
                if (!platoon.parameters.isMechanized ||  platoon.mode.currentMode == ePltMode.Special)
                    OnReadyForAttack();
            }
        }

        public override void OnCompletion()
        {
            base.OnCompletion();

            //Probably do this on complete so that we know when we're done, but that last fired round is important too
            loopSteps.ForEach(ls => ls.OnAbort());

            if (repositionTimer != null)
            {
                repositionTimer.ClearEvents();
                repositionTimer.Stop();
                repositionTimer = null;
            }
            
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            loopSteps.ForEach(ls => ls.OnAbort());

            //Remove timer (shouldn't be needed, but anyways
            if(postAtkTimer_forRef != null)
                TimerManager.active.RemovePersistentTimer(postAtkTimer_forRef);
        }

        #endregion

        #region New Stuff
        private void OnReadyForAttack()
        {
            // Null means the loop is no longer suitable or no threat passes IsThreatRelevant; the
            // loop then completes without firing.
            var target = SelectFireSupportTarget();

            if (target == null)
            {
                state = eState.Complete;
                return;
            }
            
            // The fire mission becomes a loop step that base.OnUpdate drives while it is at the
            // front of the list, and its finish raises OnAttackComplete.
            FireMissionLoopStep fireStep = new FireMissionLoopStep(roach, target.threatPlatoon);
            AddLoopStep(fireStep, OnAttackComplete);
            fireState = eFSState.Shoot;
        }

        private void OnAttackComplete()
        {
            //Remove artillery step
            RemoveTopStep();

            //Move
            fireState = eFSState.Scoot;
            // A platoon in a prepared trench stays put: it skips the delay and the move and goes
            // straight to completion and cooldown.
            if (platoon.trench.state == eTrenchState.Prepared)
            {
                OnRepositionComplete();
                return;
            }

            // Example: at Hard difficulty this is 0.7 times the randomized 6, about 4.2 before
            // randomization.
            repositionTimer = TimerManager.active.GetTimer(GetDelay(repositionDelay));
            repositionTimer.Start();
            repositionTimer.TimerElapsed += OnRepositionDelayElapsed;
            fireState = eFSState.ScootDelay;
        }

        private void OnRepositionDelayElapsed()
        {
            fireState = eFSState.Scoot; // really we can seperate state, but whatever for now.

            // Undoes the Special mode set in OnStart so a mechanized platoon can drive to its new
            // position.
            if (platoon.parameters.isMechanized)
                platoon.mode.SwitchTo(ePltMode.Standard);

            // The new spot is randomized around the platoon's current XZ position, with 50 and 150
            // as the circular bounds.
            Vector3 posToMove = Vector3Extensions.RandomizeCircular(platoon.positionXZ, 50,150);

            //Reposition
            MoveOrder move = new MoveOrder();
            move.Init(roach.platoon, posToMove);
            AddLoopStep(move, OnRepositionComplete);
        }

        private void OnRepositionComplete()
        {
            state = eState.Complete;
            // Restarts the persistent cooldown, so a later activation's OnUpdate holds fire until
            // it is done.
            postAtkTimer_forRef.Start(GetDelay(postAtkDelay));
        }

        #endregion

        #region Artillery Logic/Selection
        private bool IsThreatRelevant(SwarmThreatReport threat)
        {
            if (threat.isValid == false || threat.threatPlatoon.isRetreating)
                return false;

            //Ignore low-rating/underdangerous targets.
            if (threat.Rating < 0.2f && !threat.IsActiveArty)
                return false;
            // Helicopter threats are never chosen for fire support, whatever their rating.
            if (threat.threatPlatoon.parameters.isHelicopter)
                return false;

            // The platoon's weapons must be usable against the target's position, otherwise the
            // threat is skipped.
            if (platoon.weaponQueries.IsUsableVsTargetPos(threat.threatPlatoon) == false)
                return false;

            return true;
        }

        private SwarmThreatReport SelectFireSupportTarget()
        {
            // Repeats the full suitability check, so a loop that turned invalid after starting
            // gets no target.
            if (IsSuitable() == false)
                return null;

            //for each target/threat in swarm
            var relevantThreats = swarm.threats.reports.Where(r => IsThreatRelevant(r));
            if (relevantThreats.IsNullOrEmpty())
                return null;

            //Select max value, from adjusted rating of targets
            return relevantThreats.MaxBy(rt => GetArtyTargetRating(rt));
        }

        /// <summary>
        /// Scores a threat by multiplying its rating. Example: rating 1.0 in a prepared trench
        /// (×2), anti-tank (×2) and actively firing artillery (×2.5) gives 10, plus noise.
        /// </summary>
        private float GetArtyTargetRating(SwarmThreatReport threat)
        {
            //Important stuff - it can still get an exceptionally bad stuff though,
            //        Keep that in mind.
            float val = threat.Rating;
            if (threat.threatPlatoon.trench.state == eTrenchState.Prepared)
                val *= 2;
            else if (threat.threatPlatoon.trench.state == eTrenchState.Hasty)
                val *= 1.5f;

            //AT is important
            if(threat.threatPlatoon.displayType == eDisplayType.AntiTank)
                val *= 2;

            //Actively firing it arty - challenge
            if(threat.IsActiveArty)
                val *= 2.5f;
            
            // Noise of up to ±0.2 lets targets with near-equal scores swap order between missions.
            val += UnityEngine.Random.Range(-0.2f, 0.2f);
            return val;
        }
        #endregion

        #region Delayers
        //The higher this is, the shorter the delay is.
        private float GetDelay(float delay)
        {
            // The heavy-artillery value (1 or 0.25) is kept only when the difficulty matches none
            // of the four cases below; each listed difficulty replaces it.
            float aDelayMod = platoon.parameters.isHeavyArtillery? 1f : 0.25f;
            switch (skitter.aiDifficulty)
            {
                case eAIDifficulty.Easy:
                    aDelayMod = 1.5f;
                    break;
                case eAIDifficulty.Medium:
                    aDelayMod = 1.1f;
                    break;
                case eAIDifficulty.Hard:
                    aDelayMod = 0.7f;
                    break;
                case eAIDifficulty.Master:
                    aDelayMod = 0.3f;
                    break;
                default:
                    break;
            }
            // Example: Easy with postAtkDelay gives 1.5 × 45, about 67.5 before randomization;
            // Master gives 0.3 × 45, about 13.5.
            return aDelayMod * delay.Randomize(33);
        }
        #endregion
    }
}
