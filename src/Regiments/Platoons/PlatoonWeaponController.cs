/*
 * Coordinates a platoon's weapons. Weapon systems are added and removed from outside with
 * RegisterWS and UnregisterWS. Each frame they are shuffled and each one is asked to try a new
 * attack, so list position gives no lasting priority. At spawn it builds one ProjectileLink for
 * each distinct projectile across the unit, squad and weapons-squad rigs. These links are what
 * PlatoonWeaponQueries reads.
 */
using meldefen.Regiments.Projectiles.Warheads;
using meldefen.Regiments.Units.WeaponSystems;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Units;
using meldefen.Regiments.Vision;

namespace meldefen.Regiments.Platoons
{
    public class PlatoonWeaponController : PlatoonBaseClass
    {
        public List<WeaponSystemBase> weaponSystems { get; private set; }
        public List<ProjectileLink> projectileLinks { get; private set; }

        protected override void Awake()
        {
            base.Awake();
            projectileLinks = new List<ProjectileLink>();
            weaponSystems = new List<WeaponSystemBase>();
        }

        private void Update()
        {
            // Shuffled every frame before the loop, so the order in which systems start attacks
            // changes from frame to frame.
            weaponSystems.Shuffle();
            for (int i = 0; i < weaponSystems.Count; i++)
            {
                weaponSystems[i].TryStartNewAttack();
            }
        }

        private void OnDestroy()
        {
            // Each link gets its own OnDestroy when the controller is destroyed.
            projectileLinks.ForEach((pl) => pl.OnDestroy());
        }

        public void OnCustomSpawnInit()
        {
            RegisterProjectileLinks();
        }

        public void AbortAttacks()
        {
            for (int i = 0; i < weaponSystems.Count; i++)
            {
                weaponSystems[i].AbortAttacks();
            }
        }

        public void RegisterWS(WeaponSystemBase ws)
        {
            weaponSystems.Add(ws);
        }

        public void UnregisterWS(WeaponSystemBase ws)
        {
            weaponSystems.Remove(ws);
        }

        private void RegisterProjectileLinks()
        {
            // The unit rig is read first, then the squad rig and the weapons squad, and the first
            // registration of a projectile wins. If a squad weapon shares a projectile with a unit
            // weapon, the link keeps the unit weapon's key flag.
            parameters.unitParameters.weaponRig.weapons.ForEach((w) => RegisterWeaponData(w));
            if (parameters.squadRig != null) parameters.squadRig.boids.ForEach((b) => b.weapons.ForEach((w) => RegisterWeaponData(w)));
            if (parameters.hasWpnSquad) parameters.weaponsSquadRig.boids.ForEach((b) => b.weapons.ForEach((w) => RegisterWeaponData(w)));

            // register fallback key weapon
            if (!projectileLinks.Exists(pl => pl.isKeyWeapon))
            {
                projectileLinks.ForEach(pl => pl.isKeyWeapon = true);
            }
        }

        private void RegisterWeaponData(WeaponData weapon)
        {
            if (!weapon.isActive)
            {
                return;
            }

            var proj = weapon.projectilePrefab.GetComponent<ProjectileCore>();

            // Links are unique per ProjectileCore on the prefab, not per weapon.
            if (projectileLinks.Exists(pl => pl.projectile == proj)) return; // link already exists

            // Passes false as the last constructor argument; the boid overload below passes true.
            var projLink = new ProjectileLink(platoon, proj, weapon.isKeyWeapon, false);
            projectileLinks.Add(projLink);
        }

        private void RegisterWeaponData(Dismounts.Rigging.BoidWeaponData weapon)
        {
            if (!weapon.isActive)
            {
                return;
            }

            var proj = weapon.projectilePrefab.GetComponent<ProjectileCore>();

            if (projectileLinks.Exists(pl => pl.projectile == proj)) return; // link already exists

            var projLink = new ProjectileLink(platoon, proj, weapon.isKeyWeapon, true);
            projectileLinks.Add(projLink);
        }

        protected void OnDrawGizmos()
        {
            List<Units.WeaponSystems.UnitWeapon> weapons = weaponSystems
                .Select((w) => w.unitWeapons)
                .ToFlatList();

            // Debug text placed above the platoon. Because c is incremented before each use, the
            // two lines sit at offsets 56 and 80.
            Color color = new Color(0.2f, 0.5f, 1f);
            {
                float c = 32;
                int fontsize = 12;

                GizmoText.DrawText($"RdyWpns: {weapons.Count(w => w.isReady)} / {weapons.Count}", platoon.position, color, fontsize, c += 24f);
                GizmoText.DrawText($"Shooters: {weapons.Count(w => w.currentAttack != null)}", platoon.position, color, fontsize, c += 24f);
            }
        }
    }
}
