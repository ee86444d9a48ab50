/*
 * Pulls a roach out of its swarm and retreats its platoon when enemy anti-air control at its
 * position exceeds a threshold, then completes once the retreat step ends.
 */
using meldefen.Regiments.InfluenceMap;
using meldefen.Regiments.UserActions;
using meldefen.Regiments.UserActions.Move;
using UnityEngine;

namespace meldefen.Regiments.AI.Roach
{
    public class RoachADAEvasionLoop : RoachLoopBase, IRoachLoop
    {
        protected float fleeThreshold;

        public string debugName => "ADAEvasion";

        public RoachADAEvasionLoop(RoachAI roach, float fleeThreshold = 0.5f)
        {
            this.roach = roach;
            this.state = eState.Idle;
            this.fleeThreshold = fleeThreshold;
        }
        
        /// <summary>
        /// Reads the opposite side's influence at the roach's position; with the default threshold
        /// of 0.5, a controlAA of 0.6 makes the loop suitable.
        /// </summary>
        public virtual bool IsSuitable()
        {
            InfluenceData info = InfluenceGrid.active.GetDataForPosition(roach.position,
                roach.side.GetOppositeSide());
            return info.controlAA > fleeThreshold;
        }

        public override bool isComplete
        {
            get { return state == RoachLoopBase.eState.Complete; }
        }

        public override void OnStart()
        {
            base.OnStart();
            state = RoachLoopBase.eState.Active;
            roach.RemoveFromSwarm();
            
            RetreatOrder retreat = new RetreatOrder(platoon);
            // The retreat runs as a loop step whose completion callback ends this loop.
            this.AddLoopStep(retreat, OnRetreatComplete);
        }

        private void OnRetreatComplete()
        {
            state = eState.Complete;
        }
    }
}
