/*
 * Opens the shared yes/no window with localized quit, yes and no strings when clicked, and quits
 * the application if the answer is yes.
 */
using meldefen.Localization;
using UnityEngine;

namespace meldefen.Regiments.Menu.GUI
{
    public class ExitButton : MonoBehaviour
    {
        private L10NString LS_Query;
        private L10NString LS_Yes;
        private L10NString LS_No;

        private void OnEnable()
        {
            LS_Query = new L10NString("LS_Quit", "?");
            LS_Yes = new L10NString("LS_Yes");
            LS_No = new L10NString("LS_No");
        }

        public void OnClick()
        {
            YesNoWindowController.active.Show(LS_Query, LS_Yes, LS_No);

            YesNoWindowController.active.OnDecision += WindowDecisionHandler;
        }

        private void WindowDecisionHandler(bool result)
        {
            // Unsubscribing on the first decision means each click's handler runs once, and
            // repeated clicks don't leave stale handlers that would fire on later windows.
            YesNoWindowController.active.OnDecision -= WindowDecisionHandler;

            if (result)
            {
                Application.Quit();
                Debug.Log("Application terminated");
            }
        }
    }
}
