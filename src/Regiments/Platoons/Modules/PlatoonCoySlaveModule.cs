/*
 * Keeps a slave platoon moving with its company leader. Init subscribes to the leader's command
 * events. Update waits until the leader reports isReady; then, in Standard state, it copies the
 * leader's fire mode and platoon mode and issues move orders to either a formation slot or a point
 * on the leader's trail. When the leader is gone or retreating, the slave orders its own retreat
 * and switches to Retreating. In that state Update does nothing further, the event handlers return
 * early, and GetLagSpeedMod returns a neutral 1.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using meldefen.Regiments.GUI;
using meldefen.Regiments.GUI.WorldGUI;

namespace meldefen.Regiments.Platoons.Modules
{
    public class PlatoonCoySlaveModule : PlatoonBaseClass
    {
        public enum eState { Standard, Retreating }

        protected PlatoonCoyLeaderModule coyLeaderModule;

        Vector3 tgtPos;

        public eState state { get; protected set; }

        // Private.
        bool isLeaderReady;
        bool usesReverse;
        /// <summary>
        /// Both timers are counted down each frame in Update and clamped at 0, so the exact
        /// comparisons with 0 later are reliable.
        /// </summary>
        float reverseSwitchDelay;
        float repathDelay;


        public void Init(PlatoonCoyLeaderModule coyLeaderModule)
        {
            this.coyLeaderModule = coyLeaderModule;
            coyLeaderModule.events.CommandExecutionStart += LeaderCommandStartHandler;
            coyLeaderModule.events.CommandExecutionFinish += LeaderCommandFinishHandler;
            coyLeaderModule.events.CommandsCleared += LeaderCommandsClearedHandler;
        }


        void OnDisable()
        {
            if (coyLeaderModule.isNotNull())
            {
                coyLeaderModule.events.CommandExecutionStart -= LeaderCommandStartHandler;
                coyLeaderModule.events.CommandExecutionFinish -= LeaderCommandFinishHandler;
                coyLeaderModule.events.CommandsCleared -= LeaderCommandsClearedHandler;
            }
        }


        void Update()
        {
            reverseSwitchDelay = Mathf.Max(0f, reverseSwitchDelay - Time.deltaTime);
            repathDelay = Mathf.Max(0, repathDelay - Time.deltaTime);

            // Nothing else runs until the leader has built its trail, so GetFollowPos never reads
            // an unfilled trail.
            if (!isLeaderReady)
            {
                if (coyLeaderModule.isNotNull() && coyLeaderModule.isReady)
                     isLeaderReady = true;
                return;
            }

            bool isRetreating;

            // Retreating has no case, so a retreating slave only ticks its timers.
            switch (state)
            {
                case eState.Standard:
                    StateUpdate(out isRetreating);
                    
                    if (isRetreating)
                    {
                        state = eState.Retreating;
                        break;
                    }

                    Repath();
                    break;
            }
        }


        public float GetLagSpeedMod()
        {
            if (state == eState.Retreating)
                return 1f;

            // Slowdown ramps with horizontal distance to the target: t = (dist - 10) / 40, clamped
            // by Lerp. At 10 units or less the result is 1. At 50 or more it is 0.1, or 0.5 for a
            // player platoon while the leader is fast-moving. At 30 units in the normal case, t =
            // 0.5 gives 0.55.
            return Mathf.Lerp(1f, coyLeaderModule.isFastMoving && platoon.isPlayerPlatoon ? 0.5f : 0.1f, (Vector3Extensions.XZDistTo(tgtPos, platoon.position) - 10f) / 40f);
        }


        protected void StateUpdate(out bool isRetreating)
        {
            isRetreating = false;

            if (RetreatUpdate())
            {
                 isRetreating = true;
                 return;
            }

            ModesUpdate();
        }


        // Temporary solution:
        // If the module doesn't have a Leader platoon assigned, consider it dead and retreat the slave.
        protected bool RetreatUpdate()
        {
            // This checks the platoon's own coyLeader reference, not the module passed to Init.
            // The order is issued only once, because the caller switches state to Retreating when
            // this returns true.
            if (platoon.coyLeader.isNull() || platoon.coyLeader.isRetreating)
            {
                var retCmd = new RetreatOrder(platoon);
                retCmd.Issue();
                return true;
            }
            return false;
        }


        protected void ModesUpdate()
        {
            // Fire mode is mirrored every frame.
            if (platoon.fireMode.currentMode != platoon.coyLeader.fireMode.currentMode)
                platoon.fireMode.SwitchTo(platoon.coyLeader.fireMode.currentMode);

            // During deployment, the slave switches instantly to the leader's current mode.
            // Otherwise it switches toward the leader's target mode, so it starts as soon as the
            // leader begins a change. The leader's Retreat mode is never copied.
            if (GameQueries.isInDeployment)
            {
                if (platoon.mode.currentMode != platoon.coyLeader.mode.currentMode && platoon.coyLeader.mode.currentMode != ePltMode.Retreat)
                    platoon.mode.InstantSwitchTo(platoon.coyLeader.mode.currentMode);
            }
            else
            {
                if (platoon.mode.currentMode != platoon.coyLeader.mode.targetMode && platoon.coyLeader.mode.currentMode != ePltMode.Retreat)
                    platoon.mode.SwitchTo(platoon.coyLeader.mode.targetMode);
            }
        }


        protected void Repath()
        {
            bool isMovingFast = ShouldMoveFast();

            // Fast movement follows the leader's trail in column; otherwise the slave heads for
            // its formation slot.
            tgtPos = isMovingFast ? coyLeaderModule.GetFollowPos(platoon) : coyLeaderModule.GetFormPos(platoon);
            if (GameQueries.isInDeployment)
                platoon.Teleport(tgtPos, coyLeaderModule.rotation);
            else
            {
                // Formation targets are led by one second of the leader's speed. At 8 units per
                // second the target moves 8 units ahead along the leader's forward direction.
                tgtPos = isMovingFast ? tgtPos : tgtPos + (coyLeaderModule.forwardXZ * coyLeaderModule.movement.cachedActualSpeed * 1f);
                float dist = tgtPos.XZDistTo(position);
                float tol = coyLeaderModule.movement.cachedActualSpeed < 0.5f ? 5f : 1f;     // This is to prevent slaves from wiggling during stoppage.

                // repathDelay limits move orders to one every 0.5 seconds.
                if (dist >= tol && repathDelay <= 0f)
                {
                    var moveCmd = new MoveOrder();
                    var cmdParams = new MoveCommandParameters();
                    var leaderDeltaRot = coyLeaderModule.movement.lastMoveRot;

                    float angleToTgt = Quaternion.Angle(platoon.rotationY, WPUtils.LookRotation(tgtPos - platoon.positionXZ));
                    float angleToForm = Quaternion.Angle(platoon.rotationY, leaderDeltaRot);

                    // Reverse is reconsidered at most every 2.5 seconds unless the start handler
                    // clears the delay. The slave reverses when the target lies more than 110
                    // degrees off its facing while it already faces within 90 degrees of the
                    // leader's heading. For example, a target 150 degrees off with the slave 30
                    // degrees from the formation heading gives reverse.
                    if (reverseSwitchDelay == 0f)
                    {
                        usesReverse = angleToTgt > 110f && angleToForm < 90f;
                        reverseSwitchDelay = 2.5f;
                    }

                    // Column following never reverses.
                    cmdParams.isReverse = isMovingFast ? false : usesReverse;
                    cmdParams.rotation = leaderDeltaRot;

                    moveCmd.Init(platoon, tgtPos, false, cmdParams);
                    moveCmd.Issue();

                    repathDelay = 0.5f;
                }
            }
        }


        /// <summary>
        /// Fast following applies only to a player platoon that is out of combat while its leader
        /// is fast-moving.
        /// </summary>
        protected bool ShouldMoveFast()
        {
            if (!platoon.isPlayerPlatoon)
                return false;

            if (!coyLeaderModule.isFastMoving)
                return false;

            if (platoon.status.IsInCombat)
                return false;

            return true;
        }


        // Events.
        protected void LeaderCommandStartHandler(Command command)
        {
            if (state == eState.Retreating)
                return;

            if (command is MoveCommand moveCmd)
            {
                // Re-evaluate reversing instantly if the new move order is a reverse one or the slave is player-controlled.
                if (moveCmd.mcp.isReverse || platoon.isPlayerPlatoon)
                    reverseSwitchDelay = 0f;
            }
        }


        protected void LeaderCommandFinishHandler(Command command)
        {
            if (state == eState.Retreating)
                return;

            if (command is MoveCommand)
                   state = eState.Standard;
        }


        protected void LeaderCommandsClearedHandler()
        {
            if (state == eState.Retreating)
                return;

            // When the leader's commands are cleared, the slave's own AI queue is cleared too.
            platoon.ai.Clear();
            state = eState.Standard;
        }


        void OnDrawGizmos()
        {
            var color = new Color(0.3f, 1f, 0.6f);

            float tPos = 64f;

            const int fontSize = 10;

            if (state == eState.Standard)
                Visualizer.primitives(eVisType.Gizmo).Point(tgtPos, color, 7f);

            GizmoText.DrawText($"State: {state}", position, color, fontSize, tPos += 12f);
        }
    }
}
