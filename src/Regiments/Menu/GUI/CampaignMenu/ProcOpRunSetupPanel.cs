/*
 * Holds the procedural save slot that the setup screen works on; ProcOpSaveSlot sets it through
 * the static active accessor when an empty slot is clicked.
 */
using meldefen.Regiments.SaveStates;
using UnityEngine;

namespace meldefen.Regiments.Menu.GUI.CampaignMenu
{
    public class ProcOpRunSetupPanel : MonoBehaviour
    {
        public static ProcOpRunSetupPanel active => ia.instance;
        private static SingletonAccessor<ProcOpRunSetupPanel> ia = new SingletonAccessor<ProcOpRunSetupPanel>(false);

        private ProcOpSaveSlotRecord slotRecord;

        public void SetCurrentSlot(ProcOpSaveSlotRecord slotRecord)
        {
            this.slotRecord = slotRecord;
        }
    }
}
