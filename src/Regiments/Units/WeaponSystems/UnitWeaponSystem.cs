/*
 * Weapon system for unit projectile spawners. Each added spawner becomes a UnitWeapon and is
 * linked to the turrets found above its spawn transforms. MakeAttack then gives the attack the
 * first turret linked to the chosen weapon. Init must run before AddProjectileSpawner, because it
 * creates both turRecords and the base weapon list.
 */
using System;
using System.Collections.Generic;

namespace meldefen.Regiments.Units.WeaponSystems
{
    public class UnitWeaponSystem : WeaponSystemBase
    {
        public List<UnitTurretRecord> turRecords { get; protected set; }

        public override void Init(UnitCore unit)
        {
            base.Init(unit);
            turRecords = new List<UnitTurretRecord>();
        }
        public virtual void AddProjectileSpawner(UnitProjectileSpawner spawner, UnityEngine.Transform[] spawnerTransforms)
        {
            var weapon = new UnitWeapon(spawner);
            unitWeapons.Add(weapon);

            // Find and link the relevant turret.
            for (int i = 0; i < spawnerTransforms.Length; ++i)
            {
                // GetComponentInParent searches the transform itself and then its ancestors. For
                // example, two barrels under one turret yield one record thanks to the Exists
                // check, while barrels under two turrets yield two records, of which MakeAttack
                // uses the first.
                var turret = spawnerTransforms[i].GetComponentInParent<UnitTurretController>();

                if (turret != null && !turRecords.Exists(tr => tr.weapon == weapon && tr.turret == turret))
                {
                    turRecords.Add(new UnitTurretRecord(weapon, turret));
                }
            }

            // Projectiles from this spawner are re-raised as the system's WeaponShot event.
            spawner.ProjectileSpawned += ProjectileSpawnedHandler;
        }

        protected override WeaponAttackBase MakeAttack(AttackRequest request, UnitWeapon viableWeapon)
        {
            // Find returns null when no turret was linked to this weapon, and then the attack
            // gets a null turret.
            var attack = new UnitWeaponAttack(this, request, viableWeapon.spawner, turRecords.Find(t => t.weapon == viableWeapon)?.turret);
            attack.request.Activate();
            attack.request.pLink.ResetTimer(request);
            return attack;
        }

        public class UnitTurretRecord
        {
            public UnitTurretController turret;
            public UnitWeapon weapon;

            public UnitTurretRecord(UnitWeapon weapon, UnitTurretController turret)
            {
                // Both references are required; a null in either throws ArgumentNullException.
                this.turret = turret ?? throw new ArgumentNullException("turret");
                this.weapon = weapon == null ? throw new ArgumentNullException("weapon") : weapon;
            }
        }
    }
}
