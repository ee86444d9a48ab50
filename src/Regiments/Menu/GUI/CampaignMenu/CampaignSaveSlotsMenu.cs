/*
 * Builds the save-slot list. Start clears the layout and instantiates one slot prefab for each of
 * the eight slots in order, initialising each with its slot. When a scene is unloaded the same
 * build runs again, so the list is recreated and each slot rereads its record from the save
 * manager.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using meldefen.Regiments.GameModes;
using meldefen.Regiments.SaveStates;


namespace meldefen.Regiments.Menu.GUI.CampaignMenu
{
    public class CampaignSaveSlotsMenu : GlobalBehaviour
    {
        private static SingletonAccessor<CampaignSaveSlotsMenu> ia = new SingletonAccessor<CampaignSaveSlotsMenu>( false );
        public static CampaignSaveSlotsMenu active => ia.instance;

        public GameObject slotPrefab;
        public Transform layout;

        void Start()
        {
            layout.ClearChildren();

            InstantiateSlot( eSaveSlot.Slot1 );
            InstantiateSlot( eSaveSlot.Slot2 );
            InstantiateSlot( eSaveSlot.Slot3 );
            InstantiateSlot( eSaveSlot.Slot4 );
            InstantiateSlot( eSaveSlot.Slot5 );
            InstantiateSlot( eSaveSlot.Slot6 );
            InstantiateSlot( eSaveSlot.Slot7 );
            InstantiateSlot( eSaveSlot.Slot8 );
        }

        protected override void OnSceneUnloaded()
        {
            base.OnSceneUnloaded();
            Start();
        }

        private void InstantiateSlot( eSaveSlot slot )
        {
            // The prefab must carry a CampaignSaveSlot component, because Init is called on it
            // straight away.
            GameObject slotGO = UnityEngine.Object.Instantiate( slotPrefab, layout );
            slotGO.GetComponent<CampaignSaveSlot>().Init( slot );
        }
    }
}
