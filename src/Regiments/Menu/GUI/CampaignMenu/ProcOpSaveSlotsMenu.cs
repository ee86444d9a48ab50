/*
 * Builds the procedural operation slot menu: Start empties layout and instantiates the slot prefab
 * eight times, once for each save slot from Slot1 to Slot8, initializing each with its slot. The
 * same rebuild runs again when GlobalBehaviour reports a scene unload.
 */
using meldefen.Regiments.SaveStates;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.Menu.GUI.CampaignMenu
{
    public class ProcOpSaveSlotsMenu : GlobalBehaviour
    {
        public static ProcOpSaveSlotsMenu active => ia.instance;
        private static SingletonAccessor<ProcOpSaveSlotsMenu> ia = new SingletonAccessor<ProcOpSaveSlotsMenu>(false);

        public GameObject slotPrefab;

        public Transform layout;

        private void Start()
        {
            // Clearing first means a repeat call through OnSceneUnloaded replaces the slot objects
            // instead of adding a second set.
            layout.ClearChildren();

            InstantiateSlot(eSaveSlot.Slot1);
            InstantiateSlot(eSaveSlot.Slot2);
            InstantiateSlot(eSaveSlot.Slot3);
            InstantiateSlot(eSaveSlot.Slot4);
            InstantiateSlot(eSaveSlot.Slot5);
            InstantiateSlot(eSaveSlot.Slot6);
            InstantiateSlot(eSaveSlot.Slot7);
            InstantiateSlot(eSaveSlot.Slot8);
        }

        protected override void OnSceneUnloaded()
        {
            base.OnSceneUnloaded();
            Start();
        }

        private void InstantiateSlot(eSaveSlot slot)
        {
            var go = Instantiate(slotPrefab, layout);
            // The prefab must carry a ProcOpSaveSlot component, because its Init is called
            // directly.
            var com = go.GetComponent<ProcOpSaveSlot>();
            com.Init(slot);
        }
    }
}
