using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using meldefen.Localization;
using meldefen.Mapping.PropAreaConstruction;
using meldefen.Mapping.GPPoints;
using meldefen.Regiments;
using meldefen.Regiments.AI;
using meldefen.Regiments.AI.Swarm;
using meldefen.Regiments.Atmospehrics;
using meldefen.Regiments.Audio;
using meldefen.Regiments.Cameras;
using meldefen.Regiments.Cameras.Cinematics;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.GameModes;
using meldefen.Regiments.GUI.PlayerGUI.DebugPanels;
using meldefen.Regiments.Menu.GUI;
using meldefen.Regiments.Menu.GUI.SkirmishMenu;
using meldefen.Regiments.MissionScript;
using meldefen.Regiments.SaveStates;
using meldefen.Regiments.SceneManagement;
using meldefen.Regiments.Units;
using meldefen.Regiments.UserActions;
using meldefen.Regiments.Zones;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace meldefen.Player
{
    /// <summary>
    /// The debug tools of the first scene: the debug loading manager (allowed in the app, autoload
    /// off) with one loader per skirmish mode and the developer mode, the DEBUG screen with the
    /// cinematic loading manager and its loader, and the CSV exporters over the player's content.
    /// </summary>
    public partial class MainMenuScene
    {
        public DebugLoadingManager debugLoading;
        public List<DebugMapLoaderBase> debugLoaders;
        public CineLoadingManager cineLoading;
        public Button debugScreenButton;
        public TaskForceCSVExporter tfExporter;
        public UnitDataCSVExporter unitExporter;
        /// <summary>Set by a test that asks for the map's test spawners.</summary>
        public bool placeTestSpawners;
        /// <summary>Set by a test that asks for the map's AI swarm spawners (for the red AI's slot 1).</summary>
        public bool placeSwarmSpawners;
        /// <summary>Set by a test that asks for the map's time-of-day controller.</summary>
        public bool placeTimeOfDay;

        void MakeDebugTools()
        {
            var tfList = root.GetComponentInChildren<SkirmishTFList>(true);
            ForceSetupParameters nato = tfList.natoForces[0], warpac = tfList.warpacForces[0];
            nato.taskForces.Add(SupportTaskForce(nato));

            debugLoading = Add<DebugLoadingManager>("DebugLoadingManager");
            debugLoading.allowInApp = true;
            var loaders = debugLoading.gameObject;
            var atk = Loader<AtkDebugLoader>(loaders, modes[0]);
            atk.gmSetup = Setup(new AtkGameModeSetup(atk.gmParameters.staticDefForces[1], atk.gmParameters.caForces[1], CmdrSetups(modes[0], nato), 20, eModeDifficulty.Medium));
            Loader<MeetEngDebugLoader>(loaders, modes[1]).gmSetup = Setup(new MeetEngGameModeSetup(CmdrSetups(modes[1], nato, warpac), 20));
            var mobDef = Loader<MobDefDebugLoader>(loaders, modes[2]);
            mobDef.gmSetup = Setup(new MobDefGameModeSetup(mobDef.gmParameters.defenderForces[0], mobDef.gmParameters.attackerForces[1], CmdrSetups(modes[2], nato), 20, eModeDifficulty.Medium));
            var statDef = Loader<StatDefDebugLoader>(loaders, modes[3]);
            statDef.gmSetup = Setup(new StatDefGameModeSetup(statDef.gmParameters.defenderForces[0], statDef.gmParameters.attackerForces[1], CmdrSetups(modes[3], nato), 20, eModeDifficulty.Medium));
            var devMode = Loader<DevModeDebugLoader>(loaders, DevMode(nato, warpac));
            devMode.gmSetup = Setup(new DevGameModeSetup(CmdrSetups(modes[0], nato)));
            debugLoaders = loaders.GetComponentsInChildren<DebugMapLoaderBase>(true).ToList();
            debugLoading.loadersSequence = debugLoaders;

            // The DEBUG screen: the cinematic loaders' buttons, made once debug is allowed.
            var debugScreen = (menuGroups[eCanvasMarkers.DEBUG] = MakeFadeGroup(eCanvasMarkers.DEBUG)).gameObject;
            debugScreenButton = Add<Button>("DebugButton", menuGroups[eCanvasMarkers.MainMenu].gameObject);
            debugScreenButton.gameObject.AddComponent<ScreenTransitionButton>().canvasMarker = eCanvasMarkers.DEBUG;
            BackButton(eCanvasMarkers.DEBUG);
            cineLoading = Add<CineLoadingManager>("CineLoadingManager", debugScreen);
            cineLoading.layout = Child(debugScreen, "Layout");
            cineLoading.buttonTemplate = Prefab<L10NTextReplacer>("CineLoaderButton", typeof(TextMeshProUGUI));
            cineLoading.buttonTemplate.AddComponent<Button>();
            var cine = Loader<CineDebugLoader>(cineLoading.gameObject, devMode.gmParameters);
            cine.hint = "Cine_Map";
            cine.gmSetup = devMode.gmSetup;
            cine.cinePreset = new CinePreset { atmo = map.atmoses[0], guiMode = ToggleGUIUserAction.eGUIToggleModes.All, cineScenarioPrefab = CineScenario() };

            MakeSessionDebugTools(nato);
            var markup = EngineLoop.SceneBuilders[map.internalName];
            var platoon = nato.mainBody.pltArticles[0].platoonParameters;
            EngineLoop.SceneBuilders[map.internalName] = s =>
            {
                markup(s);
                if (placeTestSpawners) PlaceTestSpawners(s, platoon);
                if (placeTimeOfDay) PlaceTimeOfDay(s);
                if (placeSwarmSpawners) PlaceSwarmSpawners(s, platoon);
            };

            var tfs = new[] { nato, warpac }.SelectMany(f => f.taskForces.Prepend(f.mainBody)).ToList();
            tfExporter = Add<TaskForceCSVExporter>("TaskForceCSVExporter");
            tfExporter.tfs = tfs;
            unitExporter = Add<UnitDataCSVExporter>("UnitDataCSVExporter");
            // The armor export prints land units only; the forces' model-less units are squads, so
            // it is given each as a land unit.
            unitExporter.unitParameters = tfs.SelectMany(tf => tf.pltArticles).Select(a => a.platoonParameters.unitParameters).Distinct()
                .Select(u => { var land = Object.Instantiate(u); land.unitArchetype = Regiments.Units.UnitParameters.eUnitArchetype.Land; return land; }).ToList();
        }

        /// <summary>
        /// The debug loading manager's loaders of the other modes: the campaign's first stage and
        /// phase in slot 3, the campaign and ProcOp slot 3's first phase save, and the first
        /// tutorial.
        /// </summary>
        void MakeModeDebugLoaders()
        {
            var warfare = Loader<WarfareDebugLoader>(debugLoading.gameObject, campaign.wfParameters);
            // The scene's serializer makes the setup without running its constructor.
            warfare.gmSetup = (WarfareGameModeSetup)RuntimeHelpers.GetUninitializedObject(typeof(WarfareGameModeSetup));
            warfare.gmSetup.campDesc = campaign;
            warfare.gmSetup.saveSlotToUse = eSaveSlot.Slot3;
            warfare.gmSetup.overwritePhaseInCampSave = true;
            warfare.gmSetup.difficulty = eModeDifficulty.Medium;
            warfare.gmSetup.advRulesData = new AdvancedRulesData();
            warfare.gmSetup.eventCards = new List<EventCardParametersBase>();
            Add<WarfareSaveLoader>(nameof(WarfareSaveLoader), debugLoading.gameObject);
            Add<ProcOpSaveLoader>(nameof(ProcOpSaveLoader), debugLoading.gameObject);
            Add<TutorialLoader>(nameof(TutorialLoader), debugLoading.gameObject).tutOption = tutorialOptions[0];

            // The music the session's music manager plays: one calm and one combat clip.
            var audio = Filled<AudioEnvironmentParameters>("AudioEnvironment");
            audio.musicClips_LoTempo.Add(AudioClip.Create("CalmMusic", 44100 * 60, 2, 44100, false));
            audio.musicClips_HiTempo.Add(AudioClip.Create("CombatMusic", 44100 * 60, 2, 44100, false));
            map.audioEnv = tutorialMap.audioEnv = audio;
        }

        /// <summary>
        /// What a session offers once debug is on: the debug user actions among the player's
        /// controls, a platoon spawner among the spawner controls (allowed in the app), and the
        /// spawner panel among the HUD's debug elements, with its selectors and headers.
        /// </summary>
        void MakeSessionDebugTools(ForceSetupParameters force)
        {
            root.GetComponentInChildren<GLOBALOVERRIDES>(true).allowPltSpawners = true;
            Add<GUISkins>("GUISkins");
            foreach (var type in new[] { typeof(OverridesUserAction), typeof(TimeScaleUserAction), typeof(EndSessionUserAction),
                         typeof(ApplyPltDamageUserAction), typeof(RestorePltHealthUserAction), typeof(TogglePltDebugInfoUserAction),
                         typeof(MusicManagerUserAction), typeof(StaticAtmosphereManagerDebugGUI) })
                Child(playerSetup.playerControls, type.Name, type);
            var mapDamage = Child(playerSetup.playerControls, "ApplyMapDamage", typeof(ApplyMapDamageUserAction)).GetComponent<ApplyMapDamageUserAction>();
            mapDamage.radius = 20f;
            mapDamage.damage = 1f;
            SceneFields.Fill(playerSetup.playerControls);
            // The session's music, the cinematic camera's input and panel, and the grass keys.
            mapLoadingController.soundManager.AddComponent<MusicManager>();
            var gameManager = mapLoadingController.gameManager;
            gameManager.transform.Find("CameraRig").gameObject.AddComponent<CineCameraInput>();
            Child(gameManager, "CineCameraDebugGUI", typeof(CineCameraDebugGUI));
            Child(gameManager, "GRASS_DEBUG", typeof(GRASS_DEBUG));
            // The platoon spawner among the spawner tools offers the force's platoons.
            var spawner = playerSetup.playerSpawnersControls.GetComponentInChildren<SpawnUnitUserAction>(true);
            spawner.displayName = "Platoons";
            spawner.platoons = force.mainBody.pltArticles.Select(a => a.platoonParameters).ToList();

            var panel = EngineLoop.CreatePrefab("SpawnerPanel", typeof(RectTransform), typeof(SpawnerPanel));
            var spawners = Child(panel, "Spawners", typeof(SpawnerSelector)).GetComponent<SpawnerSelector>();
            spawners.itemsController = Child(panel, "Items", typeof(SpawnerItemSelector)).GetComponent<SpawnerItemSelector>();
            Child(panel, "Commanders", typeof(SpawnerCommanderSelector)).GetComponent<SpawnerCommanderSelector>().spawnerSelectorController = spawners;
            panel.GetComponent<SpawnerPanel>().spawnerSelectorController = spawners;
            panel.GetComponent<SpawnerPanel>().plt1unitSpawnOverride = Child(panel, "OneUnit", typeof(Toggle)).GetComponent<Toggle>();
            foreach (var header in panel.GetComponentsInChildren<MonoBehaviour>(true).Where(c => c.GetType().GetField("header") != null))
                header.GetType().GetField("header").SetValue(header, Child(header.gameObject, "Header", typeof(Text)).GetComponent<Text>());
            SceneFields.Fill(panel);
            playerSetup.hudStructures[0].debugElements.Add(new HUDStructure.HUDElement { element = panel });
        }

        /// <summary>
        /// The test spawners that a map places: a platoon for the player's slot, moving from one
        /// point to another, and an objective zone.
        /// </summary>
        static void PlaceTestSpawners(Scene scene, PlatoonParameters platoon)
        {
            var root = SceneRoot("TestSpawners", scene);
            var spawnPlt = Child(root, "TEST_SpawnPlt", typeof(FromToPointArray), typeof(TEST_SpawnPlt)).GetComponent<TEST_SpawnPlt>();
            spawnPlt.side = eSides.Blue;
            spawnPlt.commanderSlot = eCommanderSlots.Slot1;
            spawnPlt.platoonParameters = platoon;
            var points = spawnPlt.GetComponent<FromToPointArray>();
            points.from = GPMapPoint.MakeMapPoint(new Vector3(0, 0, -100), 20, Color.blue, points.transform);
            points.to = GPMapPoint.MakeMapPoint(new Vector3(0, 0, 100), 20, Color.blue, points.transform);
            var zone = Child(root, "DebugZoneSpawner", typeof(DebugZoneSpawner)).GetComponent<DebugZoneSpawner>();
            zone.zoneType = DebugZoneSpawner.eZoneType.Objective;
            zone.transform.position = new Vector3(200, 0, 200);
            PlaceShowrooms(root);
            SceneFields.Fill(root);
            root.SetActive(true);
        }

        /// <summary>
        /// The showrooms that lay their models out on the map's set-up: two blank prefabs, a prop
        /// and the prop as the one level of a LOD prop (a 2 by 4 by 2 placeholder mesh).
        /// </summary>
        static void PlaceShowrooms(GameObject root)
        {
            var prop = Asset<MultiPropParameters>("ShowroomProp");
            var mesh = new Mesh { vertices = new[] { new Vector3(-1, 0, -1), new Vector3(1, 4, 1) } };
            Set(prop, "_renderDatas", new List<RenderData> { new RenderData(mesh, new List<Material> { new Material((Shader)null) }) });
            Set(prop, "_optionalTRSrefGOs", new List<GameObject>());
            var lod = Asset<LODPropParameters>("ShowroomLODProp");
            lod.lodLevels = new List<MapPropLODLevel> { new MapPropLODLevel(prop, 500) };
            var prefabs = Child(root, "PrefabShowroom", typeof(PrefabShowroom)).GetComponent<PrefabShowroom>();
            prefabs.prefabs = new List<GameObject> { EngineLoop.CreatePrefab("ShowroomModelA"), EngineLoop.CreatePrefab("ShowroomModelB") };
            var props = Child(root, "PropShowroom", typeof(PropShowroom)).GetComponent<PropShowroom>();
            props.props = new List<MultiPropParameters> { prop };
            var lods = Child(root, "LODPropShowroom", typeof(LODPropShowroom)).GetComponent<LODPropShowroom>();
            lods.props = new List<LODPropParameters> { lod };
            for (int i = 0; i < 3; i++)
                new Component[] { prefabs, props, lods }[i].transform.position = new Vector3(-300 + 100 * i, 0, -300);
        }

        /// <summary>
        /// One AI swarm spawner of each kind for the red AI commander of slot 1, each with the
        /// platoon kind and its points in the red half of the map; the hold swarm's zone spawner
        /// makes its zone when the swarm spawns.
        /// </summary>
        static void PlaceSwarmSpawners(Scene scene, PlatoonParameters platoon)
        {
            var root = SceneRoot("SwarmSpawners", scene);
            var kinds = new[] { typeof(AIDebug_SpawnSwarm), typeof(AIDebug_SpawnStaticSwarm), typeof(AIDebug_SpawnPatrolSwarm),
                typeof(AIDebug_SpawnObjectiveSwarm), typeof(AIDebug_SpawnHoldSwarm), typeof(AIDebug_SpawnAASwarm),
                typeof(AIDebug_SpawnHeloSwarm), typeof(AIDebug_SpawnDSArtySwarm), typeof(AIDebug_SpawnGSArtySwarm) };
            for (int i = 0; i < kinds.Length; i++)
            {
                var go = Child(root, kinds[i].Name, kinds[i]).gameObject;
                var spawner = go.GetComponent<AIDebugBase>();
                spawner.side = eSides.Red;
                spawner.commanderSlot = eCommanderSlots.Slot1;
                var at = new Vector3(-400 + i * 100, 0, 300);
                GPMapPoint Point(Vector3 pos) => GPMapPoint.MakeMapPoint(pos, 20, Color.red, go.transform);
                if (go.GetComponent<FromToPointArray>() is FromToPointArray fromTo)
                    (fromTo.from, fromTo.to) = (Point(at), Point(at + new Vector3(0, 0, -100)));
                if (go.GetComponent<SinglePointArray>() is SinglePointArray single)
                    single.point = Point(at);
                if (go.GetComponent<MultiplePointArray>() is MultiplePointArray multiple)
                    multiple.points = new List<GPMapPoint> { Point(at), Point(at + new Vector3(0, 0, -100)) };
                SceneFields.Fill(go);
                ((List<PlatoonParameters>)kinds[i].GetField("platoonParams").GetValue(spawner)).Add(platoon);
                // The anti-air swarm follows a combat swarm: it spawns once those have.
                if (spawner is AIDebug_SpawnAASwarm) spawner.delay = 1f;
                if (kinds[i].GetField("zoneSpawner") is { } zoneField)
                    zoneField.SetValue(spawner, ZoneSpawner(go, at, eSides.Blue));
            }
            root.SetActive(true);
        }

        static DebugZoneSpawner ZoneSpawner(GameObject parent, Vector3 at, eSides allegiance)
        {
            var zone = Child(parent, "DebugZoneSpawner", typeof(DebugZoneSpawner)).GetComponent<DebugZoneSpawner>();
            zone.zoneType = DebugZoneSpawner.eZoneType.Objective;
            zone.allegiance = allegiance;
            zone.onStart = false;
            zone.transform.position = at;
            return zone;
        }

        /// <summary>
        /// A time-of-day controller in the map's markup with two phases of a minute each and a
        /// blank sky material.
        /// </summary>
        static void PlaceTimeOfDay(Scene scene)
        {
            var root = SceneRoot("TimeOfDay", scene);
            var tod = Child(root, "TimeOfDay", typeof(TimeOfDayController)).GetComponent<TimeOfDayController>();
            tod.tods = new[] { "Morning", "Noon" }.Select((name, i) =>
            {
                var phase = Asset<TimeOfDayParameters>(name);
                phase.lengthInSeconds = 60;
                phase.SunElevation = 20 + 40 * i;
                phase.LightColor = phase.AmbientColor = Color.white;
                phase.LightIntensity = phase.AmbientIntensity = 1;
                return phase;
            }).ToList();
            tod.startFrom = 0;
            tod.skyBoxSourceMat = new Material((Shader)null);
            root.SetActive(true);
        }

        /// <summary>
        /// A cinematic scenario: a camera that a path mover carries along a straight two-point path
        /// over two seconds.
        /// </summary>
        static GameObject CineScenario()
        {
            var prefab = EngineLoop.CreatePrefab("CineScenario");
            var path = Child(prefab, "Path", typeof(CinemachineSmoothPath)).GetComponent<CinemachineSmoothPath>();
            path.m_Waypoints = new[] { new CinemachineSmoothPath.Waypoint { position = new Vector3(0, 50, -200) },
                new CinemachineSmoothPath.Waypoint { position = new Vector3(0, 50, 200) } };
            var mover = Child(prefab, "CineCamera", typeof(Camera), typeof(CineByPathMover)).GetComponent<CineByPathMover>();
            mover.path = path;
            mover.pathTime = 2f;
            return prefab;
        }

        /// <summary>
        /// A debug loader on its own child, pointed at the map and the mode's parameters.
        /// </summary>
        T Loader<T>(GameObject parent, GameModeParametersBase mode) where T : DebugMapLoaderBase
        {
            var loader = Add<T>(typeof(T).Name, parent);
            Set(loader, "mapDescriptor", map);
            Set(loader, "gmParameters", mode);
            return loader;
        }

        static T Setup<T>(T setup) where T : GameModeSetup
        {
            setup.advRulesData = new AdvancedRulesData();
            return setup;
        }

        /// <summary>
        /// The commander setups the mode's own parser makes from a blue player slot and, where a red
        /// force is given, a red AI slot of medium difficulty.
        /// </summary>
        static List<CombinedCmdrSetup> CmdrSetups(GameModeParametersBase mode, ForceSetupParameters blue, ForceSetupParameters red = null)
        {
            var parser = mode.guiSetupPrefab.GetComponent<GameModeSetupParserBase>();
            IncomeParameters Income(string name) => (IncomeParameters)parser.GetType().GetField(name).GetValue(parser);
            var setups = new List<CombinedCmdrSetup> { new CombinedCmdrSetup(Object.Instantiate(parser.playerSetupBase), eSides.Blue, blue, Income("playerIncome")) };
            if (red != null)
                setups.Add(new CombinedCmdrSetup(Object.Instantiate(parser.AISetupBase), eSides.Red, red, Income("aiMedIncome"),
                    new IncomeModifiers(), new AIDifficultyModifiers(eAIDifficulty.Medium)));
            return setups;
        }

        /// <summary>
        /// The developer mode: a dummy commander on each side.
        /// </summary>
        static DevGameModeParameters DevMode(ForceSetupParameters blue, ForceSetupParameters red)
        {
            var mode = Asset<DevGameModeParameters>("DevMode");
            var income = Asset<IncomeParameters>("ZeroIncome");
            mode.blueDummyAISetup = new CombinedCmdrSetup(Asset<DummySetupParameters>("BlueDummy"), eSides.Blue, blue, income);
            mode.redDummyAISetup = new CombinedCmdrSetup(Asset<DummySetupParameters>("RedDummy"), eSides.Red, red, income);
            return mode;
        }

        /// <summary>
        /// A support task force offering one platoon of land vehicles.
        /// </summary>
        TaskForceParameters SupportTaskForce(ForceSetupParameters force)
        {
            var tf = Asset<TaskForceParameters>(force.name + "Support");
            tf.TFType = eTFType.Support;
            var armor = Platoon(force.coalition + "Armor", eDisplayType.Armored);
            armor.unitParameters.unitArchetype = UnitParameters.eUnitArchetype.Land;
            tf.pltArticles.Add(new PlatoonArticle { platoonParameters = armor });
            return tf;
        }
    }
}
