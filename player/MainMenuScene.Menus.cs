using System;
using System.Collections.Generic;
using meldefen.Localization;
using meldefen.Regiments.GUI.PlayerGUI;
using meldefen.Regiments.Menu.GUI;
using meldefen.Regiments.Menu.GUI.SettingsMenu;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Player
{
    /// <summary>
    /// The main menu's screens: its buttons to each screen and back, the exit with its yes/no
    /// window, links, the version text, the credits and the settings screen with its four tabs.
    /// </summary>
    public partial class MainMenuScene
    {
        public const string ProjectURL = "https://example.org/";

        /// <summary>The menus' buttons by object name, as a user finds them by their place.</summary>
        public readonly Dictionary<string, Button> buttons = new Dictionary<string, Button>();
        public readonly List<Toggle> settingsTabToggles = new List<Toggle>();
        public TextMeshProUGUI versionText;

        void MakeMenus()
        {
            var mainMenu = menuGroups[eCanvasMarkers.MainMenu].gameObject;
            var screens = new[] { eCanvasMarkers.Settings, eCanvasMarkers.Credits };
            foreach (var marker in screens)
            {
                menuGroups[marker] = MakeFadeGroup(marker);
                menuGroups[marker].gameObject.AddComponent<ToLastFadeGroupKeyListener>();
                MenuButton(menuGroups[marker].gameObject, "BackButton" + marker).gameObject.AddComponent<ToLastScreenTransitionButton>();
            }
            menuGroups[eCanvasMarkers.Skirmish].gameObject.AddComponent<ScreenTransitionKeyListener>().canvasMarker = eCanvasMarkers.MainMenu;
            foreach (var marker in new[] { eCanvasMarkers.Skirmish, eCanvasMarkers.Settings, eCanvasMarkers.Credits })
                MenuButton(mainMenu, marker + "Button").gameObject.AddComponent<ScreenTransitionButton>().canvasMarker = marker;

            Add<YesNoWindowController>("YesNoWindow");
            var exit = MenuButton(mainMenu, "ExitButton");
            exit.onClick.AddListener(exit.gameObject.AddComponent<ExitButton>().OnClick);
            Set(MenuButton(menuGroups[eCanvasMarkers.Credits].gameObject, "URLButton").gameObject.AddComponent<URLButton>(), "button", buttons["URLButton"]);
            buttons["URLButton"].GetComponent<URLButton>().URL = ProjectURL;

            var tracker = Add<VersionTracker>("VersionTracker");
            tracker.steamManager = steamManager;
            (tracker.group0, tracker.group1, tracker.group2) = ("1", "0", "0");
            tracker.currentVersion = tracker.buildID = "1.0.0";
            versionText = Child(mainMenu, "VersionText", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
            versionText.gameObject.AddComponent<VersionTextController>();

            MakeSettingsScreen(menuGroups[eCanvasMarkers.Settings].gameObject);
        }

        /// <summary>
        /// The settings screen: the tabs controller over the four tabs and their toggles (one on at
        /// a time), Apply, Reset to defaults and Back, which drops what was not applied.
        /// </summary>
        void MakeSettingsScreen(GameObject screen)
        {
            Add<KeyPollManager>("KeyPollManager");
            var controller = Add<SettingsTabsController>("SettingsTabs", screen);
            var toggleGroup = controller.gameObject.AddComponent<ToggleGroup>();
            controller.tabs = new List<SettingsTab>();
            foreach (var tabType in new[] { typeof(VideoSettingsTab), typeof(AudioSettingsTab), typeof(ControlsSettingsTab), typeof(GameSettingsTab) })
            {
                var tab = (AbstractSettingsTab)Add(tabType, tabType.Name, controller.gameObject);
                tab.parentForElements = tab.transform;
                tab.EnumPrefab = Prefab<OptionsController>("OptionsElement");
                tab.SliderPrefab = Prefab<FloatController>("SliderElement");
                tab.KeyCodePrefab = Prefab<KeyCodeController>("KeyCodeElement");
                tab.HeaderPrefab = Prefab<L10NTextReplacer>("HeaderElement", typeof(TextMeshProUGUI));
                tab.HintPrefab = Prefab<L10NTextReplacer>("HintElement", typeof(TextMeshProUGUI));
                var toggle = Add<Toggle>(tabType.Name + "Toggle", controller.gameObject);
                toggle.group = toggleGroup;
                toggle.isOn = controller.tabs.Count == 0;
                settingsTabToggles.Add(toggle);
                controller.tabs.Add(new SettingsTab { toggle = toggle, content = tab });
            }
            MenuButton(screen, "ApplyButton").onClick.AddListener(controller.ApplyButtonHandler);
            MenuButton(screen, "ResetButton").onClick.AddListener(controller.ResetDefaultsButtonHandler);
            buttons["BackButton" + eCanvasMarkers.Settings].onClick.AddListener(controller.DiscardButtonHandler);
            Add<ApplyVideoWindowController>("ApplyVideoWindow", screen);
        }

        Button MenuButton(GameObject parent, string name)
        {
            return buttons[name] = Add<Button>(name, parent);
        }
    }
}
