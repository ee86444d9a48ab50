/*
 * Provides a ScriptableObject asset of boid parameters: a localization ID, info flags, a weapon
 * list and an animation type. Both locID, when useWeaponLocID is set, and GetWeaponString read
 * only the first weapon, so they need a non-empty weapon list. GetWeaponString composes one text
 * from the first weapon's projectile range, accuracy, armor piercing and anti-air ability, then
 * passes it to localization.
 */
using meldefen.Localization;
using meldefen.Regiments.Dismounts.Rigging;
using meldefen.Regiments.Projectiles;
using meldefen.Regiments.Projectiles.Warheads;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.Dismounts
{
    [CreateAssetMenu(menuName = "Gameplay/BoidParameters")]
    public class UnitBoidParameters : ScriptableObject
    {
        public bool useWeaponLocID;

        public string locID
        {
            get
            {
                // When the flag is set, the first weapon's ID is used instead of boidLocID.
                if (!useWeaponLocID) return boidLocID;
                return weapons[0].locID;
            }
        }

        public string boidLocID = "LS_Boid_";

        public bool isImportantForInfo = true;

        public bool weaponStatsImportant;

        public List<BoidWeaponData> weapons;

        private void AddWeapon()
        {
            weapons.Add(new BoidWeaponData());
        }

        public string GetWeaponString()
        {
            return GetWeaponString(weapons[0].projectilePrefab);
        }

        private string GetWeaponString(GameObject projPrefab)
        {
            var projW = projPrefab.GetComponent<ProjectileWarheads>();
            var projV = projPrefab.GetComponent<ProjectileValues>();

            // Accuracy is rounded to a whole number; for example range 800 and accuracy 72.4 give
            // "800LS_Measure_m [72 %]".
            string str = $"{projV.displayMaxRange}LS_Measure_m [{projV.accuracy.ToString("0")} %]";
            if (projW.hardWarhead is APWarhead apw)
            {
                // The armor-piercing tag appears only for values above 3.
                if (apw.APValue > 3)
                {
                    str = str + $" [{apw.APtypeLocID} {apw.APValue}]";
                }
            }

            if (projW.viableAgainst(eTargetType.Aircraft))
            {
                str = str + $" LS_Weapon_AntiAir";
            }

            // The composed string, tokens included, goes through LocalizationManager.GetString as
            // a single value.
            return LocalizationManager.GetString(str);
        }

        public eBoidWpnAnimType animType;
        public bool isSpecialWeaponHandler;
    }
}
