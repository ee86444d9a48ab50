/*
 * Base MonoBehaviour holding a unit's weapons. Update drives each weapon's current attack every
 * frame, and TryStartNewAttack starts at most one new attack per call. It scans the platoon's
 * requests in list order, takes the first that is pending with a ready link and has a viable
 * weapon, and lets the subclass build the attack through MakeAttack. Init must run before Update
 * or OnDisable, since it creates unitWeapons. Projectiles from the weapons' spawners are re-raised
 * as WeaponShot.
 */
using meldefen.Regiments.Platoons;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.Units.WeaponSystems
{
    public abstract class WeaponSystemBase : MonoBehaviour
    {
        [HideInInspector] public List<UnitWeapon> unitWeapons;

        public UnitCore unit;
        public PlatoonCore platoon;
        public event Action<ProjectileCore> WeaponShot;

        public virtual void Init(UnitCore unit)
        {
            this.unit = unit;
            platoon = unit.platoon;

            unitWeapons = new List<UnitWeapon>();
        }

        protected void ProjectileSpawnedHandler(ProjectileCore projectile)
        {
            WeaponShot?.Invoke(projectile);
        }

        /// <summary>
        /// Disabling unregisters the system from the platoon's weapons and aborts every weapon's
        /// attack.
        /// </summary>
        protected virtual void OnDisable()
        {
            platoon.weapons.UnregisterWS(this);

            for (int i = 0; i < unitWeapons.Count; ++i)
            {
                unitWeapons[i].ClearAttack();
            }
        }
        void Update()
        {
            for (int i = 0; i < unitWeapons.Count; ++i)
            {
                var weapon = unitWeapons[i];
                weapon.currentAttack?.OnUpdate();
            }
        }
        public virtual void TryStartNewAttack()
        {
            for (int i = 0; i < platoon.attack.requests.Count; ++i)
            {
                AttackRequest request = platoon.attack.requests[i];

                if (request.state == AttackRequest.eState.Pending && request.pLink.isReady)
                {
                    UnitWeapon viableWeapon = FindViableWeapon(request);
                    if (viableWeapon != null)
                    {
                        WeaponAttackBase attack = MakeAttack(request, viableWeapon);
                        viableWeapon.StartAttack(attack);

                        // Returning here limits each call to a single new attack.
                        return;
                    }
                }
            }
        }
        public virtual void AbortAttacks()
        {
            for (int i = 0; i < unitWeapons.Count; ++i)
            {
                unitWeapons[i].ClearAttack();
            }
        }

        protected abstract WeaponAttackBase MakeAttack(AttackRequest request, UnitWeapon viableWeapon);
        protected virtual UnitWeapon FindViableWeapon(AttackRequest request)
        {
            // The search starts at a random index and wraps around, so equal weapons share the
            // work. For example, with 3 weapons and start 2, the order is 2, 0, 1. With no
            // weapons, the loop never runs and the result is null.
            int randomStartIndex = UnityEngine.Random.Range(0, unitWeapons.Count);

            for (int i = 0; i < unitWeapons.Count; ++i)
            {
                var index = (randomStartIndex + i) % unitWeapons.Count;
                if (IsWeaponViable(request, unitWeapons[index]))
                {
                    return unitWeapons[index];
                }
            }
            return null;
        }
        /// <summary>
        /// A weapon is viable only when it is ready and its spawner's prefab projectile is the same
        /// object as the request link's projectile.
        /// </summary>
        protected virtual bool IsWeaponViable(AttackRequest request, UnitWeapon weapon)
        {
            if (!weapon.isReady) return false;
            if (weapon.spawner.coreOnPrefab != request.pLink.projectile) return false;

            return true;
        }
    }
}
