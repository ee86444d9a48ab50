using System;
using System.Collections.Generic;
using System.Linq;
using meldefen.Player;
using meldefen.Regiments;
using meldefen.Regiments.GUI.PlayerGUI;
using meldefen.Regiments.GUI.PlayerGUI.Command;
using meldefen.Regiments.GUI.PlayerGUI.Regiment;
using meldefen.Regiments.Menu.GUI;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.SceneManagement;
using meldefen.Regiments.Settings;
using meldefen.Regiments.UserActions;
using meldefen.Regiments.Zones;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;

namespace meldefen.Tests
{
    /// <summary>
    /// Commanding units through the player's controls and HUD in a skirmish battle: the test
    /// drives the stand-in's Input (a click on the ground is a ray from the main camera) and the
    /// UI's own events.
    /// </summary>
    public class CommandTests : LaunchHarness
    {
        static List<string> Commands(PlatoonCore plt) => plt.ai.GetCommandDebugInfo().ToList();

        /// <summary>
        /// In an Attack battle, the player's platoon is commanded through the controls: a click
        /// selects it, a right click on the ground orders it there, Ctrl+1 forms a group
        /// that 1 selects again, the stop button and a stop key rebound in ControlsSettings cancel
        /// its order, and the retreat button sends it back at once. The placeholder camera looks
        /// past the spawn zone, so the clicks fall where the main camera projects the points.
        /// </summary>
        [Fact]
        public void ThePlayersPlatoonIsSelectedMovedGroupedStoppedAndRetreated()
        {
            StartBattle(0, errors);
            NoErrors();
            // The orders are given under the battle's opening pause: a defender's guns reach the
            // spawn zone once the battle runs.
            Assert.True(PauseManager.active.isPaused);
            EngineLoop.RunFrames(100); // the camera settles at its start height
            var player = GameQueries.activePlayer;
            var plt = player.subordinatePlatoons[0];
            var panel = CommandPanel.active;

            Click(0, plt.position);
            Assert.Equal(new[] { plt }, player.selection.list);

            // An empty spot in the play field away from the enemy: no enemy label under the cursor.
            var enemies = GameQueries.allPlatoons.Where(p => p.side != plt.side).ToList();
            var away = Enumerable.Range(0, 8).Select(i => Quaternion.Euler(0f, 45f * i, 0f) * Vector3.forward)
                .OrderByDescending(d => enemies.Min(e => Vector3.Distance(e.position, plt.position + d * 80f)))
                .First(d => { PointAt(plt.position + d * 40f); return CursorData.active.isInPlayField && !CursorData.active.isOverEnemyPlt; });
            var target = plt.position + away * 40f;
            Click(1, target);
            Assert.True(plt.ai.HasCommand<MoveCommand>());
            // The order goes where the cursor meets the ground: seen from the camera's distance,
            // that point can lie a metre from the aimed one.
            Assert.Contains(plt.ai.GetTargetedCommandsDestinations(), d => Vector3.Distance(d, CursorData.active.terrainPosition) < 1f);

            Press(KeyCode.LeftControl, KeyCode.Alpha1);
            Click(0, plt.position + away * 150f);
            Assert.Empty(player.selection.list);
            Press(KeyCode.Alpha1);
            Assert.Equal(new[] { plt }, player.selection.list);

            Click(1, plt.position + away * 60f);
            Assert.NotEmpty(Commands(plt));
            panel.stopCmdButton.button.onClick.Invoke();
            EngineLoop.RunFrames(2);
            Assert.Empty(Commands(plt));

            var settings = SettingsManager.active.controlsSettings;
            settings.bindDict[ControlsSettings.eHotkeyFunction.Hotkey_Stop] = KeyCode.K;
            SettingsManager.active.ApplyControlsSettings(settings);
            Click(1, plt.position + away * 80f);
            Assert.NotEmpty(Commands(plt));
            Press(KeyCode.K);
            Assert.Empty(Commands(plt));

            // A platoon retreats once it has been two seconds in the battle: the battle runs, and
            // the group is picked again (the command buttons take the selection's state as it changes).
            Press(settings.Hotkey_Pause);
            Assert.True(EngineLoop.RunUntil(() => plt.timeAlive >= 2f, 200));
            Click(0, plt.position + away * 150f);
            Press(KeyCode.Alpha1);
            Assert.True(panel.retreatModCmdButton.button.interactable);
            panel.retreatModCmdButton.button.onClick.Invoke();
            EngineLoop.RunFrames(2);
            Assert.True(plt.isRetreating);
            NoErrors();
        }

        /// <summary>
        /// Mobile Defense has a deployment phase: the battle waits paused, the platoon list offers
        /// the force's platoons, a click on one and a click in a deployment zone buy it into the
        /// spawn zone and deploy it at the click, the points shown fall by its price, and
        /// confirming the deployment through the label's button opens the battle's input.
        /// </summary>
        [Fact]
        public void APlatoonIsBoughtAndDeployedBeforeTheBattleStarts()
        {
            StartBattle(2, errors);
            EngineLoop.RunFrames(200); // the camera settles at its start height
            Assert.True(InputStateController.active.isInDeployment);
            Assert.True(PauseManager.active.isPaused);
            var player = GameQueries.activePlayer;
            var shown = UnityEngine.Object.FindObjectOfType<DeploymentPointsPanel>().deploymentPointsCount;
            var items = PlatoonListPanel.active.GetComponentsInChildren<PlatoonItem>().Where(i => i.hasPAI).ToList();
            Assert.Equal(player.forceSetup.mainBody.pltArticles.Select(a => a.platoonParameters).OrderBy(p => p.name),
                items.Select(i => i.pai.pltParameters).OrderBy(p => p.name));

            var before = int.Parse(shown.text);
            var price = items[0].pai.price;
            items[0].button.onClick.Invoke();
            EngineLoop.RunFrame();
            Assert.Equal(before - price, int.Parse(shown.text));
            var target = ZoneManager.active.deploymentZones.First().core.position;
            Click(0, target);
            NoErrors();
            var plt = player.subordinatePlatoons.Single(p => p.parameters == items[0].pai.pltParameters);
            // The far placeholder camera projects the click to within some metres of the point.
            Assert.True(Vector3.Distance(plt.position, target) < 25f);
            Assert.Equal(before - price, int.Parse(shown.text));

            DeploymentModeLabel.active.GetComponentInChildren<Button>().onClick.Invoke();
            YesNoWindowController.active.yesButton.onClick.Invoke();
            Assert.True(InputStateController.active.isNormal);
        }

        /// <summary>
        /// In an Attack battle the player buys two platoons through the platoon list (the points
        /// shown fall by their prices) and sends them with a click; a box dragged around them
        /// selects both; the fire-mode button holds their fire; a right click on a spotted enemy
        /// orders them to attack it (the order sets their fire free again); and the mode key,
        /// rebound in ControlsSettings, presses the mode button for the supply platoon, which
        /// switches to its special mode. Shift with that key queues no mode change for a selected
        /// platoon that has no special mode.
        /// </summary>
        [Fact]
        public void BoughtPlatoonsAreBoxSelectedAndOrderedToAttackAndSwitchModes()
        {
            StartBattle(0, errors);
            // The defenders' placement can put one beside the supply platoon: once debug is
            // unlocked, its invulnerability override keeps the platoons alive for the orders.
            UnlockDebug();
            GLOBALOVERRIDES.active.UnitInvulnerability = true;
            Press(SettingsManager.active.controlsSettings.Hotkey_Pause);
            EngineLoop.RunFrames(100);
            var player = GameQueries.activePlayer;
            var panel = CommandPanel.active;
            var supply = player.subordinatePlatoons.Single();
            var shown = UnityEngine.Object.FindObjectOfType<DeploymentPointsPanel>().deploymentPointsCount;
            var items = PlatoonListPanel.active.GetComponentsInChildren<PlatoonItem>().Where(i => i.hasPAI).ToList();
            Assert.Equal(player.forceSetup.mainBody.pltArticles.Select(a => a.platoonParameters).OrderBy(p => p.name),
                items.Select(i => i.pai.pltParameters).OrderBy(p => p.name));

            var before = int.Parse(shown.text);
            var price = items[0].pai.price + items[1].pai.price;
            items[0].button.onClick.Invoke();
            items[1].button.onClick.Invoke();
            EngineLoop.RunFrame();
            Assert.Equal(before - price, int.Parse(shown.text));
            Click(0, supply.position + new Vector3(0f, 0f, 40f));
            Assert.True(EngineLoop.RunUntil(() => player.subordinatePlatoons.Count == 3, 200));
            Assert.InRange(player.deploymentPoints.currentPoints, before - price, before - price + 5);

            var bought = player.subordinatePlatoons.Where(p => p != supply).ToList();
            var corners = bought.Select(p => MainCam.WorldToScreenPoint(p.position)).ToList();
            var margin = new Vector3(20f, 20f, 0f);
            Input.SetMousePosition(Vector3.Min(corners[0], corners[1]) - margin);
            EngineLoop.RunFrames(2);
            Input.SetMouseButton(0, true);
            EngineLoop.RunFrame();
            Input.SetMousePosition(Vector3.Max(corners[0], corners[1]) + margin);
            EngineLoop.RunFrames(2);
            Input.SetMouseButton(0, false);
            EngineLoop.RunFrames(2);
            Assert.Equal(bought.OrderBy(p => p.name), player.selection.list.OrderBy(p => p.name));

            panel.fireModCmdButton.button.onClick.Invoke();
            EngineLoop.RunFrames(2);
            Assert.All(bought, p => Assert.Equal(eFireMode.HoldFire, p.fireMode.currentMode));

            var enemy = GameQueries.allPlatoons.Where(p => p.side != player.side).OrderBy(p => Vector3.Distance(p.position, bought[0].position)).First();
            PointAt(enemy.position);
            Assert.Same(enemy, CursorData.active.enemyPlatoon);
            Assert.True(enemy.IsSpotted());
            Input.SetMouseButton(1, true);
            EngineLoop.RunFrame();
            Input.SetMouseButton(1, false);
            Assert.All(bought, p => Assert.Same(enemy, (p.ai.commandStream.activeCommand as AttackCommand)?.target));
            Assert.All(bought, p => Assert.Equal(eFireMode.FireAtWill, p.fireMode.currentMode));

            var settings = SettingsManager.active.controlsSettings;
            settings.bindDict[ControlsSettings.eHotkeyFunction.Hotkey_SwitchMode] = KeyCode.J;
            SettingsManager.active.ApplyControlsSettings(settings);
            Click(0, supply.position);
            Assert.Equal(new[] { supply }, player.selection.list);
            Press(KeyCode.J);
            Assert.True(EngineLoop.RunUntil(() => supply.mode.currentMode == ePltMode.Special, 500));

            var plain = bought.First(p => !p.parameters.isMechanized && !p.parameters.isSupply);
            Click(0, plain.position);
            Input.SetKey(KeyCode.LeftShift, true);
            Click(0, supply.position);
            Input.SetKey(KeyCode.LeftShift, false);
            Assert.Equal(2, player.selection.list.Count);
            Press(KeyCode.LeftShift, KeyCode.J);
            Assert.DoesNotContain(Commands(plain), c => c.StartsWith("Change Mode"));
            NoErrors();
        }
    }
}
