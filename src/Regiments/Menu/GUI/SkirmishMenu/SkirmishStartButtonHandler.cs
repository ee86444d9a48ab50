/*
 * Enables the skirmish start button and launches the match when it is clicked. Update checks every
 * frame whether the selected game mode is launchable and its panel is ready. ClickHandler gathers
 * the map, atmosphere, mode setup and advanced rules and hands them to MapLoadingController.
 */
namespace meldefen.Regiments.Menu.GUI.SkirmishMenu
{
    using meldefen.Regiments.Atmospehrics;
    using meldefen.Regiments.GameModes;
    using meldefen.Regiments.SceneManagement;
    using UnityEngine;
    using UnityEngine.UI;

    public class SkirmishStartButtonHandler : MonoBehaviour
    {
        private Button button;

        private void Start()
        {
            this.button = base.GetComponent<Button>();
            this.button.onClick.AddListener(new UnityEngine.Events.UnityAction(this.ClickHandler));
        }

        private void Update()
        {
            this.button.interactable = GameModeSelectionPanel.active.selectedGMData.isLaunchable && GameModeSelectionPanel.active.selectedGMData.panel.IsReadyToStart();
        }

        private void ClickHandler()
        {
            // A null choice means random: the map is drawn from the maps valid for the current
            // mode, and the atmosphere likewise from validAtmos.
            MapDescriptor mapDesc = (MapSelectionPanel.active.currentSelection == null) ? MapSelectionPanel.active.gmValidMaps.GetRandom<MapDescriptor>() : MapSelectionPanel.active.currentSelection;
            GMPanelData selectedGMData = GameModeSelectionPanel.active.selectedGMData;
            AtmosphereParameters atmo = (AtmoSelectionPanel.active.currentSelection == null) ? AtmoSelectionPanel.active.validAtmos.GetRandom<AtmosphereParameters>() : AtmoSelectionPanel.active.currentSelection;
            GameModeSetup setup = selectedGMData.parser.GetGMSetup();
            // This is set after GetGMSetup, which creates the setup object.
            setup.advRulesData = SkirmishAdvancedRules.active.GetAdvRulesData();
            MapLoadingController.active.LoadMap(mapDesc, selectedGMData.parameters, setup, atmo);
        }
    }
}
