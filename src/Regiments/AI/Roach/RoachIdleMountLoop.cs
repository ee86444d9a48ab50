/*
 * Flips a platoon between Standard and Special mode once, when ConsiderDismounting_Idle advises
 * it. OnStart requests the opposite of the current mode, and OnUpdate completes the loop when that
 * mode is current. No loop steps are queued, and OnUpdate does not call the base.
 */
using meldefen.Regiments.AI.Skitter;
using meldefen.Regiments.AI.Swarm;
using UnityEngine;

namespace meldefen.Regiments.AI.Roach
{
    public class RoachIdleMountLoop : RoachLoopBase, IRoachLoop
    {
        private ePltMode targetMode;

        public string debugName => "Mount/Dismount";

        public RoachIdleMountLoop(RoachAI roach) : base()
        {
            this.roach = roach;
            state = eState.Idle;
        }

        #region IRoachLoop
        public virtual bool IsSuitable()
        {
            return RoachUtils.ConsiderDismounting_Idle(roach, out _);
        }

        public override bool isComplete => state == eState.Complete;

        public override void OnStart()
        {
            base.OnStart();
            state = eState.Active;            
            // The target is the opposite of the current mode; any mode other than Special switches
            // to Special.
            targetMode = platoon.mode.currentMode == ePltMode.Special ? ePltMode.Standard : ePltMode.Special;
            platoon.mode.SwitchTo(targetMode);
        }

        public override void OnUpdate()
        {
            if (platoon.mode.currentMode == targetMode)
                state = eState.Complete;
        }
        #endregion

    }
}
