/*
 * Once the scene is set up, pauses the game if it is not paused. On the first phase it also shows
 * a hint window, counting each showing in PlayerPrefs so the hint appears at most twice across
 * sessions.
 */
using meldefen.Regiments.Menu.GUI;
using meldefen.Regiments.Settings;
using UnityEngine;


namespace meldefen.Regiments.GameModes
{
    public class ProcOpHintsManager : SceneBehaviour
    {
        ProcOpGameModeSetup gmSetup;


        protected override void OnScenePostSetUp()
        {
            base.OnScenePostSetUp();

            gmSetup = (ProcOpGameModeSetup)GameController.active.gmSetup;

            PhaseHint();
        }

        private void PhaseHint()
        {
            // This pause happens whether or not the hint is shown.
            if (!PauseManager.active.isPaused)
                PauseManager.active.Pause(false, true);

            int phaseHintCount = PlayerPrefs.GetInt(SettingsPrefKeys.Hints_PhasesHint_Count, 0);

            if (gmSetup.phaseID == 0 && phaseHintCount < 2)
            {
                // The pre-increment stores the new count: a stored 1 becomes 2 and the hint shows
                // one last time.
                PlayerPrefs.SetInt(SettingsPrefKeys.Hints_PhasesHint_Count, ++phaseHintCount);

                YesWindowController.active.Show("LS_WF_Hint_1", "LS_Proceed");
            }
        }
    }
}
