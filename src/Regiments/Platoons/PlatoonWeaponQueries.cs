/*
 * Answers weapon questions for the platoon from the projectile links built by
 * PlatoonWeaponController. Yes/no checks go through Exists, and range and armour-piercing values
 * go through Max or Min. Each helper can be limited to key weapons, but falls back to every link
 * when none is marked key. With no links: HasAmmo is true, HasStaticWeapons and Exists are false,
 * Max gives 0 and Min gives Infinity. TryGetAimReloadProgress reads the live unit weapons instead
 * of the links.
 */
using meldefen.Regiments.Projectiles;
using System;
using System.Linq;
using UnityEngine;
using meldefen.Regiments.Platoons;
using System.Collections.Generic;
using meldefen.Regiments.Projectiles.Warheads;
using meldefen.Regiments.Units;
using meldefen.Regiments.Units.WeaponSystems;

namespace meldefen.Regiments.Platoons
{
    public class PlatoonWeaponQueries : PlatoonBaseClass
    {
        public List<ProjectileLink> allProjLinks => weapons.projectileLinks;

        #region Against Target
        public bool HasAmmo()
        {
            // A platoon with no projectile links counts as having ammo.
            if (allProjLinks.Count == 0) return true;

            return Exists((pl) => pl.IsAmmoAvailable());
        }

        public bool HasStaticWeapons()
        {
            if (allProjLinks.Count == 0)
            {
                return false;
            }

            return Exists((pl) => pl.projectile.values.isStaticWeapon);
        }

        public bool IsViableVsTarget(ITargetable target, bool ignoreMode = false)
        {
            return Exists((pl) => pl.IsViableVsTarget(target, ignoreMode));
        }

        public bool IsUsableVsTarget(ITargetable target, bool onlyKeyWeapons = false, bool ignoreMode = false)
        {
            return Exists((pl) => pl.IsUsableVsTarget(target, ignoreMode), onlyKeyWeapons);
        }

        public bool IsUsableVsTargetPos(ITargetable target)
        {
            return Exists((pl) => pl.IsUsableVsTargetPos(target));
        }

        public bool IsWithinMinRange(ITargetable target)
        {
            var range = platoon.DistanceTo(target.GetPosition());
            var items = allProjLinks.Where(pl => pl.projectile.warheads.viableAgainst(target.targetType));

            // With no viable link, this is false rather than vacuously true.
            if (items.Count() == 0) return false;

            // True only if the target is inside every viable link's minimum range. With minimum
            // ranges of 50 and 200 at a distance of 100, this is false.
            return items.All(pl => range < pl.projectile.values.modMinRange);
        }
        #endregion

        public float GetViableMaximumRange(eTargetType type)
        {
            // Links not viable against the type are skipped. If none is viable, the result is 0.
            return Max(pl => pl.projectile.values.modMaxRange, pl => !pl.projectile.warheads.viableAgainst(type));
        }

        public float GetViableMinimumRange(eTargetType type)
        {
            // If no link is viable, the result is Infinity.
            return Min(pl => pl.projectile.values.modMinRange, pl => !pl.projectile.warheads.viableAgainst(type));
        }

        public float GetViableMaximumRange(ITargetable target)
        {
            return Max(pl => pl.projectile.values.modMaxRange, pl => !pl.IsViableVsTarget(target));
        }

        /// <summary>
        /// The smallest maximum range among viable links, key weapons only by default. With key
        /// ranges of 300 and 800, the assault range is 300.
        /// </summary>
        public float GetViableAssaultRange(ITargetable target, bool onlyKeyWeapons = true)
        {
            return Min(pl => pl.projectile.values.modMaxRange, pl => !pl.IsViableVsTarget(target), onlyKeyWeapons);
        }

        public int GetMaximumAP(ITargetable target)
        {
            // Uses ground-plane distance. The result is the highest armour penetration at that
            // range, rounded to an int.
            var range = target.GetPosition().XZDistTo(platoon.GetPosition());
            return Mathf.RoundToInt(Max(pl => ProjectileQueries.APAtRange(pl.projectile, range)));
        }

        public float GetMaximumDispersion()
        {
            // Only indirect projectiles are counted, so a platoon without them gets 0.
            return Max(pl => pl.projectile.values.accuracyToArtyOffset, pl => !pl.projectile.values.isIndirect);
        }

        /// <summary>
        /// Reports the weapon closest to firing, or with reload set the weapon closest to the end of
        /// its reload. Example: 1.5 s left of a 6 s aim gives 0.75.
        /// </summary>
        public bool TryGetAimReloadProgress(out float progress, bool reload = false)
        {
            // The weapon with the least time left sets progress, whatever its interval. If no
            // weapon qualifies, the method returns false and progress stays 0.
            bool validWeaponFound = false;
            float lowestTimeLeft = Mathf.Infinity;
            progress = 0;

            for(int i = 0; i < weapons.weaponSystems.Count; i++)
            {
                var weaponSystem = weapons.weaponSystems[i];
                for (int p = 0; p < weaponSystem.unitWeapons.Count; p++)
                {
                    var weapon = weaponSystem.unitWeapons[p];
                    if (IsValidForReloadProgress(weapon, reload, out MBTimer timer))
                    {
                        validWeaponFound = true;
                        if(timer.timeLeft < lowestTimeLeft)
                        {
                            lowestTimeLeft = timer.timeLeft;
                            progress = 1 - lowestTimeLeft / timer.interval;
                        }
                    }
                }
            }
            return validWeaponFound;
        }

        bool IsValidForReloadProgress(UnitWeapon weapon, bool reload, out MBTimer timer)
        {
            timer = null;
            if (!weapon.spawner.coreOnPrefab.values.displayAimingIndicator) return false;
            if (weapon.isReady) return false; // is cooling down -> not aiming
            if (weapon.currentAttack == null) return false;
            // The same weapon is checked against its aiming timer or its reload timer, depending
            // on the flag.
            timer = reload ? weapon.currentAttack.reloadTimer : weapon.currentAttack.aimingTimer;
            if (timer == null) return false;
            if (timer.isDone) return false;
            // Aims and reloads shorter than 2 s are left out of the indicator.
            if (timer.interval < 2) return false;

            return true;
        }


        /// <summary>
        /// Each link can add both its soft and its hard warhead, when each one is of type T.
        /// </summary>
        public List<T> GetAllWarheads<T>() where T : AbstractWarhead
        {
            var list = new List<T>();
            for (int i = 0; i < allProjLinks.Count; i++)
            {
                var projLink = allProjLinks[i];
                var softWarhead = projLink.projectile.warheads.softWarhead as T;
                var hardWarhead = projLink.projectile.warheads.hardWarhead as T;

                if (softWarhead != null) list.Add(softWarhead);
                if (hardWarhead != null) list.Add(hardWarhead);
            }

            return list;
        }

        bool Exists(Func<ProjectileLink, bool> check, bool onlyKeyWeapons = false)
        {
            // if no key weapons are found -> use all weapons
            onlyKeyWeapons = allProjLinks.Exists(pl => pl.isKeyWeapon) ? onlyKeyWeapons : false;

            for (int i = 0; i < allProjLinks.Count; i++)
            {
                var proj = allProjLinks[i];

                if (!onlyKeyWeapons || proj.isKeyWeapon)
                    if (check(proj))
                    {
                        return true;
                    }
            }

            return false;
        }

        /// <summary>
        /// Starts from a best value of 0, so only links with a positive value can win. If every
        /// value is 0 or less, the result is null.
        /// </summary>
        ProjectileLink MaxBy(Func<ProjectileLink, float> valueFunc, Func<ProjectileLink, bool> skipFunc = null, bool onlyKeyWeapons = false)
        {
            if (allProjLinks.Count == 0) return null;

            // if no key weapons are found -> use all weapons
            onlyKeyWeapons = allProjLinks.Exists(pl => pl.isKeyWeapon) ? onlyKeyWeapons : false;

            ProjectileLink bestProj = null;
            float bestValue = 0;

            for (int i = 0; i < allProjLinks.Count; i++)
            {
                var proj = allProjLinks[i];

                if (!onlyKeyWeapons || proj.isKeyWeapon)
                    if (skipFunc == null || !skipFunc(proj))
                    {
                        var value = valueFunc(proj);

                        if (value > bestValue)
                        {
                            bestValue = value;
                            bestProj = proj;
                        }
                    }
            }

            return bestProj;
        }

        float Max(Func<ProjectileLink, float> valueFunc, Func<ProjectileLink, bool> skipFunc = null, bool onlyKeyWeapons = false)
        {
            if (allProjLinks.Count == 0) return 0;

            // if no key weapons are found -> use all weapons
            onlyKeyWeapons = allProjLinks.Exists(pl => pl.isKeyWeapon) ? onlyKeyWeapons : false;

            // Also starts at 0, so negative values never come through and an empty selection gives
            // 0.
            float result = 0;

            for (int i = 0; i < allProjLinks.Count; i++)
            {
                var proj = allProjLinks[i];

                if (!onlyKeyWeapons || proj.isKeyWeapon)
                    if (skipFunc == null || !skipFunc(proj))
                    {
                        result = Mathf.Max(result, valueFunc(proj));
                    }
            }

            return result;
        }

        float Min(Func<ProjectileLink, float> valueFunc, Func<ProjectileLink, bool> skipFunc = null, bool onlyKeyWeapons = false)
        {
            if (allProjLinks.Count == 0) return Mathf.Infinity;

            // if no key weapons are found -> use all weapons
            onlyKeyWeapons = allProjLinks.Exists(pl => pl.isKeyWeapon) ? onlyKeyWeapons : false;

            // Stays Infinity when every link is skipped or filtered out.
            float result = Mathf.Infinity;

            for (int i = 0; i < allProjLinks.Count; i++)
            {
                var proj = allProjLinks[i];

                if (!onlyKeyWeapons || proj.isKeyWeapon)
                    if (skipFunc == null || !skipFunc(proj))
                    {
                        result = Mathf.Min(result, valueFunc(proj));
                    }
            }

            return result;
        }
    }
}
