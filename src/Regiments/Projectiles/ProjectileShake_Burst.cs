/*
 * Shakes once at the start of each burst rather than for each projectile.
 */
using UnityEngine;

namespace meldefen.Regiments.Projectiles
{
    public class ProjectileShake_Burst : ProjectileShakeBase
    {

        public override void OnBurstStart()
        {
            base.OnBurstStart();
            Shake();
        }

    }
}
