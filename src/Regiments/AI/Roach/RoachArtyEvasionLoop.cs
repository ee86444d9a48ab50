/*
 * Moves a roach's platoon out of indirect fire once the incoming indirect-fire value passes a
 * share of its total maximum HP, with a higher bar for entrenched platoons. Starting the loop
 * issues a forward reposition, and the loop completes when that move step ends.
 */
using meldefen.Regiments.AI.Swarm;
using meldefen.Regiments.InfluenceMap;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.UserActions;
using meldefen.Regiments.UserActions.Move;
using MoreLinq;
using UnityEngine;

namespace meldefen.Regiments.AI.Roach
{
    public class RoachArtyEvasionLoop : RoachLoopBase, IRoachLoop
    {
        protected float fleeThreshold01;

        public string debugName => "ArtyEvasion";

        private MoveCommand moveCmd;

        public RoachArtyEvasionLoop(RoachAI roach, float fleeThreshold01 = 0.033f)
        {
            this.fleeThreshold01 = fleeThreshold01;
            this.roach = roach;
            this.state = eState.Idle;
        }

        /// <summary>
        /// With maxHPTotal 300 and the default 0.033, the threshold is 9.9. A hasty trench raises
        /// it to 12.87 and a prepared one to 39.6, so entrenched platoons take more fire before
        /// moving.
        /// </summary>
        public virtual bool IsSuitable()
        {
            float thresh = platoon.health.maxHPTotal * this.fleeThreshold01;
            if (platoon.trench.state == eTrenchState.Hasty)
                thresh *= 1.3f;
            
            if (platoon.trench.state == eTrenchState.Prepared)
                thresh *= 4f;
            return platoon.status.underIndirectFireStatus.combinedValue > thresh;
        }

        public override bool isComplete
        {
            get { return state == RoachLoopBase.eState.Complete; }
        }

        public override void OnStart()
        {
            base.OnStart();
            state = RoachLoopBase.eState.Active;

            EvadeForward();
        }

        private void EvadeForward()
        {
            // The target is about 75 units ahead along the platoon's horizontal facing, jittered
            // by RandomizePosition.
            UnityEngine.Vector3 evadeOffset = (WPUtils.RandomizePosition(platoon.forwardXZ * 75, 10, 10));

            MoveOrder order = new MoveOrder();
            order.Init(roach.platoon, platoon.positionXZ + evadeOffset);
            this.AddLoopStep(order, OnRepositionComplete);
        }

        /// <summary>
        /// Works like EvadeForward, but reverses toward a point about 150 units behind.
        /// </summary>
        private void EvadeBackwards()
        {
            UnityEngine.Vector3 evadeOffset = (WPUtils.RandomizePosition(platoon.forwardXZ * (-150), 10, 10));

            MoveOrder order = new MoveOrder();
            MoveCommandParameters param = new MoveCommandParameters
            {
                isReverse = true
            };
            order.Init(roach.platoon, platoon.positionXZ + evadeOffset, false, param);
            this.AddLoopStep(order, OnRepositionComplete);
        }

        private void OnRepositionComplete()
        {
            state = eState.Complete;
        }
    }
}
