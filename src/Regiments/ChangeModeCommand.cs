using UnityEngine;

namespace meldefen.Regiments
{
    /// <summary>
    /// Switches the platoon's mode. It targets either a fixed mode or the toggle of the current
    /// mode, which is resolved when the command starts.
    /// </summary>
    public class ChangeModeCommand : Command
    {
        protected ePltMode targetMode;
        protected bool isOpportunistic;
        private ePltMode actualTargetMode;

        /// <summary>
        /// Command will make the platoon rapidly switch to specified mode from platoon panel
        /// </summary>
        /// <param name="targetMode"></param>
        public ChangeModeCommand(ePltMode targetMode)
        {
            this.targetMode = actualTargetMode = targetMode;
            isOpportunistic = false;
        }

        /// <summary>
        /// Command will make the platoon check what mode is oppposite to the current
        /// and then rapidly switch to it, again from platoon panel
        /// </summary>
        public ChangeModeCommand()
        {
            isOpportunistic = true;
        }
        
        public override void OnStart()
        {
            // Opportunistic commands choose their target at start: Standard becomes Special, and
            // any other mode becomes Standard.
            actualTargetMode = isOpportunistic ? //if not opportunistic, there's no veryfing whether the target mode is different
                               //otherwise just sorta toggle between modes
                               (platoon.mode.currentMode == ePltMode.Standard ? ePltMode.Special : ePltMode.Standard)
                               : targetMode;

            // Switching only when the mode differs avoids restarting a switch to the mode the
            // platoon is already in.
            if (platoon.mode.currentMode != actualTargetMode)
                platoon.mode.SwitchTo(actualTargetMode);
        }

        public override void Execute(float deltaTime) 
        {
            isExecuting = true;
        }

        public override bool IsExecuted()
        {
            if (NullChecks.IsNull(platoon.mode))
                return true;

            // Retreating ends the command, because retreat takes over the mode and the target mode
            // would never be reached.
            if (platoon.isRetreating)
                return true;
            
            return platoon.mode.currentMode == actualTargetMode;
        }

        public override string Info()
        {
            string info = "Change Mode";
            // The target mode shows only for fixed commands. An opportunistic command that has not
            // started has no resolved mode.
            if (!isOpportunistic)
                info += " to " + actualTargetMode.ToString();
            return info;
        }
    }
}
