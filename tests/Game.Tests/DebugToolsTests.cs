using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using meldefen.Player;
using meldefen.Regiments;
using meldefen.Regiments.Cameras;
using meldefen.Regiments.Cameras.Cinematics;
using meldefen.Regiments.GameModes;
using meldefen.Regiments.GUI.PlayerGUI;
using meldefen.Regiments.GUI.PlayerGUI.DebugPanels;
using meldefen.Regiments.Menu.GUI;
using meldefen.Regiments.Menu.GUI.CampaignMenu;
using meldefen.Regiments.MissionScript;
using meldefen.Regiments.SaveStates;
using meldefen.Regiments.SceneManagement;
using meldefen.Regiments.Settings;
using meldefen.Regiments.Units;
using meldefen.Regiments.Units.Rigging;
using meldefen.Regiments.Zones;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace meldefen.Tests
{
    public class DebugToolsTests : LaunchHarness
    {
        readonly List<string> logs = new List<string>();

        protected override void Log(string condition, string stackTrace, LogType type)
        {
            logs.Add(condition);
            base.Log(condition, stackTrace, type);
        }

        static void Press(KeyCode key)
        {
            Input.SetKey(key, true);
            EngineLoop.RunFrame();
            Input.SetKey(key, false);
            EngineLoop.RunFrame();
        }

        static void ShiftU()
        {
            Input.SetKey(KeyCode.LeftShift, true);
            Press(KeyCode.U);
            Input.SetKey(KeyCode.LeftShift, false);
        }

        /// <summary>
        /// Without the combo, debug stays off: the DEBUG screen holds no loader buttons (R, E and G
        /// without Left Shift don't open it) and in a battle Shift+U and P do nothing. R+E+G+Left
        /// Shift held in the battle turn debug on: Shift+U turns on the ultra-low detail, P ends the
        /// session and the DEBUG screen gets one button per cinematic loader, while the demo and
        /// DLC flags stay at their defaults.
        /// </summary>
        [Fact]
        public void TheUnlockKeysTurnDebugOnAndWithoutThemDebugDoesNothing()
        {
            var scene = ToMainMenu();
            HoldKeys(true, KeyCode.R, KeyCode.E, KeyCode.G);
            HoldKeys(false, KeyCode.R, KeyCode.E, KeyCode.G);
            EngineLoop.RunFrames(150);
            scene.debugScreenButton.onClick.Invoke();
            EngineLoop.RunFrames(100);
            Assert.Equal(1f, scene.cineLoading.transform.parent.GetComponent<CanvasGroup>().alpha);
            Assert.Equal(0, scene.cineLoading.layout.childCount);

            scene.startButton.onClick.Invoke();
            AwaitPostSetup();
            ShiftU();
            Press(KeyCode.P);
            Assert.False(GLOBALOVERRIDES.AreDebugActionsAllowed);
            Assert.False(RENDERINGOVERRIDES.ULTRA_LOW_DEF);
            Assert.False(GameController.active.isEndOfSession);

            HoldKeys(true, KeyCode.R, KeyCode.E, KeyCode.G, KeyCode.LeftShift);
            HoldKeys(false, KeyCode.R, KeyCode.E, KeyCode.G, KeyCode.LeftShift);
            Assert.True(GLOBALOVERRIDES.AreDebugActionsAllowed);
            ShiftU();
            Assert.True(RENDERINGOVERRIDES.ULTRA_LOW_DEF);
            Press(KeyCode.P);
            Assert.True(GameController.active.isEndOfSession);
            Assert.Equal(scene.cineLoading.GetComponentsInChildren<CineDebugLoader>().Length,
                scene.cineLoading.layout.GetComponentsInChildren<Button>().Length);
            Assert.False(GLOBALOVERRIDES.IS_DEMO || GLOBALOVERRIDES.HAS_DLC2);
            Assert.Empty(errors);
        }

        /// <summary>
        /// Debug unlocked in the menu, a skirmish battle offers the debug keys: F4 opens the
        /// spawner panel and a click on the ground spawns a platoon there, M damages the ground
        /// under the cursor; once the platoon is selected, Delete damages it, Home heals it and
        /// Backspace shows its debug panel; F2 opens the overrides and the game speed panel, whose
        /// slider sets a speed that holds (P ends the session: see the unlock test).
        /// </summary>
        [Fact]
        public void InABattleTheDebugKeysSpawnDamageHealAndChangeTheGameSpeed()
        {
            var scene = ToMainMenu();
            UnlockDebug();
            scene.startButton.onClick.Invoke();
            AwaitPostSetup();
            Assert.Empty(errors);
            if (InputStateController.active.isInDeployment)
            {
                DeploymentModeLabel.active.GetComponentInChildren<Button>().onClick.Invoke();
                YesNoWindowController.active.yesButton.onClick.Invoke();
            }
            Press(SettingsManager.active.controlsSettings.Hotkey_Pause);

            Press(KeyCode.F4);
            Assert.True(SpawnerPanel.active.spawnerSelectorController.gameObject.activeSelf);
            var player = GameQueries.activePlayer;
            int count = player.subordinatePlatoons.Count;
            Input.SetMousePosition(new Vector3(Screen.width / 2f, Screen.height / 2f));
            EngineLoop.RunFrames(100); // the camera settles at its start height
            Press(KeyCode.Mouse0);
            Assert.Equal(count + 1, player.subordinatePlatoons.Count);
            var platoon = player.subordinatePlatoons.Last();
            Assert.True(Vector3.Distance(CursorData.active.terrainPosition, platoon.position) < 1f);

            int damages = MapDamageManager.active.mdrs.Count;
            Press(KeyCode.M);
            Assert.Equal(damages + 1, MapDamageManager.active.mdrs.Count);
            Assert.Equal(20f, MapDamageManager.active.mdrs.Last().radius);

            Press(KeyCode.F4);
            Press(KeyCode.Mouse0);
            Assert.Contains(platoon, player.selection.list);
            float hp = platoon.health.currentHP;
            Press(KeyCode.Delete);
            Assert.True(platoon.health.currentHP < hp);
            Press(KeyCode.Home);
            Assert.Equal(hp, platoon.health.currentHP, 3);
            Press(KeyCode.Backspace);
            Assert.True(platoon.debug.isShowing);

            Press(KeyCode.F2);
            // The game speed panel's slider, 80 % of its 300 px: 2x lies a quarter of the way along.
            Input.SetMousePosition(new Vector3(300f + 240f * (2f - 0.05f) / 7.95f, Screen.height - 137f));
            Press(KeyCode.Mouse0);
            EngineLoop.RunFrames(20);
            Assert.Equal(2f, Time.timeScale, 1);
            Assert.Empty(errors);
        }

        /// <summary>
        /// The inspector's button runs each exporter: a row per support task force (main bodies
        /// are left out) and a row per land unit of the player's forces.
        /// </summary>
        [Fact]
        public void TheExportersPrintARowPerTaskForceAndPerUnit()
        {
            var scene = ToMainMenu();
            var tfs = scene.tfExporter.tfs.Where(tf => tf.TFType == eTFType.Support).ToList();
            var units = scene.unitExporter.unitParameters.Where(u => u.unitArchetype == UnitParameters.eUnitArchetype.Land).ToList();
            Assert.NotEmpty(tfs);
            Assert.NotEmpty(units);

            PressButton(scene.tfExporter, "PrintTFs");
            var rows = logs.Last().Split('\n', StringSplitOptions.RemoveEmptyEntries).Skip(1).ToList();
            Assert.Equal(tfs.Count, rows.Count);
            Assert.StartsWith(tfs[0].name + ",", rows[0]);
            Assert.Contains("," + tfs[0].pltArticles[0].platoonParameters.name + ",", rows[0]);

            PressButton(scene.unitExporter, "PrintArmor");
            rows = logs.Last().Split('\n', StringSplitOptions.RemoveEmptyEntries).Skip(1).ToList();
            Assert.Equal(units.Count, rows.Count);
            Assert.All(rows, row => Assert.Equal(7, row.Split(',').Length));
            Assert.Empty(errors);
        }

        static void PressButton(MonoBehaviour target, string method)
        {
            var info = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            Assert.NotNull(info.GetCustomAttribute<ButtonAttribute>());
            info.Invoke(target, null);
        }

        /// <summary>
        /// After the logo, the debug loading manager loads the map with its loader's mode and setup:
        /// a skirmish mode's or the developer mode's, the campaign's first stage (the Warfare loader
        /// inits slot 3 and the stage's zones are made) and the first tutorial on its own map.
        /// </summary>
        [Theory]
        [InlineData(nameof(AtkDebugLoader))]
        [InlineData(nameof(MeetEngDebugLoader))]
        [InlineData(nameof(MobDefDebugLoader))]
        [InlineData(nameof(StatDefDebugLoader))]
        [InlineData(nameof(DevModeDebugLoader))]
        [InlineData(nameof(WarfareDebugLoader))]
        [InlineData(nameof(TutorialLoader))]
        public void EachDebugLoaderLoadsItsMapAndMode(string name)
        {
            var scene = LoadWith(name);
            var loader = scene.debugLoading.debugLoader;

            object map = scene.map, mode = loader.GetType().GetField("gmParameters")?.GetValue(loader), setup = loader.GetType().GetField("gmSetup")?.GetValue(loader);
            if (loader is TutorialLoader tutorial)
                (map, mode, setup) = (tutorial.tutOption.mapDesc, tutorial.tutOption.gmParams, tutorial.tutOption.gmSetup);
            Assert.Same(map, MapLoadingController.active.activeScene);
            Assert.Same(mode, GameController.active.gmParams);
            Assert.Same(setup, GameController.active.gmSetup);
            Assert.NotNull(GameController.active.transform.Find(GameController.active.gmParams.name));
            if (mode == scene.campaign.wfParameters)
                Assert.Equal(3, WarfareGMZoneManager.active.allNodeZones.Count);
            Assert.True(errors.Count == 0, string.Join("\n", errors));
        }

        /// <summary>
        /// The save loaders set a battle up from slot 3 on a relaunch. The campaign's: slot 3 made
        /// through the campaign screens with random event cards (the phase screen picks the card
        /// as it opens); the loader opens the slot's phase on the phase screen, and its battle
        /// loads with that card and sets the stage up. ProcOp's stops before its map: its run
        /// data's load gives no stages.
        /// </summary>
        [Fact]
        public void TheSaveLoadersSetUpFromTheirSlotsAsFarAsTheyRun()
        {
            var folder = Application.persistentDataPath;
            var scene = ToMainMenu();
            void Click(Button button) { button.onClick.Invoke(); EngineLoop.RunFrames(5); }
            T Find<T>(eCanvasMarkers screen) where T : Component => scene.menuGroups[screen].GetComponentsInChildren<T>(true).First();
            Click(scene.campaignButton);
            Click(scene.menuGroups[eCanvasMarkers.CampaignSlots].GetComponentsInChildren<CampaignSaveSlot>(true)[2].button);
            Click(Find<CampaignItem>(eCanvasMarkers.CampaignSelection).button);
            CampaignSelectionAdvancedRules.active.cardMode.GetComponentInChildren<Toggle>(true).isOn = true;
            Click(Find<CampaignInfoPanel>(eCanvasMarkers.CampaignSelection).acceptButton);
            var card = RegManagerEventCards.active.cardHand[0];
            Assert.Same(card, RegManagerEventCards.active.selectedCard);

            GameRestart.Run(folder);
            scene = LoadWith(nameof(WarfareSaveLoader));
            Assert.True(errors.Count == 0, string.Join("\n", errors));
            Assert.Same(scene.map, MapLoadingController.active.activeScene);
            Assert.Same(scene.campaign.wfParameters, GameController.active.gmParams);
            var setup = (WarfareGameModeSetup)GameController.active.gmSetup;
            Assert.Equal(eSaveSlot.Slot3, setup.saveSlotToUse);
            Assert.Equal(new[] { card.name }, setup.eventCards.Select(c => c.name));
            Assert.Equal(3, WarfareGMZoneManager.active.allNodeZones.Count);

            GameRestart.Run(folder);
            LoadWith(nameof(ProcOpDebugLoader));
            GameRestart.Run(folder);
            errors.Clear();
            // The loader throws in the logo's end event, whose later handlers it keeps from running.
            MainMenuScene.Build(s =>
            {
                s.steamManager.DISABLE_STEAMSTUFF = true;
                s.debugLoading.debugLoader = s.debugLoading.GetComponentInChildren<ProcOpSaveLoader>(true);
                s.debugLoading.autoloadMode = DebugLoadingManager.eAutoloadMode.Single;
            });
            Assert.True(EngineLoop.RunUntil(() => errors.Count > 0, 2000));
            Assert.Contains("ProcOpGameModeSetup.get_stageDesc", Assert.Single(errors));
        }

        MainMenuScene LoadWith(string loader, Action<MainMenuScene> configure = null)
        {
            var scene = ToMainMenu(s =>
            {
                configure?.Invoke(s);
                s.debugLoading.debugLoader = s.debugLoading.GetComponentsInChildren<DebugMapLoaderBase>(true).Single(l => l.GetType().Name == loader);
                s.debugLoading.autoloadMode = DebugLoadingManager.eAutoloadMode.Single;
            });
            Assert.True(EngineLoop.RunUntil(() => errors.Count > 0 || MapLoadingController.active.isPostSetupComplete, 3000));
            return scene;
        }

        /// <summary>
        /// In a Meeting Engagement K moves the zones, once debug is unlocked.
        /// </summary>
        [Fact]
        public void InAMeetingEngagementKMovesTheZones()
        {
            ToMainMenu(s =>
            {
                s.debugLoading.debugLoader = s.debugLoaders.OfType<MeetEngDebugLoader>().Single();
                s.debugLoading.autoloadMode = DebugLoadingManager.eAutoloadMode.Single;
            });
            AwaitPostSetup();
            bool moved = false;
            UnityEngine.Object.FindObjectOfType<MeetEngGMZoneManager>().ZonesMoved += () => moved = true;
            Press(KeyCode.K);
            Assert.False(moved);

            UnlockDebug();
            Press(KeyCode.K);
            Assert.True(moved);
            Assert.Empty(errors);
        }

        /// <summary>
        /// Load-then-unload: the loader's map loads, and a second later unloads back to the main
        /// menu's scene.
        /// </summary>
        [Fact]
        public void LoadThenUnloadReturnsToTheMainMenu()
        {
            var scene = ToMainMenu(s =>
            {
                s.debugLoading.debugLoader = s.debugLoaders[0];
                s.debugLoading.autoloadMode = DebugLoadingManager.eAutoloadMode.LoadUnload;
            });
            AwaitPostSetup();
            Assert.True(EngineLoop.RunUntil(() => errors.Count > 0 || MapLoadingController.active.isUnloadingComplete, 1000));

            Assert.Null(MapLoadingController.active.activeScene);
            Assert.Equal(MainMenuScene.SceneName, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.Empty(errors);
        }


        /// <summary>
        /// A sequence loads each loader's map and mode in turn, unloading between them, and stays
        /// in the last.
        /// </summary>
        [Fact]
        public void ASequenceLoadsEachLoaderInTurn()
        {
            var scene = ToMainMenu(s => s.debugLoading.autoloadMode = DebugLoadingManager.eAutoloadMode.Sequence);
            var loaded = new List<GameModeParametersBase>();
            MapLoadingController.SceneSetUp += () => loaded.Add(GameController.active.gmParams);
            Assert.True(EngineLoop.RunUntil(() => errors.Count > 0 || loaded.Count == scene.debugLoaders.Count, 5000));
            EngineLoop.RunFrames(300);

            Assert.Equal(scene.debugLoaders.Select(l => Field(l, "gmParameters")), loaded);
            Assert.Same(loaded.Last(), MapLoadingController.active.activeGMParameters);
            Assert.Empty(errors);
        }

        /// <summary>
        /// The map's test spawners, placed when asked for, act on the map's set-up: the platoon
        /// spawner gives the player's commander its platoon, the zone spawner places its objective,
        /// and the showrooms lay out their prefabs (on their grid), prop and LOD prop, the player's
        /// vehicle kinds (turrets turned), a helicopter at flying height, the air tac aids' aircraft and a soldier
        /// playing its clip.
        /// </summary>
        [Fact]
        public void TheTestSpawnersPlacedOnTheMapSpawnTheirPlatoons()
        {
            var scene = ToMainMenu(s =>
            {
                s.placeTestSpawners = true;
                s.debugLoading.debugLoader = s.debugLoaders.OfType<DevModeDebugLoader>().Single();
                s.debugLoading.autoloadMode = DebugLoadingManager.eAutoloadMode.Single;
            });
            AwaitPostSetup();

            var spawner = UnityEngine.Object.FindObjectOfType<TEST_SpawnPlt>();
            Assert.NotNull(spawner.lastSpawnedInstance);
            Assert.Same(GameQueries.activePlayer, spawner.lastSpawnedInstance.commander);
            Assert.Same(scene.tfExporter.tfs[0].pltArticles[0].platoonParameters, spawner.lastSpawnedInstance.parameters);
            var zone = Assert.Single(UnityEngine.Object.FindObjectsOfType<ObjectiveZone>());
            Assert.Equal(new Vector3(200, 0, 200), zone.transform.position);

            var prefabs = UnityEngine.Object.FindObjectOfType<PrefabShowroom>();
            Assert.Equal(prefabs.prefabs.Count, prefabs.transform.childCount);
            Assert.Equal(prefabs.transform.position + new Vector3(5, 3, 0), prefabs.transform.GetChild(1).position);
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<PropShowroom>().GetComponentInChildren<Mapping.PropAreaConstruction.MapPropArray>());
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<LODPropShowroom>().GetComponentInChildren<Mapping.PropAreaConstruction.MapPropLODArray>());
            var units = UnityEngine.Object.FindObjectOfType<UnitShowroom>();
            Assert.Equal(units.rigs.Count, units.transform.childCount);
            Assert.All(units.transform.Cast<Transform>(), unit => Assert.Equal(Quaternion.Euler(0, units.turretRot, 0),
                ModelPart.FindGO(ModelPart.turret, unit.gameObject).transform.localRotation));
            var helos = UnityEngine.Object.FindObjectOfType<HeloShowroom>();
            Assert.Equal(helos.transform.position + Vector3.up * GLOBALS.TREETOP_FLY_LEVEL, Assert.Single(helos.transform.Cast<Transform>()).position);
            var aircraft = UnityEngine.Object.FindObjectOfType<AirUnitShowroom>();
            Assert.Equal(aircraft.rigs.Count, aircraft.transform.childCount);
            var boid = Assert.Single(UnityEngine.Object.FindObjectOfType<BoidShowroom>().transform.Cast<Transform>());
            Assert.True(boid.GetComponent<Regiments.Dismounts.BoidAnimator>().IsPlaying);
            Assert.Empty(errors);
        }

        /// <summary>
        /// In a campaign battle, once debug is unlocked, F2 opens the panels: the overrides' cheats
        /// (invulnerable units, free and instant support) and their accuracy multiplier, the
        /// atmosphere's transients, manual weather, manual time of day whose next phase moves the
        /// sun, and the music's next clip. F3 turns the camera cinematic, where G opens its panel
        /// and pauses the game and G again resumes; Alt+1 and Alt+8 set the grass keywords and
        /// Alt+0 clears them; Shift+P ends the stage and Alt+P loses the operation.
        /// </summary>
        [Fact]
        public void InACampaignBattleTheDebugPanelsAndKeysAct()
        {
            LoadWith(nameof(WarfareDebugLoader), s => s.placeTimeOfDay = true);
            Press(SettingsManager.active.controlsSettings.Hotkey_Pause);
            UnlockDebug();
            var sun = StructMarkerManager.GetGO(eStructureMarkers.MainSun).transform;
            Assert.True(sun.eulerAngles.x < 30f);
            var tracks = new List<AudioClip>();
            Regiments.Audio.MusicManager.active.NewTrackEvent += tracks.Add;

            Press(KeyCode.F2);
            ClickAt(292, 62); // UnitInvulnerability
            ClickAt(170, 412); // FreeTAs
            ClickAt(200, 437); // InstantTAs
            ClickAt(75 + 160 * (2f - 0.1f) / 2.9f, 562); // AccMod, 2x
            var atmosphere = Regiments.Atmospehrics.StaticAtmosphereManager.active;
            bool transients = atmosphere.updateTransients;
            ClickAt(305, 92); // the atmosphere's Update Transients
            ClickAt(610, 42); // Manual Weather Control
            ClickAt(310, 42); // Manual Time Control
            ClickAt(310, 117); // the next time of day
            ClickAt(320, 262); // the music's Play Random
            EngineLoop.RunFrames(10);
            Assert.True(GLOBALOVERRIDES.active.UnitInvulnerability);
            Assert.True(GLOBALOVERRIDES.active.FreeTAs && GLOBALOVERRIDES.active.InstantTAs);
            Assert.Equal(2f, GLOBALOVERRIDES.active.AccMod, 2);
            Assert.NotEqual(transients, atmosphere.updateTransients);
            Assert.True(UnityEngine.Object.FindObjectOfType<Regiments.Atmospehrics.WeatherController>().manualTimeControl);
            Assert.True(sun.eulerAngles.x > 50f);
            Assert.Equal("CalmMusic", Assert.Single(tracks).name);

            Press(KeyCode.F3);
            Assert.Equal(eCamControlMode.Cine, CameraControlManager.active.currentMode);
            Press(KeyCode.G);
            Assert.True(PauseManager.active.isPaused);
            Press(KeyCode.G);
            Assert.False(PauseManager.active.isPaused);

            Input.SetKey(KeyCode.LeftAlt, true);
            Press(KeyCode.Alpha1);
            Press(KeyCode.Alpha8);
            Assert.True(Shader.IsKeywordEnabled("DEBUG_TRAMPLE_OFF") && Shader.IsKeywordEnabled("DEBUG_ALL_OFF"));
            Press(KeyCode.Alpha0);
            Assert.False(Shader.IsKeywordEnabled("DEBUG_TRAMPLE_OFF") || Shader.IsKeywordEnabled("DEBUG_ALL_OFF"));
            Input.SetKey(KeyCode.LeftAlt, false);

            var mode = (WarfareGameMode)GameController.active.gameMode;
            Input.SetKey(KeyCode.LeftShift, true);
            Press(KeyCode.P);
            Input.SetKey(KeyCode.LeftShift, false);
            Assert.True(GameController.active.isEndOfSession);
            Assert.Equal(ePhaseEndResult.StageEnd, mode.postBattleHandler.phaseEnd);
            Input.SetKey(KeyCode.LeftAlt, true);
            Press(KeyCode.P);
            Input.SetKey(KeyCode.LeftAlt, false);
            Assert.Equal(ePhaseEndResult.OperationEnd, mode.postBattleHandler.phaseEnd);
            Assert.Equal(0, VPBank.active.BlueVPs);
            Assert.True(errors.Count == 0, string.Join("\n", errors));
        }

        /// <summary>
        /// On a new campaign's phase screen, once debug is unlocked, = adds operation points and
        /// Shift+= victory points, - and Shift+- take them away, and P (its VPs left unclaimed
        /// confirmed) moves the phase on to the next stage.
        /// </summary>
        [Fact]
        public void OnTheCampaignScreenTheDebugKeysChangePointsAndStage()
        {
            var scene = ToMainMenu();
            UnlockDebug();
            Through(scene, eCanvasMarkers.MainMenu, scene.campaignButton);
            Through(scene, eCanvasMarkers.CampaignSlots, scene.menuGroups[eCanvasMarkers.CampaignSlots].GetComponentInChildren<CampaignSaveSlot>(true).button);
            var selection = scene.menuGroups[eCanvasMarkers.CampaignSelection];
            Through(scene, eCanvasMarkers.CampaignSelection, selection.GetComponentInChildren<CampaignItem>(true).button);
            Through(scene, eCanvasMarkers.CampaignSelection, selection.GetComponentInChildren<CampaignSelectionDifficultyLevels>(true).mediumButton);
            Through(scene, eCanvasMarkers.CampaignSelection, selection.GetComponentInChildren<CampaignInfoPanel>(true).acceptButton);
            Assert.Equal(1f, scene.menuGroups[eCanvasMarkers.PhaseManagement].targetT);

            var save = RegimentManager.active.phaseSave;
            int ops = save.playerSave.OPs, vps = save.playerSave.VPs;
            Press(KeyCode.Equals);
            Input.SetKey(KeyCode.LeftShift, true);
            Press(KeyCode.Equals);
            Assert.Equal((ops + 100, vps + 100), (save.playerSave.OPs, save.playerSave.VPs));
            Press(KeyCode.Minus);
            Input.SetKey(KeyCode.LeftShift, false);
            Press(KeyCode.Minus);
            Assert.Equal((ops, vps), (save.playerSave.OPs, save.playerSave.VPs));

            Press(KeyCode.P);
            YesNoWindowController.active.yesButton.onClick.Invoke();
            Assert.Equal(1, RegimentManager.active.phaseSave.stageID);
            Assert.True(errors.Count == 0, string.Join("\n", errors));
        }

        static void Through(MainMenuScene scene, eCanvasMarkers screen, Button button)
        {
            Assert.Equal(1f, scene.menuGroups[screen].targetT);
            button.onClick.Invoke();
            EngineLoop.RunFrames(5);
        }

        static void ClickAt(float x, float guiY)
        {
            Input.SetMousePosition(new Vector3(x, Screen.height - guiY));
            Press(KeyCode.Mouse0);
        }

        /// <summary>
        /// The AI swarm spawners placed on the map act on its set-up: in a Meeting Engagement the
        /// red AI commander forms a swarm of each spawner's kind, with the spawner's mission
        /// (the artillery and helicopter swarms take theirs once there is a swarm to support).
        /// </summary>
        [Fact]
        public void TheSwarmSpawnersPlacedOnTheMapFormTheirSwarms()
        {
            LoadWith(nameof(MeetEngDebugLoader), s => s.placeSwarmSpawners = true);
            Press(SettingsManager.active.controlsSettings.Hotkey_Pause);
            var skitter = CommandersManager.active.GetCommanderAtSlot(eSides.Red, eCommanderSlots.Slot1).GetComponent<Regiments.AI.Skitter.SkitterAI>();
            List<string> missions = null;
            EngineLoop.RunUntil(() => errors.Count > 0 ||
                (missions = skitter.swarmLister.swarms.Where(s => s.hasMission).Select(s => s.mission.GetType().Name).ToList()).Count >= 9, 300);
            Assert.Equal(new[] { "ArtyGeneralSupportMission", "ArtySupportMission", "FollowSwarmMission", "HeloSupportMission", "HoldObjectiveMission",
                "MoveToPositionMission", "PatrolMission", "StaticDefMission", "TakeObjectiveMission" }, missions.Distinct().OrderBy(m => m));
            Assert.True(errors.Count == 0, string.Join("\n", errors));
        }

        static object Field(object target, string name) => target.GetType().GetField(name).GetValue(target);

        /// <summary>
        /// A cinematic loader's button on the DEBUG screen loads its map in the developer mode; once
        /// the map is set up its scenario is placed and the cinematic scene reports itself loaded.
        /// The battle starts paused: once the pause key resumes it, the scenario's camera moves
        /// along its path.
        /// </summary>
        [Fact]
        public void ACineLoaderButtonLoadsItsMap()
        {
            var scene = ToMainMenu();
            HoldKeys(true, KeyCode.R, KeyCode.E, KeyCode.G, KeyCode.LeftShift);
            var loader = scene.cineLoading.GetComponentInChildren<CineDebugLoader>();

            bool cineLoaded = false;
            scene.cineLoading.CineSceneLoaded += () => cineLoaded = true;
            scene.cineLoading.layout.GetComponentInChildren<Button>().onClick.Invoke();
            AwaitPostSetup();

            Assert.Same(loader.mapDescriptor, MapLoadingController.active.activeScene);
            Assert.Same(loader.cinePreset.atmo, MapLoadingController.active.activeAtmo);
            Assert.Same(loader.gmParameters, GameController.active.gmParams);

            Press(SettingsManager.active.controlsSettings.Hotkey_Pause);
            Assert.True(EngineLoop.RunUntil(() => cineLoaded, 200), string.Join("\n", errors));
            var camera = UnityEngine.Object.FindObjectOfType<CineByPathMover>().transform;
            EngineLoop.RunFrame();
            var start = camera.position;
            EngineLoop.RunFrames(50);
            Assert.True(camera.position.z > start.z + 100f);
            Assert.Equal(50f, camera.position.y, 3);
            Assert.Empty(errors);
        }
    }
}
