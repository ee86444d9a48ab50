/*
 * Points a gun barrel's pitch at the current turret target, using the aiming math of the first
 * aimed projectile mover among the unit's weapons. Start finds the turret, unit, platoon and that
 * mover, then snaps the barrel to the hull pitch plus defaultElevation. Each frame, a target (or
 * individual target) is re-aimed and the lost-target timer is restarted. After the target is gone
 * and the timer finishes, the barrel eases back to the default pitch. The work only runs when both
 * the turret and an aimed mover exist.
 */
using UnityEngine;
using meldefen.Regiments.Projectiles;
using meldefen.Regiments.Platoons;
namespace meldefen.Regiments.Units
{
    public class UnitGunElevation : MonoBehaviour
    {
        UnitTurretController turret;
        UnitCore unit;
        PlatoonCore platoon;
        ProjectileMover_Aimed projMover;
        MBTimer targetLostTimer;
        /// <summary>
        /// True only when both an aimed projectile mover and a turret were found in Start; Update
        /// does nothing without them.
        /// </summary>
        bool hasComponents;

        /// <summary>
        /// Pitch in degrees added on top of the unit's own pitch for the resting barrel angle.
        /// </summary>
        public float defaultElevation;

        void Start()
        {
            turret = GetComponentInParent<UnitTurretController>();
            unit = GetComponentInParent<UnitCore>();
            // Takes the first weapon whose prefab projectile moves with ProjectileMover_Aimed;
            // later weapons are not checked.
            for (int i = 0; i < unit.weaponSys.unitWeapons.Count; i++)
            {
                projMover = unit.weaponSys.unitWeapons[i].spawner.coreOnPrefab.movement as ProjectileMover_Aimed;
                if (projMover != null) break;
            }
            platoon = unit.platoon;

            hasComponents = projMover != null && turret != null;

            if (hasComponents)
            {
                // The timer is only created when the component can run, so OnDestroy checks it for
                // null before removing it.
                targetLostTimer = TimerManager.active.GetPersistentTimer(3, "gunelev");
                targetLostTimer.Start();
            }

            // Runs even without the needed components and uses force, so the barrel snaps to rest
            // instead of easing there.
            Elevate(unit.transform.rotation.eulerAngles.x + defaultElevation, true);
        }

        private void OnDestroy()
        {
            if (NullChecks.isNotNull(targetLostTimer))
            {
                TimerManager.active.RemovePersistentTimer(targetLostTimer);
            }
        }

        void Update()
        {
            if (!hasComponents) return;

            // Unless the mover asks for it always, aiming is skipped for platoons the player
            // cannot see or that are not at high level of detail.
            if (!projMover.alwaysRunGunElevLogic)
            {
                if (!platoon.IsVisibleToPlr() || !platoon.isHighLOD) return;
            }

            if (NullChecks.IsNull(turret.target))
            {
                // While the timer is still running, the barrel keeps its last angle, so short
                // target losses do not drop the gun.
                if (targetLostTimer.isDone)
                {
                    Elevate(unit.transform.rotation.eulerAngles.x + defaultElevation);
                    return;
                }
            }
            else
            {
                RotateToTarget();
            }
        }

        void RotateToTarget()
        {
            // Restarting here each frame with a target means the timer measures time since the
            // target was last seen.
            targetLostTimer.Start();
            Quaternion targetElevator = Quaternion.identity;
            // The individual target, when set, takes priority over the general target's position.
            if (NullChecks.isNull(turret.indivTarget))
            {
                targetElevator = projMover.GetGunElevationAgainstPosition(turret.position, turret.target.GetPosition());
            }
            else
            {
                targetElevator = projMover.GetGunElevationAgainstPosition(turret.position, turret.indivTarget.position);
            }

            Elevate(targetElevator.eulerAngles.x);
        }

        void Elevate(float angle, bool force = false)
        {
            // Only pitch is replaced; the current world yaw and roll are kept, so the turret's own
            // rotation is left alone.
            Quaternion target = Quaternion.Euler(angle, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z);

            // Without force, each frame closes 1.5 × deltaTime of the remaining gap, about 2.5% at
            // 60 fps, which gives an easing approach.
            transform.rotation = force ? target : Quaternion.Lerp(transform.rotation, target, 1.5f * Time.deltaTime);
        }
    }
}
