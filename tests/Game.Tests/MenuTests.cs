/*
 * UI tests that drive the game's main menu, settings screen, encyclopedia and in-battle controls
 * through a simulated frame loop. Each test launches the game, fires button click handlers or
 * simulated key presses, then advances a fixed number of frames so that fades and state changes
 * can settle. It then asserts on which canvas group is fully visible, on stored settings and on
 * the shared `errors` list. The battle tests first go through `StartBattle`, which waits for map
 * setup and confirms deployment. The relaunch tests reset the loop and run `GameRestart` on the
 * save folder between two launches, so the second launch reads back what the first one saved.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using meldefen.Localization;
using meldefen.Player;
using meldefen.Regiments;
using meldefen.Regiments.Cameras;
using meldefen.Regiments.GUI.PlayerGUI;
using meldefen.Regiments.GUI.PlayerGUI.PostBattleStats;
using meldefen.Regiments.GameModes;
using meldefen.Regiments.GUI;
using meldefen.Regiments.SceneManagement;
using meldefen.Regiments.UserActions;
using meldefen.Regiments.Settings;
using meldefen.Fadeables;
using meldefen.Regiments.GUI.PlayerGUI.Regipedia;
using meldefen.Regiments.Menu.GUI;
using meldefen.Regiments.Menu.GUI.CampaignMenu;
using meldefen.Regiments.Menu.GUI.SkirmishMenu;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace meldefen.Tests
{
    public class MenuTests : LaunchHarness
    {
        public MenuTests() : base(menuFrames: 60) { }

        /// <summary>
        /// Named buttons resolve through `scene.buttons`, so tests can refer to a button by its
        /// name string.
        /// </summary>
        void Click(string button) => Click(scene.buttons[button]);

        static void Click(Button button)
        {
            // `Invoke` calls the listeners directly, with no pointer event, so the click does not
            // depend on the button being under the cursor.
            button.onClick.Invoke();
            // Sixty frames let screen fades reach full alpha, which `Shows` requires exactly.
            EngineLoop.RunFrames(60);
        }

        void Press(KeyCode key)
        {
            // The key stays held for two frames so that a script polling input each frame sees it
            // as down before it is released.
            Input.SetKey(key, true);
            EngineLoop.RunFrames(2);
            Input.SetKey(key, false);
            EngineLoop.RunFrames(60);
        }

        void OpenTab(int tab)
        {
            // Turning the toggle on raises its value-changed event, which is what switches the
            // settings tab; ten frames let the switch take effect.
            scene.settingsTabToggles[tab].isOn = true;
            EngineLoop.RunFrames(10);
        }

        /// <summary>The settings row that shows this label.</summary>
        static T Row<T>(string label) where T : Component
        {
            // The `true` argument includes inactive objects, so rows on hidden tabs are found too.
            // `Single` throws unless exactly one row of type T shows the label, so labels must be
            // unique within that row type.
            return Object.FindObjectsOfType<T>(true).Single(r => RowShows(r, label));
        }

        /// <summary>
        /// The match is exact string equality against any text child, inactive ones included, so
        /// trailing spaces and line breaks count.
        /// </summary>
        static bool RowShows(Component row, string text) => row.GetComponentsInChildren<TextMeshProUGUI>(true).Any(t => t.text == text);

        /// <summary>Starts an Attack skirmish from the menu's start button and confirms its deployment.</summary>
        void StartBattle()
        {
            // The last-game-mode preference is set to 0 before `Launch`, so the value is already
            // stored when the menu starts.
            PlayerPrefs.SetInt(SettingsPrefKeys.Skirmish_LastGameMode, 0);
            Launch();
            scene.startButton.onClick.Invoke();
            ReachBattle();
        }

        void ReachBattle()
        {
            // The wait stops early on the first logged error, so the next line reports that error
            // instead of a timeout. The short-circuit `&&` reads the map loader's flag only once a
            // game controller exists; the limit is 2000 frames.
            Assert.True(EngineLoop.RunUntil(() => errors.Count > 0 || (GameController.active != null && MapLoadingController.active.isPostSetupComplete), 2000));
            Assert.Empty(errors);
            // A battle that opens in deployment is confirmed through the deployment label's button
            // and then the yes button of the window that opens, before the HUD check.
            if (InputStateController.active.isInDeployment)
            {
                DeploymentModeLabel.active.GetComponentInChildren<Button>().onClick.Invoke();
                YesNoWindowController.active.yesButton.onClick.Invoke();
            }
            EngineLoop.RunFrames(100);
            Assert.True(HudShows(eCanvasMarkers.PlayerHUD));
        }

        static bool HudShows(eCanvasMarkers group) => FadeGroupMarkerManager.GetFadeGroup(group).isVisible;

        /// <summary>
        /// Only an alpha of exactly 1 counts, so a screen still fading in or out reads as not
        /// shown.
        /// </summary>
        bool Shows(eCanvasMarkers screen) => scene.menuGroups[screen].GetComponent<CanvasGroup>().alpha == 1f;

        [Fact]
        public void TheMainMenuButtonsAndEscapeMoveBetweenItsScreens()
        {
            Launch();
            Assert.EndsWith("\n1.0.0", scene.versionText.text);
            // Escape on the screens below leaves the hidden confirmation window undecided.
            int decisions = 0;
            // Every decision raised by the confirmation window increments the counter, and the end
            // of the test expects it to still be 0.
            YesWindowController.active.OnDecision += () => decisions++;

            Click("CreditsButton");
            Assert.True(Shows(eCanvasMarkers.Credits));
            Click("URLButton");
            Assert.Equal(MainMenuScene.ProjectURL, Application.openedURL);
            Press(KeyCode.Escape);
            Assert.True(Shows(eCanvasMarkers.MainMenu));

            Click("SkirmishButton");
            // The mode selector names each mode.
            var modes = scene.menuGroups[eCanvasMarkers.Skirmish].GetComponentInChildren<GameModeSelectionPanel>()
                .GetComponentInChildren<TMP_Dropdown>(true).options.Select(o => o.text).ToList();
            // Counting distinct texts makes two modes that share a name fail the check, as well as
            // a missing mode.
            Assert.Equal(4, modes.Distinct().Count());
            Assert.DoesNotContain(modes, t => t.StartsWith("err_"));
            Press(KeyCode.Escape);
            Assert.True(Shows(eCanvasMarkers.MainMenu));
            Click("SettingsButton");
            Click("BackButtonSettings");
            Assert.True(Shows(eCanvasMarkers.MainMenu));
            Assert.False(Shows(eCanvasMarkers.Settings));

            Click(scene.tutorialsButton);
            Assert.True(Shows(eCanvasMarkers.Tutorials));
            Press(KeyCode.Escape);
            Assert.True(Shows(eCanvasMarkers.MainMenu));
            Click(scene.debugScreenButton);
            Assert.True(Shows(eCanvasMarkers.DEBUG));
            Click("BackButtonDEBUG");
            Assert.True(Shows(eCanvasMarkers.MainMenu));
            Click(scene.procOpButton);
            Assert.True(Shows(eCanvasMarkers.ProcOpSlots));
            Press(KeyCode.Escape);
            Assert.True(Shows(eCanvasMarkers.MainMenu));
            // A step at a time: a new slot's campaign choice back to the slots, and on to the main menu.
            Click(scene.campaignButton);
            // The slot is the first `CampaignSaveSlot` under the slots screen, inactive ones
            // included, and its button is clicked like any other.
            Click(scene.menuGroups[eCanvasMarkers.CampaignSlots].GetComponentInChildren<CampaignSaveSlot>(true).button);
            Assert.True(Shows(eCanvasMarkers.CampaignSelection));
            Press(KeyCode.Escape);
            Assert.True(Shows(eCanvasMarkers.CampaignSlots));
            Click("BackButtonCampaignSlots");
            Assert.True(Shows(eCanvasMarkers.MainMenu));
            Assert.Equal(0, decisions);
            Assert.Empty(errors);
        }

        /// <summary>
        /// A video and an audio value changed and applied on their tabs and a key rebound on the
        /// controls tab are what the settings screen shows after a relaunch.
        /// </summary>
        [Fact]
        public void AppliedSettingsAndAReboundKeyAreShownAfterARelaunch()
        {
            Launch();
            Click("SettingsButton");
            // The change is applied on its own tab before switching, because switching with
            // unapplied changes opens a confirmation window (see the next test).
            Row<OptionsController>("Shadow quality").GetComponentInChildren<TMP_Dropdown>(true).value = 2;
            Click("ApplyButton");
            OpenTab(1);
            Row<FloatController>("Master volume").GetComponentInChildren<Slider>(true).value = 1.5f;
            Click("ApplyButton");
            OpenTab(2);
            var pause = Row<KeyCodeController>("Pause");
            // Clicking the row's button puts it into listening mode, so the following P press
            // becomes the new binding and the row's text changes to "P".
            pause.GetComponentInChildren<Button>(true).onClick.Invoke();
            Press(KeyCode.P);
            Assert.True(RowShows(pause, "P"));
            Click("ApplyButton");
            // Applying the rebinding is what stores it in the controls settings.
            Assert.Equal(KeyCode.P, SettingsManager.active.controlsSettings.Hotkey_Pause);
            Assert.Empty(errors);

            // The loop is reset and the restart run before the second `Launch`, so every value
            // checked below comes from what was saved rather than from live objects.
            EngineLoop.Reset();
            GameRestart.Run(saveFolder);
            Launch();
            Click("SettingsButton");
            Assert.Equal(2, Row<OptionsController>("Shadow quality").GetComponentInChildren<TMP_Dropdown>(true).value);
            OpenTab(1);
            // The float comparison is exact, so the saved volume must come back as exactly 1.5.
            Assert.Equal(1.5f, Row<FloatController>("Master volume").GetComponentInChildren<Slider>(true).value);
            OpenTab(2);
            Assert.True(RowShows(Row<KeyCodeController>("Pause"), "P"));
            Assert.Equal(KeyCode.P, SettingsManager.active.controlsSettings.Hotkey_Pause);
        }

        /// <summary>The skirmish map picked in the menu (the last of the list) is the one a relaunch picks.</summary>
        [Fact]
        public void ThePickedSkirmishMapIsPickedAfterARelaunch()
        {
            Launch();
            Click("SkirmishButton");
            // Setting the dropdown value raises its change event, which updates the panel's
            // current selection.
            MapSelectionPanel.active.GetComponentInChildren<TMP_Dropdown>(true).value = 1;
            // `Assert.Same` checks reference identity, so the panel must hold the very map object
            // the harness scene exposes.
            Assert.Same(scene.map, MapSelectionPanel.active.currentSelection);

            EngineLoop.Reset();
            GameRestart.Run(saveFolder);
            Launch();
            Assert.Same(scene.map, MapSelectionPanel.active.currentSelection);
            Assert.Empty(errors);
        }

        [Fact]
        public void LeavingATabWithChangesAsksAndResetRestoresTheDefaults()
        {
            Launch();
            Click("SettingsButton");
            var shadows = Row<OptionsController>("Shadow quality").GetComponentInChildren<TMP_Dropdown>(true);
            // The value is changed but not applied, so it stays a pending change.
            shadows.value = 2;
            // Leaving the tab with a pending change shows the yes/no window instead of switching
            // silently.
            OpenTab(1);
            var window = YesNoWindowController.active;
            Assert.False(window.isHidden);
            // Answering no discards the change: the stored shadow quality stays 0, and the tab
            // still switches, as the video dropdown is no longer active in the hierarchy.
            window.noButton.onClick.Invoke();
            EngineLoop.RunFrames(60);
            Assert.True(window.isHidden);
            Assert.Equal(0, SettingsManager.active.videoSettings.ShadowQuality);
            Assert.False(shadows.gameObject.activeInHierarchy);

            var master = Row<FloatController>("Master volume").GetComponentInChildren<Slider>(true);
            master.value = 0.5f;
            Click("ApplyButton");
            Assert.Equal(0.5f, SettingsManager.active.audioSettings.MasterVolume);
            // Reset sets the applied volume of 0.5 back to 1, both in the stored audio settings
            // and on the slider.
            Click("ResetButton");
            Assert.Equal(1f, SettingsManager.active.audioSettings.MasterVolume);
            Assert.Equal(1f, master.value);
            Assert.Empty(errors);
        }

        [Fact]
        public void TheLanguageChosenInTheGameTabChangesTheShownStrings()
        {
            Launch();
            Click("SettingsButton");
            OpenTab(3);
            var language = Row<OptionsController>("Language");

            // The dropdown index is taken from the enum value, which assumes the options are
            // listed in enum order.
            language.GetComponentInChildren<TMP_Dropdown>(true).value = (int)eLanguages.French;
            Click("ApplyButton");

            // After applying, the Language row's own label is shown in French, which shows that
            // the strings are reloaded without a relaunch.
            Assert.True(RowShows(language, "Langue"));
            Assert.Equal((int)eLanguages.French, SettingsManager.active.gameSettings.Language);
            Assert.Empty(errors);
        }

        [Fact]
        public void TheEncyclopediaOpensArticlesAndUnitsFromTheMenuAndTheOperationsButtonAndOrbitsItsShowroom()
        {
            Launch();
            Click("RegipediaButton");
            Assert.True(Shows(eCanvasMarkers.Regipedia));
            // Without the `true` argument only active leaves are searched, so the "Zones" leaf
            // must be visible in the tree.
            Object.FindObjectsOfType<RegipediaTreeLeaf>().Single(l => RowShows(l, "Zones")).GetComponentInChildren<Button>(true).onClick.Invoke();
            EngineLoop.RunFrames(30);
            Assert.True(RowShows(Object.FindObjectsOfType<RegipediaGenericArticle>().Single(), "Holding zones earns victory points."));

            // A unit's article: its name and flavour text, its model on the side's diorama.
            Object.FindObjectsOfType<RegipediaTreeLeaf>().Single(l => RowShows(l, "Tank platoon ")).GetComponentInChildren<Button>(true).onClick.Invoke();
            EngineLoop.RunFrames(30);
            var unit = Object.FindObjectsOfType<RegipediaUnitRecord>().Single();
            Assert.Equal(("Tank platoon ", "'Four tanks that lead the attack.'\n"), (unit.unitName.text, unit.description.text));
            Assert.True(RegipediaShowroom.active.natoDiorama.activeSelf);
            // One child under the NATO unit show means one model was placed for this unit.
            Assert.Equal(1, RegipediaShowroom.active.unitShow_NATO.transform.childCount);

            var camera = RegipediaCameraInput.active.transform;
            var target = RegipediaShowroom.active.transform.position;
            var (start, radius) = (camera.position, Vector3.Distance(camera.position, target));
            // Holding the left button while "Mouse X" reads 1 for five frames drags the orbit
            // camera; both inputs are then cleared.
            Input.SetMouseButton(0, true);
            Input.SetAxis("Mouse X", 1f);
            EngineLoop.RunFrames(5);
            Input.SetMouseButton(0, false);
            Input.SetAxis("Mouse X", 0f);
            EngineLoop.RunFrames(2);
            Assert.NotEqual(start, camera.position);
            // The camera must have moved but kept its distance to the showroom centre, to three
            // decimal places, which is what orbiting rather than panning gives.
            Assert.Equal(radius, Vector3.Distance(camera.position, target), 3);

            Click("BackButtonRegipedia");
            // Once the encyclopedia is closed, the operations button opens it again, directly on
            // the Operations article.
            Click("RegOpsButton");
            Assert.True(Shows(eCanvasMarkers.Regipedia));
            Assert.True(RowShows(Object.FindObjectsOfType<RegipediaGenericArticle>().Single(), "Operations"));
            Assert.Empty(errors);
        }

        [Fact]
        public void TheScreenshotKeyWritesAnImageFile()
        {
            Launch();
            // Any leftover file is deleted first so that only a screenshot taken now can pass, and
            // it is deleted again afterwards.
            File.Delete("SS_0.png");
            Press(KeyCode.P);
            Assert.True(File.Exists("SS_0.png"));
            File.Delete("SS_0.png");
            Assert.Empty(errors);
        }

        [Fact]
        public void InBattleSpacePausesAndTheSpeedPanelSetsTheTimeScale()
        {
            StartBattle();
            // After the first Space the game runs at a time scale of 1, the second press pauses it
            // with a time scale of 0, and the third toggles the pause again before the speed panel
            // is used.
            Press(KeyCode.Space);
            Assert.False(PauseManager.active.isPaused);
            Assert.Equal(1f, Time.timeScale);
            Press(KeyCode.Space);
            Assert.True(PauseManager.active.isPaused);
            Assert.Equal(0f, Time.timeScale);
            Press(KeyCode.Space);

            var speed = Object.FindObjectOfType<TimeScalePanel>();
            speed.more.onClick.Invoke();
            EngineLoop.RunFrames(2);
            // One step up gives 1.5; two steps down from there give 0.75, which the panel also
            // shows as "x0.75".
            Assert.Equal(1.5f, Time.timeScale);
            speed.less.onClick.Invoke();
            speed.less.onClick.Invoke();
            EngineLoop.RunFrames(2);
            Assert.Equal(0.75f, Time.timeScale);
            Assert.Equal("x0.75", speed.value.text);
            Assert.Empty(errors);
        }

        [Fact]
        public void InBattleF1ShiftF1AndF3SwitchTheCameraModeOAndICycleTheCursorAndGUILevels()
        {
            StartBattle();
            Press(KeyCode.F1);
            // F1 switches between the free and standard camera modes, and only the controller of
            // the current mode is enabled.
            Assert.Equal(eCamControlMode.Free, CameraControlManager.active.currentMode);
            Assert.True(FreeCameraController.active.enabled);
            Assert.False(RegimentsCameraController.active.enabled);
            Press(KeyCode.F1);
            Assert.Equal(eCamControlMode.Standard, CameraControlManager.active.currentMode);
            Assert.True(RegimentsCameraController.active.enabled);

            // Shift+F1's static camera, once debug is unlocked: no camera moves until it is pressed again.
            UnlockDebug();
            // Shift stays held across both F1 presses and is released only after the second one,
            // so both presses count as Shift+F1.
            Input.SetKey(KeyCode.LeftShift, true);
            Press(KeyCode.F1);
            // The static camera keeps the mode at Standard but disables both camera controllers.
            Assert.Equal(eCamControlMode.Standard, CameraControlManager.active.currentMode);
            Assert.False(RegimentsCameraController.active.enabled || FreeCameraController.active.enabled);
            Press(KeyCode.F1);
            Input.SetKey(KeyCode.LeftShift, false);
            Assert.True(RegimentsCameraController.active.enabled);

            Press(KeyCode.O);
            Assert.False(CursorController.active.isVisible);
            Press(KeyCode.O);
            Assert.True(CursorController.active.isVisible);

            var gui = ToggleGUIUserAction.active;
            Press(KeyCode.I);
            Assert.Equal(ToggleGUIUserAction.eGUIToggleModes.None, gui.currentMode);
            Assert.False(HudShows(eCanvasMarkers.PlayerHUD));
            Press(KeyCode.I);
            Assert.Equal(ToggleGUIUserAction.eGUIToggleModes.OnlyWorldGUI, gui.currentMode);
            Press(KeyCode.I);
            Assert.Equal(ToggleGUIUserAction.eGUIToggleModes.All, gui.currentMode);
            Assert.True(HudShows(eCanvasMarkers.PlayerHUD));

            // F3's cine camera looks on from where it looked: with the mouse still, it keeps its rotation.
            var cine = CineCameraController.active.camTr;
            var rotation = cine.rotation;
            Press(KeyCode.F3);
            Assert.Equal(eCamControlMode.Cine, CameraControlManager.active.currentMode);
            EngineLoop.RunFrames(100);
            // With no mouse input for 100 frames after switching to the cine camera, its rotation
            // may drift by at most one degree.
            Assert.InRange(Quaternion.Angle(rotation, cine.rotation), 0f, 1f);
            Assert.Empty(errors);
        }

        /// <summary>
        /// Escape opens the session menu: its encyclopedia and back, continue, restart (the map
        /// loads again) and quit, which asks and returns to the main menu.
        /// </summary>
        [Fact]
        public void EscapeOpensTheSessionMenuWhoseButtonsLeadOn()
        {
            StartBattle();
            Press(KeyCode.Escape);
            Assert.True(HudShows(eCanvasMarkers.SessionMenu));
            SessionMenu.active.regipediaButton.onClick.Invoke();
            EngineLoop.RunFrames(60);
            Assert.True(Shows(eCanvasMarkers.Regipedia));
            Click("BackButtonRegipedia");
            Assert.True(HudShows(eCanvasMarkers.SessionMenu));
            SessionMenu.active.continueButton.onClick.Invoke();
            EngineLoop.RunFrames(60);
            Assert.True(HudShows(eCanvasMarkers.PlayerHUD));

            Press(KeyCode.Escape);
            // The old controller is kept so that the restart can be detected: Unity's overloaded
            // `==` reports a destroyed object as null.
            var first = GameController.active;
            SessionMenu.active.restartButton.onClick.Invoke();
            Assert.True(EngineLoop.RunUntil(() => errors.Count > 0 || first == null, 2000));
            ReachBattle();
            // The restarted battle loads the same map object that was loaded before.
            Assert.Same(scene.map, MapLoadingController.active.activeScene);

            Press(KeyCode.Escape);
            SessionMenu.active.quitButton.onClick.Invoke();
            // Quit asks first, and yes is needed before unloading begins; the wait then stops at
            // the end of unloading or at the first error.
            YesNoWindowController.active.yesButton.onClick.Invoke();
            Assert.True(EngineLoop.RunUntil(() => errors.Count > 0 || MapLoadingController.active.isUnloadingComplete, 2000));
            EngineLoop.RunFrames(60);
            Assert.True(Shows(eCanvasMarkers.MainMenu));
            Assert.Empty(errors);
        }

        [Fact]
        public void SurrenderFromTheSessionMenuEndsTheBattleWithTheOtherSideWinningAndThePostBattleScreenShowsItsPoints()
        {
            StartBattle();
            Press(KeyCode.Escape);
            FadeGroupMarkerManager.GetFadeGroup(eCanvasMarkers.SessionMenu).GetComponentInChildren<SurrenderUserAction>().GetComponent<Button>().onClick.Invoke();
            YesNoWindowController.active.yesButton.onClick.Invoke();
            // The session ends as soon as the surrender is confirmed, before any frame runs.
            Assert.True(GameController.active.isEndOfSession);
            Assert.Equal(GameQueries.activePlayer.side.GetOppositeSide(), GameController.active.winningSide);
            // The post-battle screen is given up to 200 frames to become fully visible.
            Assert.True(EngineLoop.RunUntil(() => Shows(eCanvasMarkers.PostBattleStats), 200));
            var info = Object.FindObjectOfType<PostBattleInfo_Atk>();
            // The blue victory-point text must equal the bank's count, formatted with the default
            // `ToString`.
            Assert.Equal(VPBank.active.BlueVPs.ToString(), info.blueVPText.text);
            Assert.NotEqual("", info.timeText.text);
            var screen = scene.menuGroups[eCanvasMarkers.PostBattleStats];
            var player = screen.GetComponentInChildren<CommanderReportList>().GetComponentsInChildren<CommanderReportItem>()
                .Single(c => RowShows(c, GameQueries.activePlayer.displayName + "\n" + GameQueries.activePlayer.taskForces[0].parameters.displayName));
            // The row's three localized values read 0, 0 and "1.00" in this fresh battle, and
            // total losses read 0.
            Assert.Equal(new[] { "0", "0", "1.00" }, player.GetComponentsInChildren<L10NTextReplacer>().Select(t => t.text.text));
            Assert.Equal("0", screen.GetComponentInChildren<LossesReportList>().playerTotal.text);
            Assert.Empty(errors);
        }

        [Fact]
        public void ExitAsksAndQuitsOnlyOnYes()
        {
            Launch();
            Click("ExitButton");
            var window = YesNoWindowController.active;
            Assert.False(window.isHidden);
            Assert.Equal("Quit?", window.messageLabel.text.text);

            // No hides the window and leaves no quit request behind.
            window.noButton.onClick.Invoke();
            EngineLoop.RunFrames(60);
            Assert.True(window.isHidden);
            Assert.False(EngineLoop.QuitRequested);

            Click("ExitButton");
            window.yesButton.onClick.Invoke();
            // Yes requests the quit at once, with no frames run after the click.
            Assert.True(EngineLoop.QuitRequested);
            Assert.Empty(errors);
        }
    }
}
