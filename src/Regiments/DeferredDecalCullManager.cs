using System;
using System.Collections;
using System.Collections.Generic;
using meldefen.Regiments.Cameras;
using UnityEngine;

namespace meldefen.Regiments
{
    /// Component that handles culling old and potentially many decals that are created when a Structure is hit by an explosion.
    /// There are two types of decals (craters, wrecks) and both need to be culled at some point in the back.
    /// The culling has to happen when a decal out of view and after a certain amount of time.
    /// ---------------------------------------------
    public class DeferredDecalCullManager : SceneBehaviour
    {
        // The singleton-like access pattern to this component
        public static DeferredDecalCullManager active => ia.instance;
        /// <summary>
        /// Scene singleton accessor for this component.
        /// </summary>
        private static SceneSingletonAccessor<DeferredDecalCullManager> ia = new SceneSingletonAccessor<DeferredDecalCullManager>();
        //--------------------------------------

        // Whether this manager is supposed to cull decals in "fast" mode (in debug for example).
        private bool debug_FastCull;

        // The lists of all tracked decals that can be culled once they are not visible and are old enough
        public List<DecalRecord> craters;
        public List<DecalRecord> wrecks;

        //Cached references
        private RegimentsCameraController regCamera; // The camera (cached ref)
        private Transform folder; // The folder that holds all spawned decals (cached ref)

        protected override void Awake()
        {
            base.Awake();
            // Initial capacities only; the lists can still grow beyond them.
            craters = new List<DecalRecord>(2500);
            wrecks = new List<DecalRecord>(350);
        }

        protected override void OnSceneSetUp()
        {
            base.OnSceneSetUp();

            regCamera = RegimentsCameraController.active;
            // All decals are parented under the wreck pieces marker object.
            folder = StructMarkerManager.GetGO(eStructureMarkers.WreckPieces).transform;

            //Start coroutines
            StartCoroutine(ClearCoroutine(craters, new int[3] { 1500, 1000, 500 }, 360f));
            // Limits are indexed by the LOD level, so LODLevel must stay in 0..2. For example, at
            // level 0 craters start culling from 1500 records and must be older than 360 seconds.
            StartCoroutine(ClearCoroutine(wrecks, new int[3] { 250, 150, 100 }, 480f));
        }

        protected override void OnSceneUnloading()
        {
            base.OnSceneUnloading();
            // Stops both cull loops so they do not touch records after the scene unloads.
            StopAllCoroutines();
        }

        protected override void SceneUpdate()
        {
            base.SceneUpdate();

            //Iterate and update the timer for all active decals
            for (int i = 0; i < craters.Count; i++)
            {
                // Ages grow every frame, including while decals are on screen; visibility is
                // checked only at cull time.
                craters[i].timeAlive += Time.deltaTime;
            }

            //Iterate and update the timer for all active decals
            for (int i = 0; i < wrecks.Count; i++)
            {
                wrecks[i].timeAlive += Time.deltaTime;
            }
        }

        /// <summary>
        /// Add a crater decal (and track it).
        /// </summary>
        /// <param name="decalPrefab"></param>
        /// <param name="position"></param>
        /// <returns></returns>
        public GameObject AddCrater(GameObject decalPrefab, Vector3 position)
        {
            GameObject coreGO = PoolsManager.Instantiate(decalPrefab, position, WPUtils.RandomHorizontalRotation(), folder);
           

            // The prefab's instance ID is stored so the instance can be returned to the matching
            // pool.
            craters.Add(new DecalRecord(decalPrefab.GetInstanceID(), coreGO));

            return coreGO;
        }

        /// <summary>
        /// Add a wreck decal (and track it).
        /// </summary>
        /// <param name="decalPrefab"></param>
        /// <param name="position"></param>
        /// <returns></returns>
        public GameObject AddWreck(GameObject decalPrefab, Vector3 position)
        {
            GameObject coreGO = PoolsManager.Instantiate(decalPrefab, position, WPUtils.RandomHorizontalRotation(), folder);
          
            wrecks.Add(new DecalRecord(decalPrefab.GetInstanceID(), coreGO));

            return coreGO;
        }

        /// <summary>
        /// The coroutine that iterates through all tracked decals and culls the ones allowed to be culled (if too many decals).
        /// Uses "LODLevel" as level of quality to decide how many decals are allowed to be present in the scene.
        /// </summary>
        /// <param name="records">The records (craters/wrecks).</param>
        /// <param name="limits">The limit on decals to cull (individually for levels).</param>
        /// <param name="timeLimit">The limit on the decal's lifetime.</param>
        /// <returns></returns>
        IEnumerator ClearCoroutine(List<DecalRecord> records, int[] limits, float timeLimit)
        {
            // Cached to avoid allocating a new wait every 0.2 second pass.
            WaitForSeconds wfs = new WaitForSeconds(0.2f);
            int iterCounter = 0;
            int checkPassCount = 1000; //how many items to check per cycle

            while (true)
            {
                //Check if we have to cull decals depending on the limit specified in the settings
                int limit = debug_FastCull ? 3 : limits[SettingsManager.active.videoSettings.LODLevel];
                // Nothing is culled until the count reaches the limit, and then at most one decal
                // per pass.
                if (records.Count >= limit)
                {
                    int checkCount = Mathf.Min(records.Count, checkPassCount);

                    //Iterate through a subset of the total number of decals
                    for (int i = 0; i < checkCount; i++)
                    {
                        //Increment counter, modulo-checked to the range of the records
                        iterCounter = (iterCounter + 1) % records.Count;
                        // Index 0 is always skipped after increment, so the first record is never
                        // culled by this loop.
                        if (iterCounter <= 0) { continue; }

                        DecalRecord r = records[iterCounter];
                        //Find the time duration that should expire before this decal is culled
                        float timeCheck = debug_FastCull ? 1f : timeLimit;
                        //Check if that time has passed since the decal was placed, and the the decal is not currently visible (in view of the camera)
                        if (r.timeAlive >= timeCheck && !isVisible(r.coreGO.transform.position))
                        {
                            // Removal shifts later records down, which is why the scan restarts
                            // from a random index.
                            records.RemoveAt(iterCounter); //Remove the record from the records pool so we don't access it again
                            PoolsManager.ReleaseInstance(r.prefabID, r.coreGO); //Cull the GO
                            iterCounter = UnityEngine.Random.Range(0, records.Count); //Reset the search position in the records (randomize start)
                            // The random short wait spreads releases over frames instead of
                            // releasing in bursts.
                            yield return new WaitForSeconds(UnityEngine.Random.Range(0.05f, 0.1f)); //Wait a random wait period in seconds
                            break;
                        }
                    }
                }

                yield return wfs;
            }
        }

        /// <summary>
        /// Check if the decal is visible on the screen
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        private bool isVisible(Vector3 pos)
        {
            // Distance is measured to the camera's desired position, not its current one.
            float dist = pos.DistTo(regCamera.desiredPosition);

            // Decals farther than 750 units count as invisible even when inside the frustum.
            return  dist < 750f && regCamera.IsInFrustrum(pos, 10f);
        }

        /// <summary>
        /// Wrapper for a managed decal record.
        /// </summary>
        public class DecalRecord
        {
            public int prefabID; // Reference id to the prefab (used for culling)
            public GameObject coreGO; // Reference to the spawned GameObject (used for culling)
            public float timeAlive; //How long it has been in the world

            public DecalRecord(int prefabID, GameObject go)
            {
                this.prefabID = prefabID;
                this.coreGO = go;
            }
        }
    }
}
