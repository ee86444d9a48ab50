using System;
using System.Collections.Generic;
using System.Linq;
using meldefen.Player;
using meldefen.Regiments;
using meldefen.Regiments.AI;
using meldefen.Regiments.AI.Skitter;
using meldefen.Regiments.GameModes;
using meldefen.Regiments.GUI.PlayerGUI;
using meldefen.Regiments.Menu.GUI;
using meldefen.Regiments.Menu.GUI.SkirmishMenu;
using meldefen.Regiments.SceneManagement;
using meldefen.Regiments.Settings;
using UnityEngine;
using Xunit;

namespace meldefen.Tests
{
    /// <summary>
    /// The battle's own rules in skirmish battles started from the start button: the player's
    /// orders go through the stand-in's Input (a click on the ground is a ray from the main camera).
    /// </summary>
    public partial class BattleTests : LaunchHarness
    {
        static void Resume()
        {
            var pauseKey = SettingsManager.active.controlsSettings.Hotkey_Pause;
            Input.SetKey(pauseKey, true);
            EngineLoop.RunFrame();
            Input.SetKey(pauseKey, false);
            EngineLoop.RunFrame();
            Assert.False(PauseManager.active.isPaused);
        }

        /// <summary>
        /// In an Attack battle the player's platoon, ordered by a right click into the defender's
        /// objective, takes it: the zone turns to the player's side, the attacker's victory points
        /// rise with the zone held, and the player's income adds deployment points over time.
        /// </summary>
        [Fact]
        public void APlatoonTakesAZoneAndItsSideEarnsPoints()
        {
            StartBattle(0);
            Resume();
            var player = GameQueries.activePlayer;
            var plt = player.subordinatePlatoons[0];
            var zone = ZoneManager.active.objZones.OrderBy(z => Vector3.Distance(z.core.position, plt.position)).First();
            Assert.False(zone.core.allegiance.BelongsTo(player));
            var points = player.deploymentPoints.currentPoints;

            Click(0, plt.position);
            Click(1, zone.core.position);
            Assert.True(EngineLoop.RunUntil(() => errors.Count > 0 || zone.core.allegiance.BelongsTo(player), 10000));
            NoErrors();
            var vps = VPBank.active.BlueVPs;
            EngineLoop.RunFrames(300);
            Assert.True(VPBank.active.BlueVPs > vps);
            Assert.True(player.deploymentPoints.currentPoints > points);
            NoErrors();
        }

        /// <summary>
        /// An Attack battle with the second attacker's slot set to a medium AI in the mode's
        /// setup: the AI commander buys and spawns a platoon, forms a swarm of it and sends the
        /// swarm to take one of the defender's objectives.
        /// </summary>
        [Fact]
        public void AnAICommanderSpawnsFormsASwarmAndSendsItToTakeAZone()
        {
            StartBattle(0, () => UnityEngine.Object.FindObjectOfType<AtkGameModeSetupPanel>().allSlots[1]
                .GetComponentInChildren<SlotType>(true).slotDropdown.value = 3);
            Resume();
            var ai = GameQueries.commanders.Single(c => c.side == eSides.Blue && c.GetComponent<SkitterAI>());
            var swarms = ai.GetComponent<SkitterSwarmLister>().swarms;
            Assert.True(EngineLoop.RunUntil(() => errors.Count > 0 || swarms.Any(s => s.hasMission), 3000));
            NoErrors();
            Assert.NotEmpty(ai.subordinatePlatoons);
            var mission = Assert.IsType<TakeObjectiveMission>(swarms.Single().mission);
            Assert.Contains(mission.objZone, ZoneManager.active.objZones);
            Assert.False(mission.objZone.core.allegiance.BelongsTo(ai));
        }
    }
}
