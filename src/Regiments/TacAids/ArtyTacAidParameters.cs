/*
 * Asset describing an artillery tac aid as a list of projectile records, each giving burst count,
 * shots per burst, and the delays between shots and between bursts. SpawnTacAid creates the
 * GameObject with an ArtyTacAidController initialised from this asset and the caller. Prewarm
 * sizes a pool for each record.
 */
using meldefen.Regiments.Commanders;
using meldefen.Regiments.Projectiles;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.TacAids
{
    [CreateAssetMenu(menuName = "Gameplay/TacAid/Artillery TacAid")]
    public class ArtyTacAidParameters : TacAidParametersBase
    {
        /// <summary>
        /// The controller runs all records concurrently, each in its own coroutine after the same
        /// warm-up.
        /// </summary>
        [System.Serializable]
        public class ArtyTAProjRecord
        {
            public GameObject projectileToSpawn;
            [Range(1, 10)][Space(3)] public int burstCount = 1;
            public float burstDelay = 1f;
            [Range(1, 100)][Space(3)] public int projectilesCount = 10;
            public float projectileDelay = 1f;
        }
        [Space(3)] public List<ArtyTAProjRecord> projectileRecords;
        
        /// <summary>
        /// Distance from the target, toward the caller's closest spawn zone, at which projectiles
        /// appear.
        /// </summary>
        [Space(3)] public float spawnOffset = 750f;
        [SerializeField] public float dispersionRadius = 65; //hardcoded radius for most artillery rounds
        public override float affectedArea { get { return dispersionRadius; } }
        public override float timeOnTarget { get { return warmUpTime + 1f; } } //hardcoded for first projectile

        /// <summary>
        /// Copies the first record's projectile accuracy offset into dispersionRadius; this needs
        /// at least one record whose prefab has a ProjectileCore.
        /// </summary>
        void RecalculateDispersionRadius()
        {
            ProjectileCore pCore = projectileRecords[0].projectileToSpawn.GetComponent<ProjectileCore>();
            dispersionRadius = pCore.values.accuracyToArtyOffset;
        }

        public override AbstractTacAidController SpawnTacAid(Vector3 position, Commander caller)
        {
            ArtyTacAidController artyTacAidController = new GameObject("TacAid_" + name)
            {
                transform = { position = position }
            }.AddComponent<ArtyTacAidController>();

            artyTacAidController.caller = caller;
            artyTacAidController.Init(this);

            return artyTacAidController;
        }

        public override void Prewarm()
        {
            foreach(ArtyTAProjRecord pRecord in projectileRecords)
            {
                // Pool size is twice one call's total shots; for example, 3 bursts of 10 give 60.
                PoolsManager.active.LazilyInitializeNewPool(pRecord.projectileToSpawn, pRecord.projectilesCount * pRecord.burstCount * 2);
            }
            
        }
    }
}
