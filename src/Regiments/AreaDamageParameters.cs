/*
 * Asset data for one area damage burst: radii, damage range, suppression, affects to apply, which
 * sides are hit and how distance weakens the effect. SpawnAD builds an AreaDamage, which applies
 * itself during construction. The falloff methods return multipliers for callers to scale damage
 * and suppression by distance.
 */
using System.Collections.Generic;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.Projectiles;
using UnityEngine;

namespace meldefen.Regiments
{
    [CreateAssetMenu(menuName = "Gameplay/AreaDamageParameters")]
    public class AreaDamageParameters : ScriptableObject
    {
        #region FIELDS
        public float damageRadius;
        public bool affectAir;
        [Range(0f, 1f)] public float bufferBypassFrac = 0f;

        [Space(5f)]
        [Header("AN != AP; see formula in DamageController")]
        [Range(1f, 10f)] public float armorNegation = 1f;
        [Range(1f, 10f)] public float coverNegation = 1f;
        [Space(5f)]
        public FloatRange damage = new FloatRange(0f, 0f);

        [Space(5f)]
        public float suppressionValue;
        public float suppressionRadius;

        [Space(5f)]
        public List<eAffectType> affectsList = new List<eAffectType>();
        public bool affectsFriend = true;
        public bool affectsFoe = true;

        [Space(5f)]
        public bool buffByIndirectGlobalMod = true;
        public bool distanceFallOff = true;
        public bool consideredIndirect = true;
        #endregion  

        #region TEXT GENERATION
        protected virtual string avgDmgString
        {
            get
            {
                // Samples at a third of damageRadius against armour 0, 1, 5, 12 and 19, raising
                // the fifth argument to 2 and then 3 for the heavier cases.
                return "AvgDmg vs 0 armor: " + ProjectileQueries.GetAdjustedAreaDamage(this, damage.average, damageRadius * 0.33f, 0, 1, 1, 1).ToString("0.0")
                     + "\nAvgDmg vs 1 armor: " + ProjectileQueries.GetAdjustedAreaDamage(this, damage.average, damageRadius * 0.33f, 1, 1, 1, 1).ToString("0.0")
                     + "\nAvgDmg vs 5 armor: " + ProjectileQueries.GetAdjustedAreaDamage(this, damage.average, damageRadius * 0.33f, 5, 2, 1, 1).ToString("0.0")
                     + "\nAvgDmg vs 12 armor: " + ProjectileQueries.GetAdjustedAreaDamage(this, damage.average, damageRadius * 0.33f, 12, 3, 1, 1).ToString("0.0")
                     + "\nAvgDmg vs 19 armor: " + ProjectileQueries.GetAdjustedAreaDamage(this, damage.average, damageRadius * 0.33f, 19, 3, 1, 1).ToString("0.0")
                     + "\n";
            }
        }
        #endregion

        #region METHODS   

        public void SpawnAD(Vector3 impactPos, ProjectileCore projectile)
        {
            new AreaDamage(this, impactPos, projectile);
        }

        public void SpawnAD(Vector3 impactPos, Commander caller)
        {
            new AreaDamage(this, impactPos, caller);
        }

        public float GetDmgFalloffMod(float distance)
        {
            if (!distanceFallOff) return 1f;
            // Mathf.Lerp clamps its factor to 0–1, so the first 40 units take the full 1, and the
            // result bottoms out at 0.33 at 40 + damageRadius. With damageRadius 100 and distance
            // 90, t = 0.5 and the result is 0.665.
            return Mathf.Lerp(1f, 0.33f, (distance - 40) / damageRadius);
        }

        public float GetSuppressFalloffMod(float distance)
        {
            if (!distanceFallOff) return 1f;
            return Mathf.Lerp(1f, 0.33f, (distance - 40) / suppressionRadius);
        }

        #endregion
    }
}
