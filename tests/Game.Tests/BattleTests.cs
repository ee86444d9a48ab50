using System;
using System.Collections.Generic;
using System.Linq;
using meldefen.Player;
using meldefen.Regiments;
using meldefen.Regiments.AI;
using meldefen.Regiments.AI.Skitter;
using meldefen.Regiments.GUI.PlayerGUI.Regiment;
using meldefen.Regiments.Platoons.Damage;
using meldefen.Regiments.Projectiles;
using meldefen.Regiments.TacAids;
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
        /// rise with the zone held, the game log tells of it, and the player's income adds
        /// deployment points over time.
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
            Assert.Contains(GameLogPanel.active.contentTransform.GetComponentsInChildren<TMPro.TextMeshProUGUI>(),
                t => t.text.Contains(zone.core.displayName) && t.text.EndsWith(" captured"));
            var vps = VPBank.active.BlueVPs;
            EngineLoop.RunFrames(300);
            Assert.True(VPBank.active.BlueVPs > vps);
            Assert.True(player.deploymentPoints.currentPoints > points);
            NoErrors();
        }

        /// <summary>
        /// An Attack battle with the second attacker's slot set to a medium AI in the mode's
        /// setup: the AI commander buys and spawns its platoons, forms a swarm and sends the
        /// swarm to take one of the defender's objectives; the swarm moves into the zone and the
        /// zone passes to the AI's side.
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
            // The swarm moves into the zone, and the zone passes to the AI's side: the defender's
            // hold runs down over the zone's capture time, then the attackers' side captures it
            // with the AI's platoons inside, and the mission is complete.
            var plts = swarms.Single().roachLister.roaches.Select(r => r.platoon).ToList();
            Assert.True(EngineLoop.RunUntil(() => errors.Count > 0 || plts.Any(p => mission.objZone.core.queries.IsInside(p.position)), 3000));
            NoErrors();
            Assert.True(EngineLoop.RunUntil(() => errors.Count > 0 || mission.objZone.core.allegiance.BelongsTo(ai), 6000));
            NoErrors();
            Assert.Contains(mission.objZone.core.pltLister.platoons, ai.subordinatePlatoons.Contains);
            Assert.True(mission.isCompleted);
        }

        /// <summary>
        /// In an Attack battle the player buys each of the force's tac aids (an artillery strike,
        /// an air strike) through the tac aid panel and a click on the ground: the strike costs its
        /// tac aid points, is called where the click was, and its rounds (the shells, the
        /// aircraft's bombs) land around that target, until the strike ends.
        /// </summary>
        [Fact]
        public void AnArtilleryAndAnAirStrikeHitTheTargetArea()
        {
            StartBattle(0);
            Resume();
            Input.SetMousePosition(new Vector3(Screen.width / 2f, Screen.height / 2f)); // no edge scroll
            EngineLoop.RunFrames(100); // the camera settles at its start height
            var player = GameQueries.activePlayer;
            var impacts = new List<Vector3>();
            Action<ProjectileAssignment, DamageData> impact = (a, d) => { if (a.tacAid) impacts.Add(a.projectile.position._XZ()); };
            ProjectileAssignment.OnDamageDataReady += impact;
            try
            {
                var items = UnityEngine.Object.FindObjectsOfType<TacAidItem>().Where(i => i.hasTAI
                    && (i.taAI.tacAidParameters is ArtyTacAidParameters || i.taAI.tacAidParameters is AirStrikeTacAidParameters)).ToList();
                Assert.Equal(2, items.Count);
                var target = player.subordinatePlatoons[0].position._XZ() + new Vector3(150, 0, 150);
                foreach (var item in items)
                {
                    var points = player.TAPoints.currentTPs;
                    Assert.True(EngineLoop.RunUntil(() => item.button.interactable, 1000));
                    item.button.onClick.Invoke();
                    Click(0, target);
                    var strike = UnityEngine.Object.FindObjectsOfType<AbstractTacAidController>().Single();
                    Assert.InRange(Vector3.Distance(strike.transform.position._XZ(), target), 0, 1);
                    Assert.Equal(points - item.taAI.price, player.TAPoints.currentTPs);
                    Assert.True(EngineLoop.RunUntil(() => errors.Count > 0 || !strike, 5000));
                    NoErrors();
                    // The rounds scatter about the target (wider without line of sight), centred on it.
                    var area = item.taAI.tacAidParameters.affectedArea;
                    Assert.NotEmpty(impacts);
                    Assert.Contains(impacts, i => Vector3.Distance(i, target) <= area);
                    Assert.InRange(Vector3.Distance(impacts.Aggregate((x, y) => x + y) / impacts.Count, target), 0, area * 2);
                    impacts.Clear();
                }
            }
            finally { ProjectileAssignment.OnDamageDataReady -= impact; }
        }
    }
}
