/*
 * Asks for confirmation before clearing a save slot, and reports the result through OnDecision. A
 * click opens the shared yes/no window and subscribes to its answer for one reply only. Only a
 * "yes" answer raises OnDecision, together with the slot given to Init.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using meldefen.Localization;
using meldefen.Regiments.SaveStates;

namespace meldefen.Regiments.Menu.GUI.CampaignMenu
{
    public class ClearSlotButton : MonoBehaviour
    {

        public Button button;
        /// <summary>
        /// Defaults to the first eSaveSlot value until Init is called.
        /// </summary>
        private eSaveSlot slot;

        private L10NString LS_Query;
        private L10NString LS_Yes;
        private L10NString LS_No;

        public event Action<bool, eSaveSlot> OnDecision;

        private void OnEnable()
        {
            LS_Query = new L10NString("LS_WFSlot_ClearQuery1", "\n", "LS_WFSlot_ClearQuery2");
            LS_Yes = new L10NString("LS_Yes");
            LS_No = new L10NString("LS_No");

            button.onClick.AddListener(ButtonClickHandler);
        }
        private void OnDisable()
        {
            button.onClick.RemoveListener(ButtonClickHandler);
        }

        public void Init(eSaveSlot slot)
        {
            this.slot = slot;
        }





        /// <summary>
        /// Unity calls Reset in the editor when the component is added or reset, filling button
        /// from the same GameObject.
        /// </summary>
        private void Reset()
        {
            button = GetComponent<Button>();
        }

        private void ButtonClickHandler()
        {
            YesNoWindowController.active.Show(LS_Query, LS_Yes, LS_No);
            // Subscribes only after showing the window, and the handler unsubscribes on the first
            // answer, so each click handles exactly one decision.
            YesNoWindowController.active.OnDecision += WindowDecisionHandler;
        }

        private void WindowDecisionHandler(bool decision)
        {
            YesNoWindowController.active.OnDecision -= WindowDecisionHandler;

            // A "no" answer raises nothing, so listeners only ever receive true.
            if (decision)
            {   OnDecision?.Invoke(decision, slot);   }
        }
    }
}
