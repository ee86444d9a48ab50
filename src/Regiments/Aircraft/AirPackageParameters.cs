/*
 * Two asset types hold the settings for calling in an air package. Each Setup binds the asset to
 * an air unit, adds the asset's weapons, sets the attack targets and applies the target-point
 * height offset. A combat air patrol is set up against an ITargetable, while an area strike is set
 * up against a world position through the strike base class.
 */
namespace meldefen.Regiments.Aircraft {
    using UnityEngine;
    using Audio;

    [CreateAssetMenu(menuName = "Gameplay/TacAid/CAP AirPackage Parameters")]
    public class CAPAirPackageParameters :
        AirPackageParametersBase {
        public bool searchAir;
        public bool searchHelos;
        public bool noFriendlyFire;
        public float heloPriorityMod = -150f;
        public float patrolDuration = 180f;
        public float patrolBoxExtent = 500f;
        /// <summary>
        /// For a patrol, the reported affected area is the patrol box extent (500 by default).
        /// </summary>
        public override float affectedArea { get { return patrolBoxExtent; } }

        public void Setup(ITargetable target, AirUnitCore airUnit) {
            airUnit.airPackageParameters = this;
            
            airUnit.weapons.AddWeapons(weapons);
            
            // The same target is passed for both arguments, so a patrol gets no separate
            // prediction point.
            airUnit.attack.SetTarget(target, target);

            airUnit.movement.targetPointYOffset = targetPointHeightOffset;
        }
    }

    [CreateAssetMenu(menuName = "Gameplay/TacAid/Area AirPackage Parameters")]
    public class AreaAirPackageParameters :
        StrikeAirPackageParametersBase {
        public float affectedRadius = 60f;
        public FloatRange scatterRange = new FloatRange(50f, 100f);
        public override float affectedArea { get { return affectedRadius; } }

        public override void Setup(Vector3 targetPosition, AirUnitCore airUnit) {
            airUnit.airPackageParameters = this;
            
            airUnit.weapons.AddWeapons(weapons);
            
            PointTarget t0 = new PointTarget(targetPosition, eTargetType.TacAidTarget);
            // The second target is the strike point moved by RandomizeCircular, using the scatter
            // range's floor and ceil (50 and 100 by default), so the attack is set up with two
            // different points.
            PointTarget predictionTarget = new PointTarget(Vector3Extensions.RandomizeCircular(targetPosition, scatterRange.floor, scatterRange.ceil), eTargetType.TacAidTarget);
            
            airUnit.attack.SetTarget(t0, predictionTarget);

            airUnit.movement.targetPointYOffset = targetPointHeightOffset;
        }
    }
    
    /// <summary>
    /// Strike packages are set up from a world position, not from a targetable; the patrol's Setup
    /// takes an ITargetable and overrides nothing here.
    /// </summary>
    public abstract class StrikeAirPackageParametersBase : AirPackageParametersBase {
        public abstract void Setup(Vector3 targetPosition, AirUnitCore airUnit);
    }
}
