using System;
using System.Collections.Generic;
using System.Linq;
using meldefen.Fadeables;
using meldefen.Player;
using meldefen.Regiments;
using meldefen.Regiments.AI;
using meldefen.Regiments.AI.Skitter;
using meldefen.Regiments.GUI.PlayerGUI.Regiment;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Platoons.Damage;
using meldefen.Regiments.Projectiles;
using meldefen.Regiments.TacAids;
using meldefen.Regiments.GameModes;
using meldefen.Regiments.GUI.PlayerGUI;
using meldefen.Regiments.GUI.PlayerGUI.PostBattleStats;
using meldefen.Regiments.PostBattleReports;
using meldefen.Regiments.UserActions;
using UnityEngine.UI;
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
        /// In an Attack battle the player buys two combat platoons through the platoon list and
        /// orders them by a right click into the defender's nearest objective (a defender's guns
        /// cover the spawn zone and the way there, so the unarmed supply platoon is not sent);
        /// they take it: the zone turns to the player's side, the attacker's victory points rise
        /// with the zone held, the game log tells of it, and the player's income adds deployment
        /// points over time.
        /// </summary>
        [Fact]
        public void APlatoonTakesAZoneAndItsSideEarnsPoints()
        {
            StartBattle(0);
            // A defender stands by the objective: once debug is unlocked, its invulnerability
            // override keeps the platoons alive there, where they outnumber the defender.
            UnlockDebug();
            GLOBALOVERRIDES.active.UnitInvulnerability = true;
            Resume();
            EngineLoop.RunFrames(100); // the camera settles at its start height
            var player = GameQueries.activePlayer;
            var supply = player.subordinatePlatoons[0];
            var spawn = supply.position;
            var zone = ZoneManager.active.objZones.OrderBy(z => Vector3.Distance(z.core.position, spawn)).First();
            Assert.False(zone.core.allegiance.BelongsTo(player));

            foreach (var item in PlatoonListPanel.active.GetComponentsInChildren<PlatoonItem>().Where(i => i.hasPAI).Take(2))
                item.button.onClick.Invoke();
            EngineLoop.RunFrame();
            Click(0, spawn + new Vector3(0f, 0f, 40f));
            Assert.True(EngineLoop.RunUntil(() => player.subordinatePlatoons.Count(p => p != supply) == 2, 200));
            var points = player.deploymentPoints.currentPoints;
            foreach (var plt in player.subordinatePlatoons.Where(p => p != supply).ToList())
            {
                Click(0, plt.position);
                Click(1, zone.core.position);
            }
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
                    // The rounds scatter about the target, centred on it, each within its round's
                    // scatter (whether any lands inside the affected area is the dice's): a shell's
                    // arty offset, rolled once (half again without line of sight), an aimed
                    // round's miss of up to its offset radius across and two radii over.
                    var area = item.taAI.tacAidParameters.affectedArea;
                    var scatter = item.taAI.tacAidParameters is ArtyTacAidParameters arty
                        ? ArtyTarget.NoLOSDispersionMod * arty.projectileRecords[0].projectileToSpawn.GetComponent<ProjectileValues>().accuracyToArtyOffset
                        : (Mathf.Sqrt(2) + 2) * ((AirStrikeTacAidParameters)item.taAI.tacAidParameters).airPackage.weapons[0].projectilePrefab.GetComponent<ProjectileMover_Aimed>().maxOffsetRadius;
                    Assert.NotEmpty(impacts);
                    Assert.All(impacts, i => Assert.InRange(Vector3.Distance(i, target), 0, scatter));
                    Assert.InRange(Vector3.Distance(impacts.Aggregate((x, y) => x + y) / impacts.Count, target), 0, area * 2);
                    impacts.Clear();
                }
            }
            finally { ProjectileAssignment.OnDamageDataReady -= impact; }
        }

        /// <summary>
        /// In an Attack battle the player buys a tank platoon through the platoon list and sends
        /// it by a right click towards the nearest enemy: within sight and range both are
        /// spotted, one is damaged and then destroyed, and the kill reporter reports its loss
        /// with the losing and the killing commanders. The player then surrenders through the
        /// session menu, and the post-battle screen lists the loss, the vehicles killed with their
        /// killer, and a killer of three or more vehicles among the kill high scores (with none, the
        /// high scores are hidden).
        /// </summary>
        [Fact]
        public void TwoOpposingPlatoonsSpotEachOtherAndOneIsDamagedAndDestroyed()
        {
            var scene = StartBattle(0);
            var pair = SendATankAtTheNearestEnemy(Damaged);
            var enemy = pair[1];
            Assert.All(pair, p => Assert.True(p.IsSpotted()));

            // A direct hit takes at most the unit it strikes; the platoon is destroyed with its last unit.
            var commanders = pair.Select(p => p.commander).ToArray();
            // Both still on the field, the player orders the attack on the enemy by a right click on it.
            if (pair.All(p => p)) Click(1, enemy.position);
            Assert.True(EngineLoop.RunUntil(() => errors.Count > 0 || pair.Any(p => !p), 6000));
            NoErrors();
            var lost = Array.FindIndex(pair, p => !p);
            var (loser, killer) = (pair[lost], pair[1 - lost]);
            var report = KillReporter.active.pltLossReports.Single(r => r.lossCallsign == loser.callsign);
            Assert.Equal(killer.callsign, report.killerCallsign);
            Assert.Same(commanders[lost], report.losingCmdr);
            Assert.Same(commanders[1 - lost], report.killingCmdr);

            var screen = Surrender(scene);
            var list = screen.GetComponentInChildren<KillReportList>();
            Assert.Contains(list.GetComponentsInChildren<LossReportItem>(), i => i.text.text.Contains(loser.callsign));
            Assert.Equal(KillReporter.active.unitLossReports.Count, list.GetComponentsInChildren<KillReportItem>().Length);
            Assert.Contains(list.GetComponentsInChildren<KillReportItem>(), i => i.killer.text.text.Contains(killer.callsign) && i.loss.text.text.Contains(loser.callsign));
            // The high scores list a killer of three or more units; with none the panel is hidden.
            var hiScore = screen.GetComponentInChildren<KillHiScore>(true);
            if (KillReporter.active.unitLossReports.Count(r => r.killerStack?.callsign == killer.callsign) >= 3)
                Assert.Contains(hiScore.GetComponentsInChildren<KillHiScoreItem>(), i => i.killer.text.text.Contains(killer.callsign));
            else Assert.False(hiScore.parentGO.activeSelf);
        }

        static bool Damaged(PlatoonCore[] pair) => pair.Any(p => p.health.currentHP < p.health.maxHPTotal);

        /// <summary>
        /// In a battle just started the player buys a tank platoon through the platoon list and
        /// sends it by a right click to a spot short of the nearest enemy; frames run until the
        /// pair (the tank, the enemy) meets the condition, without errors.
        /// </summary>
        PlatoonCore[] SendATankAtTheNearestEnemy(Func<PlatoonCore[], bool> until)
        {
            Resume();
            EngineLoop.RunFrames(100); // the camera settles at its start height
            var player = GameQueries.activePlayer;
            var supply = player.subordinatePlatoons[0];
            PlatoonListPanel.active.GetComponentsInChildren<PlatoonItem>()
                .First(i => i.hasPAI && i.pai.pltParameters.displayType == eDisplayType.Armored).button.onClick.Invoke();
            EngineLoop.RunFrame();
            Click(0, supply.position + new Vector3(0f, 0f, 40f));
            Assert.True(EngineLoop.RunUntil(() => player.subordinatePlatoons.Any(p => p != supply), 200));
            var plt = player.subordinatePlatoons.First(p => p != supply);
            var enemy = GameQueries.allPlatoons.Where(p => p.side != plt.side).OrderBy(p => Vector3.Distance(p.position, plt.position)).First();
            var pair = new[] { plt, enemy };

            Click(0, plt.position);
            // A spot short of the enemy, with no enemy label under the cursor.
            var toward = (enemy.position - plt.position).normalized;
            var target = Enumerable.Range(3, 6).Select(i => enemy.position - toward * (10f * i))
                .First(p => { PointAt(p); return CursorData.active.isInPlayField && !CursorData.active.isOverEnemyPlt; });
            Click(1, target);
            Assert.True(EngineLoop.RunUntil(() => errors.Count > 0 || until(pair), 6000));
            NoErrors();
            return pair;
        }

        /// <summary>The player surrenders through the session menu, and the post-battle screen shows.</summary>
        FadeGroup Surrender(MainMenuScene scene)
        {
            Press(KeyCode.Escape);
            FadeGroupMarkerManager.GetFadeGroup(eCanvasMarkers.SessionMenu).GetComponentInChildren<SurrenderUserAction>().GetComponent<Button>().onClick.Invoke();
            YesNoWindowController.active.yesButton.onClick.Invoke();
            var screen = scene.menuGroups[eCanvasMarkers.PostBattleStats];
            Assert.True(EngineLoop.RunUntil(() => errors.Count > 0 || screen.GetComponent<CanvasGroup>().alpha == 1f, 200));
            NoErrors();
            return screen;
        }

        /// <summary>
        /// Two battles in one launch: in the first the tank goes at the enemy until a round is
        /// fired (its pool is made), and the player surrenders and goes back to the main menu
        /// through the post-battle screen; in the second, from the start button, one of the pair
        /// damages the other with no exception (the unload cleared the pools with their folders).
        /// </summary>
        [Fact]
        public void APlatoonFiresAndDamagesInTheLaunchsSecondBattle()
        {
            var scene = StartBattle(0);
            SendATankAtTheNearestEnemy(_ => UnityEngine.Object.FindObjectOfType<ProjectileCore>());
            Surrender(scene).GetComponentInChildren<PostBattleToMenuButton>().GetComponentInChildren<Button>().onClick.Invoke();
            Assert.True(EngineLoop.RunUntil(() => errors.Count > 0 || MapLoadingController.active.isUnloadingComplete, 1000));
            NoErrors();
            scene.startButton.onClick.Invoke();
            AwaitPostSetup();
            NoErrors();
            SendATankAtTheNearestEnemy(Damaged);
        }

        /// <summary>
        /// A task force's first company stack (index 0) is company A, the second B.
        /// </summary>
        [Fact]
        public void TheFirstCompanyOfATaskForceIsA()
        {
            var gen = new StackCallsignGenerator("Rook", StackCallsignGenerator.eCoyPattern.FwdLitDot);
            gen.GenerateCallsign(0, StackCallsignGenerator.eCoyPattern.FwdLitDot, true, out string first);
            gen.GenerateCallsign(1, StackCallsignGenerator.eCoyPattern.FwdLitDot, true, out string second);
            Assert.Equal(new[] { "A. Rook", "B. Rook" }, new[] { first, second });
        }

        class PrevMatricesBatch : meldefen.Regiments.InstancedDrawers.MVDrawBatch
        {
            public PrevMatricesBatch(int size) : base(size) { }
            public Matrix4x4[] Prev() { var m = new Matrix4x4[prevBuffer.count]; prevBuffer.GetData(m); return m; }
        }

        /// <summary>
        /// A motion-vector batch that grows while a frame's matrices are written keeps the
        /// previous-frame matrices written before it grew.
        /// </summary>
        [Fact]
        public void AMotionBatchGrowingMidFrameKeepsItsPreviousMatrices()
        {
            var batch = new PrevMatricesBatch(2);
            var a = Matrix4x4.Translate(Vector3.right);
            var b = Matrix4x4.Translate(Vector3.up);
            batch.StartCycle(); batch.Add(a); batch.Add(b); batch.EndCycle();
            batch.StartCycle();
            for (int i = 0; i < 4; i++) batch.Add(Matrix4x4.identity); // the fourth grows it
            batch.EndCycle();
            Assert.Equal(new[] { a, b }, batch.Prev().Take(2));
        }

        /// <summary>
        /// Transforms drawn through a TRA source: once a lower slot is unregistered, every slot up
        /// to the highest enabled one is still drawn, the unregistered one as an empty matrix.
        /// </summary>
        [Fact]
        public void ATransformSourceDrawsItsHighestSlotAfterALowerOneIsUnregistered()
        {
            var source = new meldefen.Regiments.InstancedDrawers.TRADrawSource(4);
            var tfs = Enumerable.Range(1, 3).Select(i => new GameObject("tra" + i).transform).ToList();
            for (int i = 0; i < tfs.Count; i++) { tfs[i].position = new Vector3(i + 1, 0f, 0f); source.Register(tfs[i], out _); }
            var output = new Unity.Collections.NativeArray<Matrix4x4>(4, Unity.Collections.Allocator.Persistent);
            source.ParseTransformsToTRSes(output, out int count);
            Assert.Equal(3, count);
            source.Unregister(0);
            source.ParseTransformsToTRSes(output, out count);
            Assert.Equal(3, count);
            Assert.Equal(default(Matrix4x4), output[0]);
            Assert.Equal(tfs[2].localToWorldMatrix, output[2]);
            output.Dispose();
            source.Release();
        }

        /// <summary>
        /// A rigged part named with a side marker and a two-digit position ("wheel_l12") gets both
        /// its side and its position.
        /// </summary>
        [Fact]
        public void ARiggedPartWithATwoDigitPositionKeepsItsSide()
        {
            var rigger = (meldefen.Regiments.Units.Rigging.ModelRiggerBase)System.Runtime.CompilerServices.RuntimeHelpers
                .GetUninitializedObject(typeof(meldefen.Regiments.Units.Rigging.StaticModelRigger));
            var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            var side = typeof(meldefen.Regiments.Units.Rigging.ModelRiggerBase).GetMethod("CheckForSide", flags);
            var id = typeof(meldefen.Regiments.Units.Rigging.ModelRiggerBase).GetMethod("CheckID", flags);
            Assert.Equal(meldefen.Regiments.Units.Rigging.ModelPart.eModelPartSide.left, side.Invoke(rigger, new object[] { "wheel_l12" }));
            Assert.Equal(meldefen.Regiments.Units.Rigging.ModelPart.eModelPartSide.right, side.Invoke(rigger, new object[] { "wheel_r2" }));
            Assert.Equal(12, id.Invoke(rigger, new object[] { "wheel_l12" }));
        }

        /// <summary>
        /// A roach behaviour's follow loop is dropped when its swarm's mission changes: the swarm
        /// tracker that the loop made no longer runs on every update.
        /// </summary>
        [Fact]
        public void ADestroyedFollowLoopLeavesNoTrackerUpdating()
        {
            GameRestart.Run();
            var updates = new GameObject("Updates").AddComponent<MBUpdateManager>();
            new GameObject("Timers").AddComponent<TimerManager>();
            var updateEvent = typeof(MBUpdateManager).GetField("UpdateEvent", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            int Subscribers() => ((Delegate)updateEvent.GetValue(updates))?.GetInvocationList().Length ?? 0;
            int before = Subscribers();
            var loop = new meldefen.Regiments.AI.Roach.RoachFollowSwarmLoop(null, null);
            Assert.Equal(before + 1, Subscribers());
            loop.OnDestroy();
            Assert.Equal(before, Subscribers());
        }
    }
}
