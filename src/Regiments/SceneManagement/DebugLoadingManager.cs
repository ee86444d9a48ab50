/*
 * Loads debug maps automatically once the logo sequence finishes, in the editor or when allowInApp
 * is set. Depending on autoloadMode it loads one DebugMapLoaderBase, loads it and then unloads it,
 * or runs through loadersSequence. The coroutines track scene state through the sceneLoaded flag.
 * They set it via one-shot handlers that are subscribed to MapLoadingController's SceneSetUp and
 * SceneUnloaded events just before each load or unload.
 */
using meldefen.Regiments.GameModes;
using meldefen.Regiments.Menu.GUI;
using meldefen.Regiments.SaveStates;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.SceneManagement
{
    //DOC: Allows easy loading of a standalone as well as chain loading of multiple debug maps. 
    public class DebugLoadingManager : MonoBehaviour
    {
        #region Main
        public static DebugLoadingManager active { get { return ia.instance; } } private static SceneSingletonAccessor<DebugLoadingManager> ia = new SceneSingletonAccessor<DebugLoadingManager>(false); //A Multi-Scene Singleton (due to Campaign)

        public DebugMapLoaderBase debugLoader;

        //Autoload List
        public List<DebugMapLoaderBase> loadersSequence;
        public enum eAutoloadMode { None, Single, LoadUnload, Sequence }
        public eAutoloadMode autoloadMode;
        public bool allowInApp;
        /// <summary>
        /// Real-time seconds each sequenced map stays loaded before the next unload.
        /// </summary>
        public float sequenceTimeInSeconds = 3f;

        bool sceneLoaded;

        protected virtual void Awake()
        {
            // Requires LogoSequenceManager.active to exist during Awake.
            LogoSequenceManager.active.LogoSequenceFinished += LogoFinishedHandler;
        }

        protected virtual void LogoFinishedHandler()
        {
            if (allowInApp || WPUtils.isEditor)
            {
                // None is not matched by any branch, so nothing loads.
                if (autoloadMode == eAutoloadMode.Single)
                    LoadSingleScene();
                else if (autoloadMode == eAutoloadMode.LoadUnload)
                    LoadUnload();
                else if (autoloadMode == eAutoloadMode.Sequence)
                    LoadSequence();
            }
        }
        /// <summary>
        /// None counts as a single load here even though nothing is loaded for it.
        /// </summary>
        bool isSingleLoad { get { return autoloadMode == eAutoloadMode.Single || autoloadMode == eAutoloadMode.LoadUnload || autoloadMode == eAutoloadMode.None; } }
        bool isMultiLoad { get { return autoloadMode == eAutoloadMode.Sequence; } }

        #endregion

        #region Load Methods
        void LoadSingleScene()
        {
            debugLoader.Load();
        }

        void LoadUnload()
        {
            StartCoroutine(LoadUnloadCoroutine());
        }

        void LoadSequence()
        {
            StartCoroutine(LoadSequenceCoroutine());
        }

        IEnumerator LoadUnloadCoroutine()
        {
            //Load 
            sceneLoaded = false;
            // Subscribed before Load is called so a set-up event raised during loading is not
            // missed.
            MapLoadingController.SceneSetUp += SceneSetUpHandler;
            debugLoader.Load();

            while (!sceneLoaded)
            {
                yield return null;
            }
            // Real-time waits keep running even when the game is paused.
            yield return new WaitForSecondsRealtime(1f); // Requisite delays for things like loading settings
                                                         //Unload
            MapLoadingController.SceneUnloaded += SceneUnloadedHandler;
            MapLoadingController.active.UnloadActiveScene();
            // Waits until SceneUnloadedHandler clears the flag.
            while (sceneLoaded)
            {
                yield return null;
            }
            yield return new WaitForSecondsRealtime(1f);

        }

        IEnumerator LoadSequenceCoroutine()
        {
            for (int ii = 0; ii < loadersSequence.Count; ii++)
            {
                //Load 
                sceneLoaded = false;
                MapLoadingController.SceneSetUp += SceneSetUpHandler;
                loadersSequence[ii].Load();

                while (!sceneLoaded)
                {
                    yield return null;
                }
                yield return new WaitForSecondsRealtime(1f); // Requisite delays for things like loading settings

                //Don't stay paused between settings
                PauseManager.active.Unpause(false);
                yield return new WaitForSecondsRealtime(sequenceTimeInSeconds);

                //Unload --not last load 
                if (ii != loadersSequence.Count - 1)
                {
                    MapLoadingController.SceneUnloaded += SceneUnloadedHandler;
                    MapLoadingController.active.UnloadActiveScene();
                    while (sceneLoaded)
                    {
                        yield return null;
                    }
                    yield return new WaitForSecondsRealtime(1f);
                }
            }
        }
        #endregion

        #region Helpers
        void SceneSetUpHandler()
        {
            sceneLoaded = true;

            // Each handler removes itself, so every subscription fires at most once and repeated
            // loads don't stack handlers.
            MapLoadingController.SceneSetUp -= SceneSetUpHandler;
        }

        void SceneUnloadedHandler()
        {
            sceneLoaded = false;

            MapLoadingController.SceneUnloaded -= SceneUnloadedHandler;
        }
        #endregion
    }

    /// <summary>
    /// Base for every map loader DebugLoadingManager can run. Load must start a map load, and the
    /// manager then waits for MapLoadingController.SceneSetUp.
    /// </summary>
    public abstract class DebugMapLoaderBase : MonoBehaviour
    {
        public abstract void Load();
    }
}
