/*
 * Shakes once for every projectile as it is placed.
 */
using UnityEngine;

namespace meldefen.Regiments.Projectiles
{
    public class ProjectileShake_Basic : ProjectileShakeBase
    {

        public override void OnPlaced(bool isTargetValid)
        {
            base.OnPlaced(isTargetValid);
            Shake();
        }

    }
}
