using System;
using System.Collections.Generic;
using meldefen.Regiments;
using meldefen.Regiments.Projectiles;
using meldefen.Regiments.Projectiles.Warheads;
using UnityEngine;

namespace meldefen.Player
{
    /// <summary>
    /// The combat kinds' armament: one short-range gun firing one armour-piercing round from the
    /// gun end of the vehicle rig, its art (shot, hit and trail effects) left blank.
    /// </summary>
    public partial class MainMenuScene
    {
        /// <summary>The round every armed kind fires: a straight-flying projectile with its warhead.</summary>
        static GameObject gunRound;

        /// <summary>Gives a platoon kind's unit the gun and its round, and a tank its frontal armour.</summary>
        static void Armament(PlatoonParameters platoon)
        {
            if (gunRound == null) gunRound = GunRound();
            platoon.unitParameters.weaponRig.weapons = new List<WeaponData> { new WeaponData { projectilePrefab = gunRound, isKeyWeapon = true } };
            // A tank's front turns the round two times in three (AP 20 against 20); other kinds and
            // a tank's sides and rear take every hit.
            var armour = platoon.unitParameters.armorRig;
            if (platoon.displayType == eDisplayType.Armored) armour.frontTurret = armour.frontHull = 20;
        }

        /// <summary>
        /// A projectile prefab with the given modules, joined to its nexus and to one another as
        /// the editor joins them.
        /// </summary>
        static GameObject Projectile(string name, params Type[] modules)
        {
            var prefab = EngineLoop.CreatePrefab(name, modules);
            var nexus = prefab.GetComponent<ProjectileNexus>();
            nexus.core = prefab.GetComponent<ProjectileCore>();
            nexus.values = prefab.GetComponent<ProjectileValues>();
            nexus.movement = prefab.GetComponent<ProjectileMover_Basic>();
            nexus.warheads = prefab.GetComponent<ProjectileWarheads>();
            foreach (var module in prefab.GetComponents<ProjectileBaseClass>())
                (module.core, module.values, module.movement, module.warheads) = (nexus.core, nexus.values, nexus.movement, nexus.warheads);
            return prefab;
        }

        /// <summary>
        /// The round's prefab: the values at a tank gun's plain numbers, the straight mover and one
        /// AP warhead for hard and soft targets.
        /// </summary>
        static GameObject GunRound()
        {
            var prefab = Projectile("GunRound", typeof(ProjectileCore), typeof(ProjectileNexus), typeof(ProjectileValues),
                typeof(ProjectileMover_Basic), typeof(ProjectileWarheads), typeof(ProjectileEffects_Basic));
            var nexus = prefab.GetComponent<ProjectileNexus>();
            nexus.values.accuracy = 100;
            nexus.values.stabilizer = eStabilizerRating.Stab100;
            nexus.values.reloadTime = 1;
            nexus.values.coyDelay = 1;
            // A short-range gun: platoons fight where they meet, not across the placeholder map.
            nexus.values.maxRange = 80;
            var warhead = Asset<APWarhead>("GunRoundAP");
            warhead.APValue = 20;
            warhead.damage = 30;
            warhead.viableTargetTypes = new List<eTargetType> { eTargetType.Land, eTargetType.Infantry };
            nexus.warheads.hardWarhead = nexus.warheads.softWarhead = warhead;
            SceneFields.Fill(prefab);
            return prefab;
        }
    }
}
