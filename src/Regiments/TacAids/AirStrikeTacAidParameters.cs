/*
 * Asset describing an air strike. SpawnTacAid creates a GameObject at the given position, attaches
 * an AirStrikeTacAidController and hands it the caller and this asset. Prewarm creates pools for
 * the projectiles of the package's active weapons.
 */
using meldefen.Regiments.Aircraft;
using meldefen.Regiments.Commanders;
using UnityEngine;

namespace meldefen.Regiments.TacAids
{
    [CreateAssetMenu(menuName = "Gameplay/TacAid/AirStrike TacAid")]
    public class AirStrikeTacAidParameters : TacAidParametersBase
    {
        public float spawnDistance = 1000;
        public float spawnHeight = 300;
        /// <summary>
        /// Number of aircraft the controller spawns one after another, 1 to 4 in the inspector.
        /// </summary>
        [Range(1, 4)] public int numberOfAirUnits = 2;
        public float timeBetweenSpawn = 4;
        public AirUnitParameters airUnit;
        public StrikeAirPackageParametersBase airPackage;
        public override float affectedArea { get { return airPackage.affectedArea; } }
        /// <summary>
        /// Estimated arrival is the warm-up plus 80% of the straight flight time; with callInDelay
        /// 5, distance 1000 and speed 200, that gives 5 + 5 × 0.8 = 9 seconds.
        /// </summary>
        public override float timeOnTarget { get { return warmUpTime + (spawnDistance / airUnit.speed) * 0.8f; } }

        public override AbstractTacAidController SpawnTacAid(Vector3 position, Commander caller)
        {
            AirStrikeTacAidController asTacAidController = new GameObject("TacAid_" + name)
            {
                transform = { position = position }
            }.AddComponent<AirStrikeTacAidController>();

            asTacAidController.caller = caller;
            asTacAidController.SetParameters(this);

            return asTacAidController;
        }

        public override void Prewarm()
        {
            foreach (WeaponData wData in airPackage.weapons)
            {
                if (wData.isActive)
                {
                    // Ten pooled instances per active weapon's projectile; inactive weapons get no
                    // pool.
                    PoolsManager.active.LazilyInitializeNewPool(wData.projectilePrefab, 10);
                }

            }
        }
    }
}
