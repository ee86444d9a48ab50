using System;
using System.Collections.Generic;
using System.Linq;
using meldefen.Mapping;
using meldefen.Player;
using meldefen.Regiments;
using meldefen.Regiments.GameModes;
using meldefen.Regiments.GUI.PlayerGUI;
using meldefen.Regiments.GUI.PlayerGUI.PostBattleStats;
using meldefen.Regiments.PostBattleReports;
using meldefen.Regiments.Menu.GUI;
using meldefen.Regiments.SceneManagement;
using meldefen.Regiments.Settings;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace meldefen.Tests
{
    public class SkirmishTests : LaunchHarness
    {
        /// <summary>
        /// One battle of each skirmish mode (Attack, MeetingEngagement, MobileDefense,
        /// StaticDefense), chosen as the saved last mode, from the start button to its end: the
        /// placeholder map loads (a ground cast finds height 0), the platoons that the mode's
        /// spawners and AI commanders bring stand on the map, the deployment (where the mode has
        /// one) is confirmed through the label's own button, frames run until the mode's time
        /// limit (set short, as the menu's rules would; Static Defense's past its first wave, whose
        /// attackers stand on the map) ends the session with the outcome of the mode's rule, the
        /// post-battle screen shows the mode's info (time, result, the victory points the VP
        /// reporter recorded at the end), its to-menu button unloads the session, and a second
        /// battle loads again.
        /// </summary>
        [Theory]
        [InlineData(0, eSides.Red, eGameResult.Decisive)]
        [InlineData(1, eSides.White, eGameResult.Draw)]
        [InlineData(2, eSides.Red, eGameResult.Decisive)]
        [InlineData(3, eSides.Blue, eGameResult.Total)]
        public void ABattleRunsToItsEndAndUnloads(int mode, eSides winner, eGameResult result)
        {
            PlayerPrefs.SetInt(SettingsPrefKeys.Skirmish_LastGameMode, mode);
            var scene = ToMainMenu();
            NoErrors();
            Assert.True(scene.startButton.interactable);

            scene.startButton.onClick.Invoke();
            ((SkirmishGameModeSetup)MapLoadingController.active.activeGMSetup).timeLimitInMinutes = mode == 3 ? 2 : 1;
            AwaitPostSetup();
            NoErrors();
            Assert.Same(scene.map, MapLoadingController.active.activeScene);
            Assert.Same(scene.modes[mode], GameController.active.gmParams);
            MapHeightQueries.GetAlignedPosition(new Vector3(100, 50, -200), out var hit);
            Assert.Equal(new Vector3(100, 0, -200), hit.point);
            Assert.NotEmpty(GameQueries.allPlatoons);
            Assert.All(GameQueries.allPlatoons, p => Assert.True(MapInfo.IsPointOnMap(p.position)));

            if (InputStateController.active.isInDeployment)
            {
                DeploymentModeLabel.active.GetComponentInChildren<Button>().onClick.Invoke();
                YesNoWindowController.active.yesButton.onClick.Invoke();
                Assert.False(InputStateController.active.isInDeployment);
            }
            // The battle starts paused: the pause key resumes it.
            Assert.True(PauseManager.active.isPaused);
            var pauseKey = SettingsManager.active.controlsSettings.Hotkey_Pause;
            Input.SetKey(pauseKey, true);
            EngineLoop.RunFrame();
            Input.SetKey(pauseKey, false);
            EngineLoop.RunFrame();
            Assert.False(PauseManager.active.isPaused);
            Assert.True(EngineLoop.RunUntil(() => errors.Count > 0 || GameController.active.isEndOfSession, 7000));
            NoErrors();
            // More attackers than the opening probe's 200 buys (two recons): the wave's came.
            if (mode == 3) Assert.True(GameQueries.redPlatoons.Count > 2);
            // Mobile Defense's monitor has enabled an evac zone.
            if (mode == 2) Assert.True(MobDefZoneMonitor.active.zonesUsed > 0);
            GameController.active.gameMode.GetOutcome(out var side, out var outcome);
            Assert.Equal((winner, result), (side, outcome));
            Assert.Equal((side, outcome), (GameController.active.winningSide, GameController.active.gameResult));

            var postBattle = scene.menuGroups[eCanvasMarkers.PostBattleStats];
            Assert.True(EngineLoop.RunUntil(() => postBattle.isVisible, 200));
            var info = postBattle.GetComponentInChildren<SkirmishPostBattleInfoBase>();
            Assert.Equal(GameTime.ToPrintableTime(GameController.active.endOfSessionTime.gameSpan), info.timeText.text);
            Assert.EndsWith(winner == eSides.White ? "Draw" : $" - {result} victory", info.resultText.text);
            var vps = VPReporter.active.reports.Last();
            Assert.Equal((GameController.active.endOfSessionTime.gameSpan, VPBank.active.BlueVPs), (vps.time.gameSpan, vps.blueVPs));
            Assert.Contains(info.GetComponentsInChildren<TMPro.TextMeshProUGUI>(), t => t.text == vps.blueVPs.ToString());
            postBattle.GetComponentInChildren<PostBattleToMenuButton>().GetComponentInChildren<Button>().onClick.Invoke();
            Assert.True(EngineLoop.RunUntil(() => errors.Count > 0 || MapLoadingController.active.isUnloadingComplete, 1000));
            NoErrors();
            Assert.Equal(MainMenuScene.SceneName, SceneManager.GetActiveScene().name);

            scene.startButton.onClick.Invoke();
            AwaitPostSetup();
            NoErrors();
            SessionMenu.active.restartButton.onClick.Invoke();
            Assert.True(EngineLoop.RunUntil(() => errors.Count > 0 || MapLoadingController.active.isUnloading, 100));
            AwaitPostSetup();
            NoErrors();
            Assert.Same(scene.modes[mode], GameController.active.gmParams);
        }
    }
}
