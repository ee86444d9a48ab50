/*
 * Shows a fading save notice whose text depends on how the phase ended: phase ends give the phase
 * number, stage ends add the stage ID, and operation ends show the localized opEndHint above an
 * operation-end line. It is reached through a singleton accessor, and Hide fades it out again.
 */
using meldefen.Fadeables;
using meldefen.Localization;
using meldefen.Regiments.GameModes;
using meldefen.Regiments.SaveStates;
using TMPro;
using UnityEngine;

namespace meldefen.Regiments.Menu.GUI
{
    public class SavingWindowController : MonoBehaviour
    {
        public TextMeshProUGUI text;
        public IndependentFadeableCanvasGroup fcg;

        #region Singleton
        private static SingletonAccessor<SavingWindowController> ia = new SingletonAccessor<SavingWindowController>();
        public static SavingWindowController active
        {
            get
            {
                return ia.instance;
            }
        }
        #endregion


        #region Public API
        public void Show(eSaveSlot saveSlot, ePhaseEndResult actualPhaseEnd, int phase, int stageID, string opEndHint)
        {
            // Starts empty, so a result not handled by the switch shows an empty notice.
            string message = "";

            switch (actualPhaseEnd)
            {
                case ePhaseEndResult.PhaseEnd:
                    message = LocalizationManager.GetFormatString("LS_SaveWindow_Saved", phase);
                    break;

                case ePhaseEndResult.StageEnd:
                    message = LocalizationManager.GetFormatString("LS_SaveWindow_SavedWStage", phase, stageID);
                    break;

                // Treated like a normal stage end; e.g. phase 3 at stage 2 formats
                // LS_SaveWindow_SavedWStage with 3 and 2.
                case ePhaseEndResult.StageEnd_TotalControl:
                    message = LocalizationManager.GetFormatString("LS_SaveWindow_SavedWStage", phase, stageID);
                    break;

                case ePhaseEndResult.OperationEnd:
                    // opEndHint is a localization ID looked up here; the two localized lines are
                    // joined by a newline.
                    message = LocalizationManager.GetString(opEndHint) + "\n" 
                        + LocalizationManager.GetString("LS_SaveWindow_OperationEnd");
                    break;

                case ePhaseEndResult.OperationEnd_ForceLose:
                    message = LocalizationManager.GetString(opEndHint) + "\n"
                        + LocalizationManager.GetString("LS_SaveWindow_OperationEnd");
                    break;
            }

            text.text = message;
            // Showing and hiding both use a 0.15-second fade.
            fcg.FadeIn(0.15f);
        }


        public void Hide()
        {
            fcg.FadeOut(0.15f);
        }
        #endregion
    }
}
