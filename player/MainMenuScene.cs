using System;
using System.Collections.Generic;
using System.Linq;
using meldefen.Fadeables;
using meldefen.Localization;
using meldefen.Regiments;
using meldefen.Regiments.Menu;
using meldefen.Regiments.Audio;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Zones;
using meldefen.Regiments.GUI;
using meldefen.Regiments.Menu.GUI;
using meldefen.Regiments.Menu.GUI.SettingsMenu;
using meldefen.Regiments.SceneManagement;
using meldefen.Regiments.Steam;
using TMPro;
using UnityEngine;

namespace meldefen.Player
{
    /// <summary>
    /// The objects that the first scene, ServScene_MainMenu, holds, with the fields the scene sets.
    /// Unity would load them from the scene file; here they are made in code, inactive until their
    /// fields are set, as a loaded scene wakes its objects.
    /// </summary>
    public partial class MainMenuScene
    {
        public const string SceneName = "ServScene_MainMenu";

        public GameObject root;
        public SteamManager steamManager;
        public MapLoadingController mapLoadingController;
        public LogoSequenceManager logoSequence;
        public Dictionary<eCanvasMarkers, FadeGroup> menuGroups = new Dictionary<eCanvasMarkers, FadeGroup>();

        /// <summary>
        /// Builds the scene; configure runs on the scene's objects before they wake (a test uses it
        /// to set SteamManager's own DISABLE_STEAMSTUFF).
        /// </summary>
        public static MainMenuScene Build(Action<MainMenuScene> configure = null)
        {
            var scene = new MainMenuScene();
            scene.Make();
            configure?.Invoke(scene);
            SceneFields.Fill(scene.root);
            scene.root.SetActive(true);
            return scene;
        }

        void Make()
        {
            UnityEngine.SceneManagement.SceneManager.SetActiveScene(
                UnityEngine.SceneManagement.SceneManager.CreateScene(SceneName));
            root = new GameObject(SceneName);
            root.SetActive(false);

            // First in the scene, as its script order puts it: its OnEnable makes the scene events
            // that the other managers subscribe to in their Awake.
            mapLoadingController = Add<MapLoadingController>("MapLoadingController");
            // The game's managers, made in each session's infrastructure.
            mapLoadingController.gameManager = EngineLoop.CreatePrefab("GameManager",
                typeof(GameController), typeof(InputStateController), typeof(PlatoonEvents),
                typeof(CommandersManager), typeof(CommanderFactory), typeof(MapZoneFactory));
            foreach (var field in typeof(MapZoneFactory).GetFields().Where(f => f.FieldType == typeof(GameObject)))
                field.SetValue(mapLoadingController.gameManager.GetComponent<MapZoneFactory>(),
                    EngineLoop.CreatePrefab(field.Name, typeof(RectTransform)));
            mapLoadingController.soundManager = EngineLoop.CreatePrefab("SoundManager");

            Add<MBCoroutineManager>("MBCoroutineManager");
            Add<MBUpdateManager>("MBUpdateManager");
            Add<TimerManager>("TimerManager");
            Add<StructMarkerManager>("StructMarkerManager");

            steamManager = Add<SteamManager>("SteamManager");
            Add<GLOBALOVERRIDES>("GLOBALOVERRIDES");
            Add<SettingsManager>("SettingsManager");
            Add<LocalizationManager>("LocalizationManager").LOAD_FROM_STEAMINGASSETS = true;
            Add<AudioVolumeManager>("AudioVolumeManager");

            Add<FadeGroupMarkerManager>("FadeGroupMarkerManager");
            Add<FadeGroupTransitionManager>("FadeGroupTransitionManager");
            MakeSaveManagers();
            foreach (eCanvasMarkers marker in new[] { eCanvasMarkers.MainMenu, eCanvasMarkers.Skirmish })
                menuGroups[marker] = MakeFadeGroup(marker);

            logoSequence = Add<LogoSequenceManager>("LogoSequenceManager");
            logoSequence.canvasToTransition = eCanvasMarkers.MainMenu;
            logoSequence.canvasesToDisplay = new List<IndependentFadeableCanvasGroup> { AddCanvasGroup("Logo") };
            logoSequence.blackBkg = AddCanvasGroup("BlackBackground");

            var cursor = Add<CursorController>("CursorController");
            cursor.cursorGO = Child(cursor.gameObject, "Cursor").gameObject;

            MakeSkirmishMenu();
            MakeBattle();
            MakeMenus();
            MakeSession();
            MakeTacAids();
            MakeEngineering();
            MakeDebugTools();
            MakeCampaignMenu();
            MakeTutorialMenu();

            Add<MainMenuScreenGroupManager>("MainMenuScreenGroupManager").groupsToDisableDuringPlay =
                new List<GameObject> { menuGroups[eCanvasMarkers.MainMenu].gameObject };
            MakeProcOpMenu();
            MakeModeDebugLoaders();
            MakeShowrooms();
        }

        T Add<T>(string name, GameObject parent = null) where T : Component => (T)Add(typeof(T), name, parent);

        Component Add(Type type, string name, GameObject parent = null)
        {
            return Child(parent ?? root, name).gameObject.AddComponent(type);
        }

        /// <summary>
        /// A prefab asset holding the component on a child, as the UI element prefabs do.
        /// </summary>
        static GameObject Prefab<T>(string name, params Type[] alongside) where T : Component
        {
            var prefab = EngineLoop.CreatePrefab(name, typeof(RectTransform));
            Child(prefab, typeof(T).Name, alongside).gameObject.AddComponent<T>();
            SceneFields.Fill(prefab);
            return prefab;
        }

        IndependentFadeableCanvasGroup AddCanvasGroup(string name)
        {
            return Child(root, name, typeof(CanvasGroup)).gameObject.AddComponent<IndependentFadeableCanvasGroup>();
        }

        FadeGroup MakeFadeGroup(eCanvasMarkers marker)
        {
            var go = Child(root, marker + "Group", typeof(CanvasGroup)).gameObject;
            var group = go.AddComponent<FadeGroup>();
            go.AddComponent<FadeGroupMarker>().markerType = marker;
            go.AddComponent<FadeableCanvasGroup>();
            return group;
        }
    }
}
