/*
 * On placement, pushes one map-damage application whose only nonzero value is the disturbance. The
 * data is built once in Awake from the inspector values.
 */
using UnityEngine;

namespace meldefen.Regiments.Projectiles
{
    public class ProjectileDisturbance : ProjectileModuleBase
    {
        [Range(0, 2000)] public float disturbanceRadius = 100;
        [Range(0, 1)] public float disturbanceValue = 1;

        MapDamageData mdd;

        protected override void Awake()
        {
            base.Awake();
            // Both the disturbance value and the radius are doubled; for example, radius 100 and
            // value 1 give radius 200 and value 2. Later inspector edits are ignored.
            mdd = new MapDamageData(new MapDamageValues(0, 0, 0, disturbanceValue*2), disturbanceRadius*2);
        }

        public override void OnPlaced(bool isTargetValid)
        {
            base.OnPlaced(isTargetValid);
            // Applied at the projectile's position when it is placed, not where it lands.
            MapDamageManager.active.ApplyMapDamage(position, mdd);
        }
    }
}
