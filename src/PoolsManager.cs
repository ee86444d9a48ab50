/*
 * Scene-wide pool manager that extends the base list of prefab pools with four typed component
 * pools and static entry points. Instantiate finds a pool by the prefab's instance ID, creates a
 * 10-instance pool on a miss, and claims an instance from it. ReleaseInstance routes an instance
 * back by source ID and destroys it when no pool matches. The prewarm methods size pools from a
 * platoon's rig templates before spawning. Every static member goes through active, so a manager
 * must have run Awake before any of them are called.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using meldefen.Pools;
using meldefen.Regiments;
using meldefen.Regiments.GUI.WorldGUI;
using meldefen.Regiments.Dismounts;
using meldefen.Regiments.Dismounts.Rigging;
using meldefen.Regiments.Units.Rigging;
using meldefen.Regiments.Units;

namespace meldefen {
    public class PoolsManager : PoolsManagerBase
    {
        /// <summary>
        /// Assigned in Awake, so whichever manager awakes last becomes active.
        /// </summary>
        public static PoolsManager active;
        [HideInInspector]
        public ComponentPoolsManager<ProjectileCore> projectilesPool;
        [HideInInspector]
        public ComponentPoolsManager<FloatingMessage> floatMessagesPool;
        [HideInInspector]
        public ComponentPoolsManager<DeadBoidController> deadBoidPool;
        [HideInInspector]
        public ComponentPoolsManager<FollowTransform> shotsPool;

        protected override void Awake()
        {
            base.Awake();
            active = this;
            projectilesPool = new ComponentPoolsManager<ProjectileCore>();
            floatMessagesPool = new ComponentPoolsManager<FloatingMessage>();
            deadBoidPool = new ComponentPoolsManager<DeadBoidController>();
            shotsPool = new ComponentPoolsManager<FollowTransform>();
        }

        protected override void OnSceneUnloading()
        {
            base.OnSceneUnloading();
            // Only the base prefab pools have folders destroyed here; the four typed pools are
            // only cleared.
            foreach (var pool in pools)
            {
                Destroy(pool.poolFolder);
            }
            projectilesPool.Clear();
            floatMessagesPool.Clear();
            deadBoidPool.Clear();
            shotsPool.Clear();
            // Clearing the list afterwards means later lookups miss, and releases then fall back
            // to Destroy.
            pools.Clear();
        }

        public static GameObject Instantiate(GameObject prefab, Transform parent = null, bool instantiateInWorldSpace = true)
        {
            // Forwards to the full overload with the world origin and identity rotation.
            return Instantiate(prefab, Vector3.zero, Quaternion.identity, parent, instantiateInWorldSpace);
        }
        public static GameObject Instantiate(GameObject prefab, Vector3 position, Quaternion rotation, Transform parent = null, bool instantiateInWorldSpace = true)
        {
            var pool = active.FindSpecificPool(prefab);
            if (pool == null)
            {
                if (GLOBALOVERRIDES.AreDebugActionsAllowed)
                { Debug.Log("Pool Miss - " + prefab.name); }
                // A miss builds a pool of 10 on the spot; the log line appears only when debug
                // actions are allowed.
                pool = active.InitializePool(prefab, 10);
            }
            return pool.ClaimInstance(position, rotation, parent, instantiateInWorldSpace);
        }

        public static void ReleaseInstance(GameObject prefab, GameObject instance)
        {
            // Uses the prefab's instance ID, the same key FindSpecificPool compares against keyID.
            ReleaseInstance(prefab.GetInstanceID(), instance);
        }
        public static void ReleaseInstance(GameObject instance)
        {
            var iid = instance.GetComponent<InstanceIDComponent>();
            // An instance without an InstanceIDComponent cannot be traced to a pool, so it is
            // destroyed.
            if (iid == null)
            { Destroy(instance); return; }
            ReleaseInstance(iid.sourceID, instance);
        }
        public static void ReleaseInstance(int sourceId, GameObject instance)
        {
            var pool = active.FindSpecificPool(sourceId);
            if (pool != null)
            { pool.ReleaseInstance(instance); }
            else
            { Destroy(instance); }
        }

        public enum eComponentPool
        {
            Projectiles,
            FloatMsg,
            DeadBoid,
            Shots
        }

        public static void ReleaseFolderContents(GameObject folder)
        {
            ReleaseFolderContents(folder.transform);
        }
        /// <summary>
        /// Releases every InstanceIDComponent holder found under the folder, including the folder
        /// itself if it has one, then calls ClearChildren on what remains.
        /// </summary>
        public static void ReleaseFolderContents(Transform folder)
        {
            var instanceIDs = folder.GetComponentsInChildren<InstanceIDComponent>();
            foreach (var iid in instanceIDs)
            {
                ReleaseInstance(iid.sourceID, iid.gameObject);
            }
            folder.ClearChildren();
        }

        /// <summary>
        /// Does nothing when the unit has no visual rig. With expandPoolsAdditively set, each call
        /// adds maxUnitCount more instances. Otherwise a pool grows only up to max(ensureCount,
        /// maxUnitCount): with ensureCount 5 and maxUnitCount 12, a pool of 8 grows by 4.
        /// </summary>
        public static void PrewarmPlatoon(PlatoonParameters pltParams, bool expandPoolsAdditively = false, int ensureCount = 0)
        {
            var unitRig = pltParams.unitParameters.visualRig;
            if (unitRig == null)
            { return; }
            // Readiness is upgraded before the template is read, and a template that is still null
            // afterwards throws.
            unitRig.UpgradeReadiness(true);
            if (unitRig.template == null)
            { throw new UnityException("VisualRigException: Null template for " + unitRig.name); }
            // The live template is pooled only when USE_VISRIG_POOLS is set, while the dead
            // template below is always pooled.
            if (UnitConstructor.USE_VISRIG_POOLS)
            {
                if (expandPoolsAdditively)
                { active.ExpandPool(unitRig.template, pltParams.maxUnitCount); }
                else
                { active.EnsureCount(unitRig.template, Mathf.Max(ensureCount, pltParams.maxUnitCount)); }
            }
            if (expandPoolsAdditively)
            { active.ExpandPool(unitRig.deadTemplate, pltParams.maxUnitCount); }
            else
            { active.EnsureCount(unitRig.deadTemplate, Mathf.Max(ensureCount, pltParams.maxUnitCount)); }
            if (pltParams.isMechanized)
            {
                var mechRig = pltParams.squadRig.boidVisualRig;
                // Twice the platoon's total boid count, so a total of 20 prewarms 40.
                var prewarmBoids = pltParams.GetTotalBoidCount(pltParams.maxUnitCount) * 2;
                PrewarmBoid(pltParams.squadRig, prewarmBoids);
                if (pltParams.hasWpnSquad)
                { PrewarmWeapons(pltParams.weaponsSquadRig.boids.Select(b => b.weapons).ToFlatList(), pltParams.weaponsSquadRig.boids.Count); }
            }
        }
        /// <summary>
        /// An NBC rig, when the game is NBC and the rig exists, is prewarmed in place of both the
        /// normal and the alternate rigs. Weapons are prewarmed either way.
        /// </summary>
        public static void PrewarmBoid(UnitSquadRig squadRig, int boidCount)
        {
            if (GameQueries.isNBC && squadRig.boidNBCVisualRig != null)
            { PrewarmBoidRig(squadRig.boidNBCVisualRig, boidCount); }
            else
            {
                PrewarmBoidRig(squadRig.boidVisualRig, boidCount);
                if (squadRig.boidAltVisualRig != null)
                { PrewarmBoidRig(squadRig.boidAltVisualRig, boidCount); }
            }
            PrewarmWeapons(squadRig.boids.Select(b => b.weapons).ToFlatList(), boidCount);
        }
        static void PrewarmWeapons(List<BoidWeaponData> boidWeapons, int boidCount)
        {
            foreach (var wData in boidWeapons)
            {
                if (wData.weaponModel != null)
                {
                    // Each weapon model gets twice boidCount, but only when its pool is new; an
                    // existing pool keeps its size.
                    active.LazilyInitializeNewPool(wData.weaponModel, boidCount * 2);
                }
            }
        }

        static void PrewarmBoidRig(BoidVisualRig boidRig, int boidCount)
        {
            boidRig.UpgradeReadiness(true);
            active.LazilyInitializeNewPool(boidRig.template, boidCount);
            // Dead templates go to the typed deadBoidPool rather than the base pools. Since
            // boidCount is already whole, CeilToInt leaves it unchanged.
            active.deadBoidPool.LazilyInitializeNewPool(boidRig.deadTemplate, Mathf.CeilToInt(boidCount));
            active.LazilyInitializeNewPool(boidRig.trenchPrefab, boidCount);
        }
    }
}
