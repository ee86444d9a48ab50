/*
 * Asset data for a lingering area effect: the AreaDamageParameters each pulse uses, how long it
 * lasts and how often it pulses. SpawnAD starts an AreaDOT, taking the caller and shooter from a
 * projectile's assignment, or using a commander alone.
 */
using meldefen.Regiments.Commanders;
using UnityEngine;

namespace meldefen.Regiments
{
    [CreateAssetMenu(menuName = "Gameplay/AreaDOTParameters")]
    public class AreaDOTParameters : ScriptableObject
    {
        #region FIELDS
        [Space(5f)]
        public AreaDamageParameters areaDamage;
        [Space(5f)]
        public float persistTime = 5f;
        public float secondsPerPulse = 0.5f;
        #endregion  

        #region TEXT GENERATION
        protected virtual string avgDmgString
        {
            get
            {
                if (areaDamage == null) return "AvgDmg: --";
                // Average damage per pulse times persistTime / secondsPerPulse, ignoring falloff.
                // With the defaults 5 / 0.5 that is 10 pulses, so an average of 20 shows 200.0. A
                // secondsPerPulse of zero gives infinity.
                float totalAverage = areaDamage.damage.average * (persistTime / secondsPerPulse);
                return "AvgDmg: " + totalAverage.ToString("0.0");
            }
        }
        #endregion

        #region METHODS    

        public void SpawnAD(Vector3 impactPos, ProjectileCore projectile)
        {
            new AreaDOT(this, impactPos, projectile.assignment.caller, projectile.assignment.shooter);
        }

        public void SpawnAD(Vector3 impactPos, Commander caller)
        {
            new AreaDOT(this, impactPos, caller);
        }

        #endregion
    }
}
