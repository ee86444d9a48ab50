/*
 * Drives map loading and unloading and the lifecycle hooks of registered SceneBehaviours. LoadMap
 * picks an atmosphere and starts SceneLoadingCoroutine. That coroutine records the active map and
 * mode, loads the markup and generated-content scenes additively, and builds core objects and the
 * game mode. It raises SceneLoading, SceneActivated, SceneSetUp and ScenePostSetUp in turn, and
 * the last three also call the matching hook on each registered behaviour, with progress steps 0
 * to 5 between phases. SceneUnloadingCoroutine clears state, unloads both scenes and releases
 * unused assets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using meldefen.Localization;
using meldefen.Regiments.Atmospehrics;
using meldefen.Regiments.GameModes;
using meldefen.Regiments.Menu.GUI.SkirmishMenu;
using Unity.Profiling;
using UnityEngine;
using UnityEngine.SceneManagement;
using Debug = UnityEngine.Debug;

namespace meldefen.Regiments.SceneManagement
{
    [ExecuteInEditMode]
    /// <summary>
    /// This central controller manages
    /// 1. game/work scene creation and destruction
    /// 2. all scene behaviours
    /// This serves as an easy way to deal with dependencies between these game objects.
    /// </summary>
    public class MapLoadingController : MonoBehaviour
    {
        private static SingletonAccessor<MapLoadingController> ia =
            new SingletonAccessor<MapLoadingController>(false);

        public static MapLoadingController active => ia.instance;

        [Header("Core Elements")] public GameObject gameManager;
        public GameObject soundManager;

        /// <summary>
        /// Static lists shared by all instances; they exist only once PrepareStuff, called from
        /// OnEnable, has created them.
        /// </summary>
        public static EventList<Action> SessionStarted;
        public static EventList<Action> SceneLoading;
        public static EventList<Action> SceneActivated;
        public static EventList<Action> SceneSetUp;
        public static EventList<Action> ScenePostSetUp;
        /// <summary>
        /// Raised every frame from Update while isSetupComplete is true, not just once.
        /// </summary>
        public static EventList<Action> SceneSetUpOrLater; //SceneSetUp + future sets that were activated later
        public static EventList<Action> SceneUnloading;
        public static EventList<Action> SceneUnloaded;
        /// <summary>
        /// Carries the step index from MakeStep, 0 through 5 per load.
        /// </summary>
        public static EventList<Action<int>> ProgressStep;

        /// <summary>
        /// Set before SceneLoading fires so its handlers can read them; unloading nulls the scene,
        /// setup and parameters but leaves activeAtmo.
        /// </summary>
        public MapDescriptor activeScene { get; protected set; }
        public AtmosphereParameters activeAtmo { get; set; }
        public GameModeSetup activeGMSetup { get; protected set; }
        public GameModeParametersBase activeGMParameters { get; protected set; }

        /// <summary>
        /// isSetupComplete turns true after the setup hooks and gates Update and EnsureSetup;
        /// unloading resets it and isPostSetupComplete. isUnloadingComplete turns true only when an
        /// unload fully ends.
        /// </summary>
        public bool isSetupComplete { get; protected set; }
        public bool isInScene { get; protected set; }
        public bool isPostSetupComplete { get; protected set; }
        public bool isUnloadingComplete { get; protected set; }
        public bool isUnloading { get; protected set; }

        /// <summary>
        /// Scan loops walk every slot up to capacity and skip unoccupied ones, so their cost
        /// follows the capacity set in Awake, not the number registered.
        /// </summary>
        private FastList<SceneBehaviour> sceneBehaviours;
        private FastList<SceneBehaviour> updatingSceneBehs;
        private List<string> debugSceneBehNames;
        private int sceneBehIDCounter;
        /// <summary>
        /// Blocks a second LoadMap; set when the load coroutine starts and cleared only when it
        /// ends.
        /// </summary>
        private bool isSceneBeingLoaded;

        protected static readonly ProfilerMarker RemoveSceneBehMarker =
            new ProfilerMarker("MapLoadingManager.RemoveSceneBeh");

        protected static readonly ProfilerMarker RemoveUpdatingBehMarker =
            new ProfilerMarker("MapLoadingManager.RemoveUpdatingBeh");

        private void Awake()
        {
            sceneBehaviours = new FastList<SceneBehaviour>(80000);
            updatingSceneBehs = new FastList<SceneBehaviour>(40000);
            debugSceneBehNames = new List<string>(2000);
            enabled = true;
        }

        private void OnEnable()
        {
            PrepareStuff();
        }

        public static void PrepareStuff()
        {
            // Checking one list suffices because all nine are created together right here.
            if (SessionStarted.isNull())
            {
                SessionStarted = new EventList<Action>();
                SceneLoading = new EventList<Action>();
                SceneActivated = new EventList<Action>();
                SceneSetUp = new EventList<Action>();
                ScenePostSetUp = new EventList<Action>();
                SceneSetUpOrLater = new EventList<Action>();
                SceneUnloading = new EventList<Action>();
                SceneUnloaded = new EventList<Action>();
                ProgressStep = new EventList<Action<int>>();
            }
        }

        private void Start()
        {
            OnSessionStart();
        }

        // Update is called once per frame
        private void Update()
        {
            // After setup, each frame raises SceneSetUpOrLater and then calls OnUpdate on each
            // occupied slot of the update list.
            if (isSetupComplete)
            {
                OnSceneSetupOrLater();
                for (var i = 0; i < updatingSceneBehs.capacity; i++)
                    if (updatingSceneBehs.array[i].isOccupied)
                        updatingSceneBehs.array[i].item.OnUpdate();
            }
        }

        /// <summary>
        /// Ignored while a load runs. Without an atmosphere it takes the first of mapDesc.atmoses
        /// when debug_UseFirstAtmoByDefault is set, else a random skirmishSelectable one; for
        /// atmoses [A unselectable, B selectable] that is A with the flag and B without it.
        /// </summary>
        public void LoadMap(MapDescriptor mapDesc,
            GameModeParametersBase gmParams,
            GameModeSetup gmSetup,
            AtmosphereParameters atmo = null)
        {
            if (isSceneBeingLoaded)
                return;

            var filteredAtmos = mapDesc.atmoses.Where(a => a.skirmishSelectable).ToList();
            if (atmo == null)
                atmo = mapDesc.debug_UseFirstAtmoByDefault
                    ? mapDesc.atmoses.First()
                    : filteredAtmos.GetRandom();

            // The coroutine runs up to its first yield inside this call, so isSceneBeingLoaded is
            // already true when LoadMap returns.
            StartCoroutine(SceneLoadingCoroutine(mapDesc, gmParams, gmSetup, atmo));
        }

        public Coroutine UnloadActiveScene()
        {
            return StartCoroutine(SceneUnloadingCoroutine());
        }

        private IEnumerator SceneLoadingCoroutine(MapDescriptor mapDesc,
            GameModeParametersBase gmParams,
            GameModeSetup gmSetup,
            AtmosphereParameters atmo)
        {
            isSceneBeingLoaded = true;

            string warfareDescr = "";
            var wg = gmSetup as WarfareGameModeSetup;
            if (wg != null)
                warfareDescr = $" {wg.campDesc} + Stage {wg.stageDesc} + Phase: {wg.phaseID} ";

            var sw = new DebugStopwatch("", DebugStopwatch.StopwatchMode.Seconds);
            Debug.Log($"Loading MapDescriptor {mapDesc.name}, scene {mapDesc.internalName}\n" +
                      $"GameMode {gmParams.name}{warfareDescr}\n" +
                      $"AtmosphereParameters {atmo.name}");

            sw.StartMeasure("Scene Loading");

            // Published first because SceneLoading handlers such as MapLoadingProgress read
            // activeScene and activeGMParameters.
            activeScene = mapDesc;
            isInScene = true;
            activeGMSetup = gmSetup;
            activeGMParameters = gmParams;
            activeAtmo = atmo;
            OnSceneLoading();
            gmSetup.OnPostSceneLoading(mapDesc, gmParams);

            // Realtime waits ignore Time.timeScale, so a paused game does not stall loading.
            yield return new WaitForSecondsRealtime(0.5f);

            // 1st part, loading of scene assets
            yield return MakeStep(0);

            // Both scenes load additively in parallel: internalName for the markup and
            // genResultName for generated content, e.g. Valley and Valley_GenResults.
            var mapOp = SceneManager.LoadSceneAsync(activeScene.internalName,
                LoadSceneMode.Additive);

            var mapOp2 = SceneManager.LoadSceneAsync(activeScene.genResultName,
                LoadSceneMode.Additive);

            mapOp.allowSceneActivation = true;
            mapOp2.allowSceneActivation = true;
            while (!mapOp.isDone || !mapOp2.isDone)
                yield return null;

            // With the markup scene active, objects created afterwards, such as the infrastructure
            // root, are placed in it.
            SceneManager.SetActiveScene(activeScene.GetMarkupSceneObject());

            yield return null;

            // 2nd part, initialization of properties
            yield return MakeStep(1);

            GameQueries.Clear();
            InstantiateCoreElements();
            GameController.active.SetParameters(mapDesc, gmParams, gmSetup);

            sw.StartMeasure("OnSceneActive");
            OnSceneActive();

            yield return new WaitForSecondsRealtime(1);
            yield return MakeStep(2);

            sw.StartMeasure("Game Mode");
            GameModeFactoryBase factory;
            // The factory returned through the out parameter is kept across the yields for its
            // OnPostSceneSetup call below.
            var gm = gmParams.MakeGameMode(gmSetup, out factory);
            GameController.active.OnGameModeEstabilished(gm);

            yield return MakeStep(3);

            sw.StartMeasure("OnSceneSetup");
            OnSceneSetup();

            yield return MakeStep(4);

            // These post-setup calls run after the behaviours' setup hooks and before
            // isSetupComplete turns true.
            gmSetup.OnPostSceneSetup(mapDesc, gmParams);
            InputStateController.active.EarlySetup();
            factory.OnPostSceneSetup();

            isSetupComplete = true;

            yield return MakeStep(5);

            OnScenePostSetup();
            isPostSetupComplete = true;

            yield return null;
            sw.StopAndReport();

            isSceneBeingLoaded = false;
        }

        /// <summary>
        /// Raises ProgressStep, then hands back a 0.2 s realtime wait, so each reported step is
        /// followed by a pause.
        /// </summary>
        private WaitForSecondsRealtime MakeStep(int val)
        {
            OnProgressStep(val);
            return new WaitForSecondsRealtime(0.2f);
        }


        /// <summary>
        /// IDs come from a counter that only increases, so they are not reused.
        /// </summary>
        public void Register(SceneBehaviour scenBeh, bool receiveUpdates, out int sceneBehID)
        {
            sceneBehID = sceneBehIDCounter++;
            sceneBehaviours.Add(scenBeh);
            if (receiveUpdates)
                updatingSceneBehs.Add(scenBeh);
        }

        /// <summary>
        /// No effect before isSetupComplete; after it, a behaviour gets whichever of its setup and
        /// post-setup hooks it has not done yet, setup first.
        /// </summary>
        public void EnsureSetup(SceneBehaviour scenBeh)
        {
            if (!scenBeh.isSetUpDone && isSetupComplete)
                scenBeh.InvokeSceneSetUp();

            if (!scenBeh.isPostSetUpDone && isSetupComplete)
                scenBeh.InvokeScenePostSetUp();
        }

        /// <summary>
        /// Removes by reference and ignores sceneBehID; receiveUpdates must match the value passed
        /// to Register, since only it decides whether the update list is touched.
        /// </summary>
        public void Unregister(SceneBehaviour scenBeh, bool receiveUpdates, int sceneBehID)
        {
            sceneBehaviours.Remove(scenBeh);
            if (receiveUpdates)
                updatingSceneBehs.Remove(scenBeh);
        }

        public void RestartSkirmish()
        {
            StartCoroutine(RestartSkirmishCoroutine());
        }

        /// <summary>
        /// Captures map, setup and parameters before EndSession, waits for isUnloadingComplete,
        /// then loads the same map and mode; no atmosphere is passed, so LoadMap picks one again.
        /// </summary>
        private IEnumerator RestartSkirmishCoroutine()
        {
            yield return new WaitForSecondsRealtime(0.5f);
            var mapDesc = GameController.active.mapDesc;
            var gmSetup = GameController.active.gmSetup;
            var gmParams = GameController.active.gmParams;
            GameController.active.EndSession(eSessionEndType.EarlyExit);
            yield return null;
            while (!active.isUnloadingComplete)
                yield return null;

            active.LoadMap(mapDesc, gmParams, gmSetup);
        }

        /// <summary>
        /// The root starts inactive so StructMarker.markerType is set before the component's Awake
        /// and OnEnable run on activation; both prefabs are then attached to that
        /// GameInfrastructure structure.
        /// </summary>
        protected virtual void InstantiateCoreElements()
        {
            var go = new GameObject("___Game Infrastructure");
            go.SetActive(false);
            go.AddComponent<StructMarker>().markerType = eStructureMarkers.GameInfrastructure;
            go.SetActive(true);

            WPUtils.InstantiateAndAttachToStructure(gameManager, eStructureMarkers.GameInfrastructure);
            WPUtils.InstantiateAndAttachToStructure(soundManager, eStructureMarkers.GameInfrastructure);
        }

        protected virtual eSides FindPlayerSide(List<Commanders.CombinedCmdrSetup> cmdrSetups)
        {
            return cmdrSetups.Find(s => s.cmdrSetup is Commanders.PlayerSetupParameters).side;
        }

        /// <summary>
        /// Setup flags drop before SceneUnloading fires, halting Update and EnsureSetup at once;
        /// state is cleared right after the unload calls start, before they finish.
        /// </summary>
        private IEnumerator SceneUnloadingCoroutine()
        {
            isUnloading = true;
            isUnloadingComplete = false;

            isSetupComplete = false;
            isPostSetupComplete = false;

            OnSceneUnloading();

            var asyncOp = SceneManager.UnloadSceneAsync(activeScene.internalName);
            var asyncOp2 = SceneManager.UnloadSceneAsync(activeScene.genResultName);
            activeScene = null;
            isInScene = false;
            activeGMParameters = null;
            activeGMSetup = null;
            while (!asyncOp.isDone || !asyncOp2.isDone)
                yield return null;

            // The main menu service scene, found by name, becomes active before SceneUnloaded
            // fires.
            SceneManager.SetActiveScene(SceneManager.GetSceneByName("ServScene_MainMenu"));

            OnSceneUnloaded();

            // Unused assets are released in two awaited passes, then a garbage collection runs
            // before completion is flagged.
            var unloadAsyncOp = Resources.UnloadUnusedAssets();

            while (!unloadAsyncOp.isDone)
                yield return null;

            var unloadOp = Resources.UnloadUnusedAssets();

            while (!unloadOp.isDone)
                yield return null;

            System.GC.Collect();

            isUnloadingComplete = true;
            isUnloading = false;
        }


        protected virtual void OnProgressStep(int value)
        {
            ProgressStep.Invoke(value);
        }

        protected virtual void OnSessionStart()
        {
            SessionStarted.Invoke();
        }

        protected virtual void OnSceneLoading()
        {
            SceneLoading.Invoke();
        }

        /// <summary>
        /// Static event first, then InvokeSceneActivated on each occupied slot; the setup,
        /// post-setup, unloading and unloaded methods below follow the same pattern.
        /// </summary>
        protected virtual void OnSceneActive()
        {
            SceneActivated.Invoke();
            for (var i = 0; i < sceneBehaviours.capacity; i++)
                if (sceneBehaviours.array[i].isOccupied)
                    sceneBehaviours.array[i].item.InvokeSceneActivated();
        }

        protected virtual void OnSceneSetup()
        {
            SceneSetUp.Invoke();
            for (var i = 0; i < sceneBehaviours.capacity; i++)
                if (sceneBehaviours.array[i].isOccupied)
                    sceneBehaviours.array[i].item.InvokeSceneSetUp();
        }

        protected virtual void OnScenePostSetup()
        {
            ScenePostSetUp.Invoke();
            for (var i = 0; i < sceneBehaviours.capacity; i++)
                if (sceneBehaviours.array[i].isOccupied)
                    sceneBehaviours.array[i].item.InvokeScenePostSetUp();
        }

        protected virtual void OnSceneSetupOrLater()
        {
            SceneSetUpOrLater.Invoke();
        }

        protected virtual void OnSceneUnloading()
        {
            SceneUnloading.Invoke();
            for (var i = 0; i < sceneBehaviours.capacity; i++)
                if (sceneBehaviours.array[i].isOccupied)
                    sceneBehaviours.array[i].item.InvokeSceneUnloading();
        }

        protected virtual void OnSceneUnloaded()
        {
            SceneUnloaded.Invoke();
            for (var i = 0; i < sceneBehaviours.capacity; i++)
                if (sceneBehaviours.array[i].isOccupied)
                    sceneBehaviours.array[i].item.InvokeSceneUnloaded();
        }
    }
}
