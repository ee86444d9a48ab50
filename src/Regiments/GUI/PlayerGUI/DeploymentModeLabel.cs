/*
 * Label for the deployment phase, with a confirm button. After scene set-up it follows
 * InputStateController's state changes and fades in only during deployment. The confirm button
 * opens a yes/no window, and a yes answer ends deployment through InputStateController. Hide and
 * Show let other code override the label; while it is force-hidden, every state change keeps it
 * faded out.
 */
using meldefen.Fadeables;
using meldefen.Regiments.Menu.GUI;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.PlayerGUI
{
    public class DeploymentModeLabel : SceneBehaviour
    {
        private static SceneSingletonAccessor<DeploymentModeLabel> ia = new SceneSingletonAccessor<DeploymentModeLabel>();
        public static DeploymentModeLabel active { get => ia.instance; }

        [SerializeField]
        private Button confirmButton;

        [SerializeField]
        IndependentFadeableCanvasGroup ifcg;

        private bool forceHide;
        
        protected override void OnSceneSetUp()
        {
            base.OnSceneSetUp();
            // The handler is called once right away, so the label matches the state that was
            // already current before the subscription.
            InputStateController.active.StateChanged += InputStateChangedHandler;

            if (InputStateController.active.isInDeployment)
            {
                InputStateChangedHandler(InputStateController.eInputState.Deployment);
            }
            else
            {
                InputStateChangedHandler(InputStateController.eInputState.Normal);
            }
        
            confirmButton.onClick.AddListener(ConfirmHandler);
        }

        private void OnDisable()
        {
            InputStateController.active.StateChanged -= InputStateChangedHandler;
        }

        private void ConfirmHandler()
        {
            ShowDecisionWindow();
        }

        public void ShowDecisionWindow()
        {
            YesNoWindowController.active.Show("LS_GenericProceedConfirmation", "LS_Yes", "LS_No");
            // The decision subscription is added on each show and removed in HideDecisionWindow,
            // which the handler calls before acting on the answer.
            YesNoWindowController.active.OnDecision += WindowDecisionHandler;
        }

        public void HideDecisionWindow()
        {
            YesNoWindowController.active.Hide();
            YesNoWindowController.active.OnDecision -= WindowDecisionHandler;
        }
        
        protected void WindowDecisionHandler(bool result)
        {
            HideDecisionWindow();

            if (!result)
            {
                return;
            }
            
            InputStateController.active.OnDeploymentConfirmed();
            // Removing the listener makes later clicks do nothing once deployment is confirmed.
            confirmButton.onClick.RemoveListener(ConfirmHandler);
        }
        
        private void InputStateChangedHandler(InputStateController.eInputState state)
        {
            if (forceHide == false && state == InputStateController.eInputState.Deployment)
            {
                ifcg.FadeIn();
            }
            else
            {
                ifcg.FadeOut();
            }
        }

        public void Hide()
        {
            forceHide = true;
            // A zero duration makes the fade-out immediate.
            ifcg.FadeOut(0f);
        }
        
        public void Show()
        {
            // Show fades the label in whatever the current input state is.
            forceHide = false;
            ifcg.FadeIn();
        }
    }
}
