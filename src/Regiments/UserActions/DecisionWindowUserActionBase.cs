using meldefen.Localization;
using meldefen.Regiments.Menu.GUI;

namespace meldefen.Regiments.UserActions
{
    /// <summary>
    /// Base for yes/no prompts: subclasses fill in the three strings and receive the answer through
    /// OnDecision.
    /// </summary>
    public abstract class DecisionWindowUserActionBase : UserAction
    {
        protected L10NString LS_Query;
        protected L10NString LS_Yes;
        protected L10NString LS_No;

        protected abstract void OnDecision(bool result);

        /// <summary>
        /// In case decision whether to show a window is processed in some other way. LIke MapPasswordWindup for
        /// platoons; if they already have a password. No need to show the window.
        /// </summary>
        /// <param name="decision"></param>
        public void BypassWindow(bool decision = true)
        {
            // Goes through the same handler as a clicked answer, so the window is hidden and
            // unsubscribed the same way.
            WindowDecisionHandler(decision);
        }

        public void ShowDecisionWindow()
        {
            YesNoWindowController.active.Show(LS_Query, LS_Yes, LS_No);
            // The handler is added on every Show, so calling Show twice without an answer or a
            // Hide would fire the decision twice.
            YesNoWindowController.active.OnDecision += WindowDecisionHandler;
        }

        public void HideDecisionWindow()
        {
            YesNoWindowController.active.Hide();
            YesNoWindowController.active.OnDecision -= WindowDecisionHandler;
        }

        protected void WindowDecisionHandler(bool result)
        {
            // The window is hidden and unsubscribed before the subclass reacts, so a subclass that
            // opens a new prompt is not reached by this answer again.
            HideDecisionWindow();
            OnDecision(result);
        }
    }
}
