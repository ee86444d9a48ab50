using System;
using System.Collections.Generic;
using System.Linq;
using meldefen.Fadeables;
using meldefen.Localization;
using meldefen.Regiments;
using meldefen.Regiments.Cameras;
using meldefen.Regiments.GameModes;
using meldefen.Regiments.GUI.PlayerGUI;
using meldefen.Regiments.GUI.PlayerGUI.PostBattleStats;
using meldefen.Regiments.GUI.PlayerGUI.Regipedia;
using meldefen.Regiments.Menu.GUI;
using meldefen.Regiments.Menu.GUI.SettingsMenu;
using meldefen.Regiments.Menu.GUI.SkirmishMenu;
using meldefen.Regiments.PostBattleReports;
using meldefen.Regiments.SceneManagement;
using meldefen.Regiments.UserActions;
using TMPro;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Player
{
    /// <summary>
    /// The menus and session control: the main menu's buttons to each screen and back, the exit
    /// (its yes/no window is made with the session's objects), a link, the version text, the
    /// credits, the settings screen with its four tabs, the encyclopedia, the screenshot key, the
    /// loading screen's fades; in a session, the HUD's own groups (speed panel, game log, session
    /// menu with surrender), Escape's and the camera mode's actions and the post-battle layout.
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
            var screens = new[] { eCanvasMarkers.Settings, eCanvasMarkers.Credits, eCanvasMarkers.Regipedia };
            foreach (var marker in screens)
            {
                menuGroups[marker] = MakeFadeGroup(marker);
                BackButton(marker);
            }
            menuGroups[eCanvasMarkers.Skirmish].gameObject.AddComponent<ScreenTransitionKeyListener>().canvasMarker = eCanvasMarkers.MainMenu;
            foreach (var marker in screens.Prepend(eCanvasMarkers.Skirmish))
                MenuButton(mainMenu, marker + "Button").gameObject.AddComponent<ScreenTransitionButton>().canvasMarker = marker;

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

            var screenshots = Add<ScreenshotTaker>("ScreenshotTaker");
            (screenshots.key, screenshots.batchname) = (KeyCode.P, "SS");

            MakeSettingsScreen(menuGroups[eCanvasMarkers.Settings].gameObject);
            MakeRegipedia(menuGroups[eCanvasMarkers.Regipedia]);
            MakeLoadingScreen();
            Set(MenuButton(mainMenu, "RegOpsButton").gameObject.AddComponent<ToRegOpsArticleButton>(), "button", buttons["RegOpsButton"]);
        }

        /// <summary>Encyclopedia articles (header and text IDs in the Articles language file), by lookup ID.</summary>
        public static readonly string[] RegipediaArticles = { "OpsArticle", "Zones" };

        /// <summary>
        /// The encyclopedia screen: the tree view, its parser with the tree's item prefabs, and the
        /// tree's structure (inactive, as its articles are the objects a leaf shows): one header
        /// over the articles; the unit manager adds its unit lists after them and builds the tree. The
        /// showroom and its orbit camera stand beside.
        /// </summary>
        void MakeRegipedia(FadeGroup screen)
        {
            var view = Add<RegipediaTreeView>("RegipediaTreeView", screen.gameObject);
            var parser = view.gameObject.AddComponent<RegipediaTreeStructureParser>();
            var display = Child(view.gameObject, "DisplayPanel", typeof(CanvasGroup));
            Set(view, "treeParser", parser);
            Set(view, "fadeGroup", screen);
            Set(view, "treeViewIfcg", Child(view.gameObject, "Tree", typeof(CanvasGroup)).gameObject.AddComponent<IndependentFadeableCanvasGroup>());
            Set(view, "displayPanel", display);
            Set(view, "displayPanelifcg", display.gameObject.AddComponent<IndependentFadeableCanvasGroup>());
            Set(view, "unitDisplayPanel", Child(view.gameObject, "UnitDisplayPanel"));
            Set(view, "defaultArticle", Child(display.gameObject, "DefaultArticle").gameObject);

            var structure = Child(view.gameObject, "TreeStructure");
            structure.gameObject.SetActive(false);
            Set(parser, "treeView", Child(view.transform.Find("Tree").gameObject, "Items"));
            Set(parser, "treeStructure", structure);
            Set(parser, "displayPanel", display);
            Set(parser, "rootPrefab", RootPrefab<RegipediaTreeItem>("TreeRoot"));
            Set(parser, "leafPrefab", TreePrefab<RegipediaTreeLeaf>("TreeLeaf"));
            Set(parser, "separatorPrefab", TreePrefab<RegipediaTreeSeparator>("TreeSeparator", "iconShadowGO"));
            Set(parser, "header1Prefab", TreePrefab<RegipediaTreeHeader>("TreeHeader1"));
            Set(parser, "header2Prefab", TreePrefab<RegipediaTreeHeader>("TreeHeader2"));
            Set(parser, "delimiterPrefab", EngineLoop.CreatePrefab("TreeDelimiter", typeof(RectTransform)));

            var mechanics = Child(structure.gameObject, "Mechanics", typeof(RegipediaStructureMarker));
            Marker(mechanics, eStructureType.Header1, "LS_Regipedia_Mechanics");
            foreach (var id in RegipediaArticles)
            {
                var article = Child(mechanics.gameObject, id, typeof(RegipediaStructureMarker), typeof(RegipediaGenericArticle)).GetComponent<RegipediaGenericArticle>();
                Marker(article.transform, eStructureType.Leaf, "LS_Regipedia_Article_" + id + "_Header").LookupID = id;
                article.header = ArticleText(article, "LS_Regipedia_Article_" + id + "_Header");
                article.text = ArticleText(article, "LS_Regipedia_Article_" + id + "_Desc");
            }
            var units = Add<RegipediaUnitManager>("RegipediaUnitManager", view.gameObject);
            Set(units, "unitLayout", structure);
            var record = RootPrefab<RegipediaUnitRecord>("UnitRecord").GetComponent<RegipediaUnitRecord>();
            foreach (var label in new[] { "cmdLabel", "ircmLabel", "smokeGrenLabel" })
                Set(record.specs, label, Child(record.specs.gameObject, label).gameObject);
            record.weaponsLayout = Child(record.gameObject, "Weapons");
            record.weaponRecordPrefab = RootPrefab<RegipediaWeaponRecord>("WeaponRecord");
            Set(units, "unitRecordPrefab", record.gameObject);
            Set(units, "unitLists", new List<RegipediaShowList> { UnitList(units.gameObject) });

            // The showroom where a unit article's model stands, and the camera that orbits it.
            var showroom = Add<RegipediaShowroom>("RegipediaShowroom");
            foreach (var field in typeof(RegipediaShowroom).GetFields().Where(f => f.FieldType == typeof(GameObject)))
                field.SetValue(showroom, Child(showroom.gameObject, field.Name).gameObject);
            var orbit = Add<RegipediaCameraInput>("RegipediaCamera");
            orbit.gameObject.AddComponent<Camera>();
            orbit.targetTransform = showroom.transform;
        }

        /// <summary>
        /// The unit list of the NATO force's main body (the player's side in a skirmish), one
        /// record per platoon kind it offers, whose name and flavour text the language files hold.
        /// </summary>
        RegipediaShowList UnitList(GameObject manager)
        {
            var force = root.GetComponentInChildren<SkirmishTFList>(true).natoForces[0];
            var list = Add<RegipediaShowList>("NATOUnits", manager);
            (list.listName, list.locID, list.dioramaSide) = ("NATO", "LS_Regipedia_NATO", eDioramaSide.NATO);
            (list.camo, list.decals) = (force.camoParams, force.decalParams);
            list.showRecords = force.mainBody.pltArticles.Select(a => a.platoonParameters.unitParameters).Select(unit =>
            {
                var name = unit.name.Replace("Unit", "");
                Set(unit.description, "longNameLocID", "LS_Unit_Long_" + name);
                (unit.description.flavDescLocID, unit.description.authorLocID) = ("LS_Unit_Flav_" + name, "");
                return new RegipediaUnitShowRecord { unitParams = unit };
            }).ToList();
            return list;
        }

        static RegipediaStructureMarker Marker(Transform item, eStructureType type, string locID)
        {
            var marker = item.GetComponent<RegipediaStructureMarker>();
            (marker.structType, marker.locID) = (type, locID);
            return marker;
        }

        static L10NTextReplacer ArticleText(Component article, string locID)
        {
            var text = Child(article.gameObject, locID, typeof(TextMeshProUGUI)).gameObject.AddComponent<L10NTextReplacer>();
            Set(text, "strings", new[] { locID });
            return text;
        }

        /// <summary>A tree item prefab with the icon objects that its Awake hides.</summary>
        static GameObject TreePrefab<T>(string name, params string[] moreIcons) where T : Component
        {
            var prefab = RootPrefab<T>(name);
            foreach (var icon in moreIcons.Prepend("iconGO"))
                Set(prefab.GetComponent<T>(), icon, Child(prefab, icon).gameObject);
            return prefab;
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

        /// <summary>
        /// The loading screen: its progress panel, and the fades to the HUD once the map is set up,
        /// to black while it unloads and back to the main menu.
        /// </summary>
        void MakeLoadingScreen()
        {
            menuGroups[eCanvasMarkers.FadeToBlack] = MakeFadeGroup(eCanvasMarkers.FadeToBlack);
            Add<LoadProgressController>("LoadProgress");
            Add<MapLoadingProgress>("MapLoadingProgress");
        }

        /// <summary>
        /// The session-control actions under the player commander: Escape's session menu and the
        /// camera mode key (F1; Shift+F1's static camera where debug actions are allowed).
        /// </summary>
        static void SessionControls(GameObject controls)
        {
            Child(controls, "SessionMenu", typeof(SessionMenuUserAction));
            Child(controls, "CameraMode", typeof(ChangeCameraModeUserAction));
        }

        /// <summary>
        /// The HUD's session parts, each a fade group of its own: the player's HUD with the speed
        /// panel and the game log, the session menu with its buttons (the task force shop's group, which
        /// Escape closes when it is open, is the command HUD's).
        /// </summary>
        static IEnumerable<GameObject> SessionHud()
        {
            var hud = HudGroup(eCanvasMarkers.PlayerHUD);
            Child(hud, "TimeScalePanel", typeof(TimeScalePanel));
            var log = Child(hud, "GameLogPanel", typeof(GameLogPanel)).GetComponent<GameLogPanel>();
            log.contentTransform = Child(log.gameObject, "Content");
            log.logMessagPrefab = RootPrefab<GameLogMessageController>("GameLogMessage");
            var menu = HudGroup(eCanvasMarkers.SessionMenu);
            menu.AddComponent<SessionMenu>();
            // The surrender button holds the action it asks for, its click saved as a listener.
            var surrender = Child(menu, "SurrenderButton", typeof(Button), typeof(SurrenderUserAction));
            UnityEventTools.AddPersistentListener(surrender.GetComponent<Button>().onClick, surrender.GetComponent<SurrenderUserAction>().ShowDecisionWindow);
            foreach (var group in new[] { hud, menu }) { SceneFields.Fill(group); SceneFields.Fill(group); }
            return new[] { hud, menu };
        }

        static GameObject HudGroup(eCanvasMarkers marker)
        {
            var group = EngineLoop.CreatePrefab(marker.ToString(), typeof(RectTransform), typeof(CanvasGroup), typeof(FadeGroup), typeof(FadeableCanvasGroup));
            group.AddComponent<FadeGroupMarker>().markerType = marker;
            return group;
        }

        /// <summary>
        /// The post-battle screen's layout, where a mode's after-action elements go: each skirmish
        /// mode's info (the time, result and victory points, and the objectives held where the mode
        /// has them) and the kill and loss reports, and the VP reporter among each mode's report
        /// elements.
        /// </summary>
        void MakePostBattleStats(GameObject screen)
        {
            Child(screen, "PostBattleLayout", typeof(StructMarker)).GetComponent<StructMarker>().markerType = eStructureMarkers.PostBattleLayout;
            var infos = new[] { typeof(PostBattleInfo_Atk), typeof(PostBattleInfo_MeetEng), typeof(PostBattleInfo_MobDef), typeof(PostBattleInfo_StatDef) };
            var reporter = EngineLoop.CreatePrefab("VPReporter", typeof(VPReporter));
            var kills = KillReports();
            for (int i = 0; i < infos.Length; i++)
            {
                var info = EngineLoop.CreatePrefab(infos[i].Name, typeof(RectTransform), infos[i]);
                // The result's translator is on the result's own text.
                var panel = info.GetComponent<SkirmishPostBattleInfoBase>();
                var result = Child(info, "Result", typeof(TextMeshProUGUI), typeof(L10NTextReplacer));
                (panel.resultText, panel.resultTR) = (result.GetComponent<TextMeshProUGUI>(), result.GetComponent<L10NTextReplacer>());
                SceneFields.Fill(info);
                SceneFields.Fill(info);
                modes[i].AARElements.AddRange(new[] { info, kills });
                modes[i].ReportElements.Add(reporter);
            }
        }

        /// <summary>
        /// The kills and losses that the kill reporter counted, made in each session as the modes'
        /// after-action elements: the kills in time order, the kill high scores, each side's
        /// losses and a row per commander.
        /// </summary>
        static GameObject KillReports()
        {
            var reports = EngineLoop.CreatePrefab("KillReports", typeof(RectTransform));
            var kills = Child(reports, "KillReportList", typeof(KillReportList)).GetComponent<KillReportList>();
            kills.layout = Child(kills.gameObject, "Layout");
            kills.killReportItemPrefab = RootPrefab<KillReportItem>("KillReportItem");
            kills.pltLossReportItemPrefab = RootPrefab<LossReportItem>("LossReportItem");
            var hiScore = Child(reports, "KillHiScore", typeof(KillHiScore)).GetComponent<KillHiScore>();
            (hiScore.layout, hiScore.parentGO) = (Child(hiScore.gameObject, "Layout"), hiScore.gameObject);
            hiScore.itemPrefab = RootPrefab<KillHiScoreItem>("KillHiScoreItem");
            var hiScoreItem = hiScore.itemPrefab.GetComponent<KillHiScoreItem>();
            (hiScoreItem.victimLayout, hiScoreItem.victimPrefab) = (Child(hiScore.itemPrefab, "Victims"), RootPrefab<KillHiScoreVictimItem>("Victim"));
            Child(reports, "Losses", typeof(PostBattleLosses)).GetComponent<PostBattleLosses>().lossesReportList =
                Child(reports, "LossesReportList", typeof(LossesReportList)).GetComponent<LossesReportList>();
            Set(Child(reports, "CommanderReportList", typeof(CommanderReportList)).GetComponent<CommanderReportList>(), "cmdrReportPrefab", RootPrefab<CommanderReportItem>("CommanderReportItem"));
            SceneFields.Fill(reports);
            return reports;
        }

        Button MenuButton(GameObject parent, string name)
        {
            return buttons[name] = Add<Button>(name, parent);
        }

        /// <summary>
        /// The screen's Back button and Escape, both to the screen <paramref name="to"/> where it
        /// is given, else to the screen shown before; Escape only where <paramref name="escape"/>.
        /// </summary>
        void BackButton(eCanvasMarkers marker, eCanvasMarkers? to = null, bool escape = true)
        {
            var screen = menuGroups[marker].gameObject;
            var back = MenuButton(screen, "BackButton" + marker).gameObject;
            if (to is eCanvasMarkers target)
            {
                back.AddComponent<ScreenTransitionButton>().canvasMarker = target;
                if (escape) screen.AddComponent<ScreenTransitionKeyListener>().canvasMarker = target;
            }
            else
            {
                back.AddComponent<ToLastScreenTransitionButton>();
                if (escape) screen.AddComponent<ToLastFadeGroupKeyListener>();
            }
        }
    }
}
