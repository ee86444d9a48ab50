/*
 * Tracks whether player input is disabled, in deployment or normal, and holds at most one
 * contextual user action as the current context. EarlySetup decides whether the scene starts in
 * deployment, and OnScenePostSetUp relies on that flag to either announce the deployment state and
 * pause, or unpause and allow input. OnDeploymentConfirmed later clears the flag and returns to
 * normal input. Pushed actions replace the current context, and the per-frame update drops the
 * context once its exit condition holds. StateChanged is raised on every state change made through
 * AllowInput, BlockInput and deployment post-setup.
 */
using meldefen.Regiments.UserActions;
using meldefen.Regiments.Zones;
using System;
using System.Collections.Generic;
using System.Linq;

namespace meldefen.Regiments
{

    /// <summary>
    /// managing user input states and the current contextual user action
    /// allows for pushing or removing user actions
    /// </summary>
    public class InputStateController : SceneBehaviour
    {
        [NonSerialized] private static SceneSingletonAccessor<InputStateController> ia = new SceneSingletonAccessor<InputStateController>();
        public static InputStateController active => ia.instance;

        private List<IContextualUserAction> contextualUAs;
        public InputStateController.eInputState state;
        public IContextualUserAction currentContext { get; protected set; } = null;
        public bool opportunisticActionsAllowed { get; protected set; } = false;
        public bool isInputDisabled => state == eInputState.Disabled;
        public bool isInDeployment { get; set; } = false;
        public bool isNormal => state == eInputState.Normal;

        public event Action<eInputState> StateChanged;

        protected override void Awake()
        {
            base.Awake();
            contextualUAs = new List<IContextualUserAction>();
        }

        /// <summary>
        /// Runs each scene frame, so a context that meets its exit condition is released within one
        /// update, and the opportunistic flag is recomputed after that release.
        /// </summary>
        protected override void SceneUpdate()
        {
            base.SceneUpdate();

            if (currentContext != null && currentContext.SatisfiesExitCondition())
                RemoveCurrentContext();

            // opportunistic user actions (not studied per se)
            opportunisticActionsAllowed = !isInputDisabled && currentContext == null;
        }

        protected override void OnSceneSetUp()
        {
            base.OnSceneSetUp();
        }

        public void EarlySetup()
        {
            // deployment
            var validDZs = ZoneManager.active.deploymentZones
                .Where(z => DeployUtils.IsValidDeploymentZone(z, GameQueries.activePlayer.side))
                .ToList();

            if (GameController.active.gmSetup.hasDeploymentPhase && validDZs.Count > 0)
            {
                isInDeployment = true;
                state = eInputState.Deployment;
            }
        }

        protected override void OnScenePostSetUp()
        {
            base.OnScenePostSetUp();

            if (isInDeployment)
            {
                // Clears any leftover context before announcing the deployment state, then
                // requests a pause so the player deploys with the game halted.
                RemoveCurrentContext();
                StateChanged?.Invoke(state);
                PauseManager.active.Pause(true, false);
            }
            else
            {
                if (!PauseManager.active.isPaused) PauseManager.active.Pause(false, false);
                AllowInput();
            }
        }

        protected override void OnSceneUnloading()
        {
            base.OnSceneUnloading();
            RemoveCurrentContext();
        }

        /// <summary>
        /// Called after the deployment phase is confirmed.
        /// </summary>
        public void OnDeploymentConfirmed()
        {
            // The flag must be cleared before AllowInput, because AllowInput picks Deployment over
            // Normal while it is still set.
            isInDeployment = false;
            AllowInput();
            PauseManager.active.Pause(false, false);
        }

        public void AllowInput()
        {
            // Re-enabling input never leaves deployment by itself: while isInDeployment is true
            // the result is Deployment, otherwise Normal.
            state = isInDeployment ? eInputState.Deployment : eInputState.Normal;
            StateChanged?.Invoke(state);
        }

        public void BlockInput()
        {
            state = eInputState.Disabled;
            // Blocking input also releases the current context so no action keeps running with
            // input disabled.
            RemoveCurrentContext();
            StateChanged?.Invoke(state);
        }

        public void RegisterCUA(IContextualUserAction cua)
        {
            contextualUAs.ExclAdd(cua);
        }

        public void UnregisterCUA(IContextualUserAction cua)
        {
            contextualUAs.ExplRemove(cua);
        }

        /// <summary>
        /// Ignored while input is disabled or when the action refuses entry; otherwise the previous
        /// context gets OnLostContext before the new one gets OnReceivedContext, so two actions
        /// never hold the context at once.
        /// </summary>
        public void PushCUA(IContextualUserAction cua)
        {
            if (isInputDisabled) return;

            if (!cua.SatisfiesEnterCondition()) return;

            RemoveCurrentContext();
            currentContext = cua;

            currentContext.OnReceivedContext();
        }

        public void PopCUA(IContextualUserAction cua)
        {
            // Only the action that currently holds the context can pop it; a stale or different
            // action is a no-op.
            if (currentContext != cua) return;

            RemoveCurrentContext();
        }

        public void RemoveCurrentContext()
        {
            // Safe to call repeatedly: with no context nothing is notified.
            if (currentContext == null) return;

            currentContext.OnLostContext();
            currentContext = null;
        }

        public enum eInputState { Disabled, Deployment, Normal, Attaching }
    }
}
