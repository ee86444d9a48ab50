/*
 * A unit weapon fired by a squad boid. It is ready only when the base weapon is ready and its boid
 * is Active, and it can return its model to the pool.
 */
using UnityEngine;
using meldefen.Regiments.Dismounts;
namespace meldefen.Regiments.Units.WeaponSystems
{
    public class BoidWeapon : UnitWeapon
    {
        GameObject model;
        BoidCore boid;
        public BoidWeapon(BoidCore boid, UnitProjectileSpawner spawner, GameObject model) : base(spawner)
        {
            this.boid = boid;
            this.model = model;
        }

        public void Release()
        {
            // Skips the release when there is no model or no active pool manager.
            if (model != null && NullChecks.isNotNull(PoolsManager.active))
            {
                PoolsManager.ReleaseInstance(model);
            }
        }

        public override bool isReady
        {
            get
            {
                return base.isReady && isBoidReady;
            }
        }

        public bool isBoidReady
        {
            get
            {
                return boid.state == BoidCore.eBoidState.Active;
            }
        }
    }
}
