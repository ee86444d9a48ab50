/*
 * Drives the skirmish map dropdown: it limits the maps to those that allow the current game mode
 * and keeps the choice in step with the preview, PlayerPrefs and OnMapChanged listeners. Awake
 * restores the last saved choice. Whenever GameModeSelectionPanel reports a mode change, the
 * dropdown is rebuilt with a Random entry at position 0 followed by the valid maps, and the
 * earlier choice is reselected if it is still valid. Every selection, whether made by the user or
 * by a rebuild, goes through DropdownValueChangedHandler. A null currentSelection means a random
 * map.
 */
namespace meldefen.Regiments.Menu.GUI.SkirmishMenu
{
    using meldefen.Localization;
    using meldefen.Regiments.GameModes;
    using meldefen.Regiments.SceneManagement;
    using meldefen.Regiments.Settings;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using TMPro;
    using UnityEngine;
    using UnityEngine.EventSystems;

    public class MapSelectionPanel : MonoBehaviour
    {
        [SerializeField]
        private TMP_Dropdown dropdown;
        [SerializeField]
        private EventTrigger dropdownTrigger;
        [SerializeField]
        private L10NDropdownReplacer dropdownReplacer;
        [SerializeField]
        private MapInfoDisplay infoDisplay;
        public event Action<MapDescriptor> OnMapChanged;

        private void Awake()
        {
            this.infoDisplay.Clear();
            // The saved value is 0 for random or a 1-based position in availableMaps. When IS_DEMO
            // is set, the panel always starts from the first map.
            int storedMapIndex = GLOBALOVERRIDES.IS_DEMO ? 1 : PlayerPrefs.GetInt(SettingsPrefKeys.Skirmish_LastMap, 0);
            List<MapDescriptor> availableMaps = MapSelectionList.active.availableMaps;
            if (storedMapIndex <= 0)
            {
                this.currentSelection = null;
            }
            else
            {
                // An index past the end gives random.
                this.currentSelection = (availableMaps.Count < storedMapIndex) ? null : availableMaps[storedMapIndex - 1];
            }
            if (GLOBALOVERRIDES.IS_DEMO)
            {
                dropdownTrigger.SubscribeDropdown(DropdownSelectedHandler);
            }
        }

        private void OnEnable()
        {
            // These subscriptions are paired with OnDisable, so a disabled panel ignores mode and
            // dropdown changes.
            GameModeSelectionPanel.active.OnModeChanged += this.ModeChangeHandler;
            this.dropdown.onValueChanged.AddListener(this.DropdownValueChangedHandler);
        }

        private void OnDisable()
        {
            GameModeSelectionPanel.active.OnModeChanged -= this.ModeChangeHandler;
            this.dropdown.onValueChanged.RemoveListener(this.DropdownValueChangedHandler);
        }

        private void ModeChangeHandler(GameModeParametersBase gameMode)
        {
            this.gmValidMaps = (from md in MapSelectionList.active.availableMaps
                                where md != null && md.allowedGameModes.Contains(gameMode)
                                select md).ToList<MapDescriptor>();
            // A mode with no valid maps gets one blank option, so the choice falls back to random.
            if (this.gmValidMaps.Count == 0)
            {
                this.dropdownReplacer.SetOptionsLocIDs(new List<string> { "" });
                this.dropdown.value = 0;
                this.DropdownValueChangedHandler(0);
            }
            else
            {
                List<string> optionLocIDs = (from md in this.gmValidMaps select md.nameLocID).ToList<string>();
                optionLocIDs.Insert(0, "LS_Random");
                this.dropdownReplacer.SetOptionsLocIDs(optionLocIDs);
                // Example: with valid maps [B, C] and current map C, the index is 2. A current map
                // missing from the new list, or a null one, gives 0 (Random).
                int dropdownIndex = !this.gmValidMaps.Contains(this.currentSelection) ? 0 : (this.gmValidMaps.IndexOf(this.currentSelection) + 1);
                this.dropdown.value = dropdownIndex;
                // The handler is called directly so the preview, saved index and listeners update
                // even if assigning an unchanged value raises no change event.
                this.DropdownValueChangedHandler(dropdownIndex);
            }
        }

        private void DropdownSelectedHandler(BaseEventData bed)
        {
            DemoDropdownItemToggler[] togglers = dropdown.GetComponentsInChildren<DemoDropdownItemToggler>();
            for (int i = 0; i < togglers.Length; i++) 
            {
                // The item at position 1 is left out of the SetActive call.
                if (i != 1)
                {
                    togglers[i].SetActive();
                }
            }
        }

        /// <summary>
        /// The stored index is a position in the full availableMaps, as Awake reads it.
        /// </summary>
        private void DropdownValueChangedHandler(int index)
        {
            // The index is offset by one because entry 0 is Random. Example: with all maps [A, B,
            // C] and valid maps [B, C], index 2 gives C, and 3 is saved.
            this.currentSelection = (index == 0) ? null : this.gmValidMaps[index - 1];
            this.infoDisplay.SetMapDescriptor(this.currentSelection);
            PlayerPrefs.SetInt(SettingsPrefKeys.Skirmish_LastMap, (this.currentSelection == null) ? 0 : (MapSelectionList.active.availableMaps.IndexOf(this.currentSelection) + 1));
            this.OnMapChanged(this.currentSelection);
        }

        public static MapSelectionPanel active =>
            ia.instance;

        public List<MapDescriptor> gmValidMaps { get; protected set; }

        public MapDescriptor currentSelection { get; protected set; }

        private static SingletonAccessor<MapSelectionPanel> ia = new SingletonAccessor<MapSelectionPanel>(false);
    }
}
