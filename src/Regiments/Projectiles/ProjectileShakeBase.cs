/*
 * Adds camera and unit shake for projectile events. Shake triggers a camera shake at the shot
 * position and a recoil shake on the firing unit, and reaching the target triggers a second camera
 * shake with its own strength and radius. Subclasses choose when Shake runs.
 */
using System;
using UnityEngine;

namespace meldefen.Regiments.Projectiles
{
    public class ProjectileShakeBase : ProjectileModuleBase
    {

        [Range(0, 2000f)]
        public float hitCamShakeRadius = 500f;
        [Range(0, 20f)]
        public float hitCamShakeValue;

        [Range(0, 2000f)] [Space(5)]
        public float shotCamShakeRadius = 500f;
        [Range(0, 20f)]
        public float shotCamShakeValue;

        [Range(0, 20f)] [Space(5)]
        public float unitShakeValue;

        #region SUPPORT
        protected void Shake()
        {

            CameraShake.active.AddShakeEvent(position, shotCamShakeValue, shotCamShakeRadius);

            // The recoil shake is skipped when there is no weapon system, when it is a boid weapon
            // system, or when its unit has no shake component. Otherwise it pushes opposite to the
            // projectile's forward direction.
            if (core.assignment.weaponSys.IsNull())
                return;

            if (core.assignment.weaponSys is Units.WeaponSystems.BoidWeaponSystem)
                return;

            if (core.assignment.weaponSys.unit.shake.IsNull())
                return;

            core.assignment.weaponSys.unit.shake.AddShake(-transform.forward, unitShakeValue);
        }
        #endregion

        #region CORE
        public override void OnTargetReached()
        {
            base.OnTargetReached();

            CameraShake.active.AddShakeEvent(position, hitCamShakeValue, hitCamShakeRadius);
        }
        #endregion

    }
}
