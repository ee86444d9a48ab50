/*
 * Shakes a vehicle's hull and chassis with two sources. The first is Perlin noise sampled by world
 * position and scaled by current speed. The second is a spring that takes shot impulses through
 * AddShake. The spring is stepped in FixedUpdate. Update, run only for visible, high level of
 * detail platoons, turns the noise and spring offset into local rotations. The chassis gets only
 * noise, at a third of the angle.
 */
using UnityEngine;
using meldefen.Regiments.Units.Rigging;
namespace meldefen.Regiments.Units
{
    //simple perlin vibration in 2D for other axes + directional recoil shift for main axes
    //has cosmetic values, easily tunable via code
    public class UnitShakeController : UnitBaseClass, IShakeController
    {

        /// <summary>
        /// Scales world XZ into noise space, so moving 25 units steps the noise input by 1.
        /// </summary>
        const float posScale = 4 / 100f;
        const float moveShakeLimit = 4;
        const float shotShakeLimit = 4;
        /// <summary>
        /// Shot values are multiplied by 0.4 and then clamped to ±4; a value of 20 becomes 8 and is
        /// clamped to 4.
        /// </summary>
        const float shotValAdjust = 0.4f;

        Transform hullTransform;
        Transform chassisTransform;

        VehicleMover mover;

        Vector3 sampleOffsetX;
        Vector3 sampleOffsetY;

        SpringSim spring;

        public override void Init()
        {
            base.Init();
            spring = new SpringSim(70, 0.1f, 35);
            mover = platoon.movement.mover as VehicleMover;
            hullTransform = ModelPartMarker.FindMarker(gameObject, ModelPart.eModelPart.hull, true).transform;
            chassisTransform = ModelPartMarker.FindMarker(gameObject, ModelPart.eModelPart.chassis, true).transform;

            // Random per-instance offsets stop vehicles at the same spot from shaking alike; X and
            // Y use separate offsets, so the two noise samples differ.
            sampleOffsetX = Vector3.zero.Randomize(1000, 1000);
            sampleOffsetY = Vector3.zero.Randomize(1000, 1000);
        }


        void Update()
        {
            if (!platoon.IsVisibleToPlr() || !platoon.isHighLOD) return;

            // The noise is driven by position rather than time, so the pattern only changes while
            // the vehicle moves.
            Vector2 noiseMove = sampleOffsetX._XZ2D() + position._XZ2D() * posScale;
            Vector2 noiseShake = sampleOffsetY._XZ2D() + position._XZ2D() * posScale;

            // Maps Perlin output from about 0–1 to about -1 to 1.
            float noiseX = 2 * Mathf.PerlinNoise(noiseMove.x, noiseMove.y) - 1;
            float noiseZ = 2 * Mathf.PerlinNoise(noiseShake.x, noiseShake.y) - 1;

            // Zero at standstill and 1 at max speed, so a parked vehicle has no movement shake.
            float shakePower = Mathf.InverseLerp(0, mover.maxSpeed, mover.actualSpeed);
            Quaternion hullRot = GetShakeRot(noiseX, noiseZ, shakePower, true, false);
            Quaternion chassisRot = GetShakeRot(noiseX, noiseZ, shakePower, false, true);

            hullTransform.localRotation = hullRot;

            chassisTransform.localRotation = chassisRot;
        }

        private void FixedUpdate()
        {
            // The spring keeps running while Update is skipped, so shot impulses still settle
            // off-screen.
            spring.Update(Time.fixedDeltaTime);
        }

        Quaternion GetShakeRot(float noiseX, float noiseZ, float shakePower, bool useShotPower, bool reduce)
        {
            // Turns the world-space spring offset into hull-local axes.
            Vector3 springOffsetHull = hullTransform.InverseTransformPoint(hullTransform.position + spring.offset);

            // At most 4 degrees; for example, noiseX 0.5 at full speed gives a 2 degree pitch.
            float xAng = moveShakeLimit * noiseX * shakePower;
            float zAng = moveShakeLimit * noiseZ * shakePower;

            if (useShotPower)
            {
                // Forward spring offset becomes pitch and sideways offset becomes opposite roll,
                // so the hull leans away from the impulse.
                xAng += springOffsetHull.z;
                zAng += -springOffsetHull.x;
            }

            // Only the chassis call passes reduce, so it gets a third of the angle: the 2 degree
            // example becomes 0.66.
            xAng = xAng * (reduce ? 0.33f : 1);
            zAng = zAng * (reduce ? 0.33f : 1);

            Quaternion target = Quaternion.Euler(xAng, 0, zAng);

            return target;
        }

        public void AddShake(Vector3 dir, float value)
        {
            spring.AddShake(dir, Clamp(value * shotValAdjust, shotShakeLimit));
        }
        public void AddShake(float value)
        {
            spring.AddShake(Clamp(value * shotValAdjust, shotShakeLimit));
        }

        float Clamp(float val, float maxAbs)
        {
            return Mathf.Clamp(val, -maxAbs, maxAbs);
        }

        private void OnDrawGizmos()
        {
            Visualizer.primitives(eVisType.Gizmo).Point(hullTransform.position + spring.offset, Color.green);
            Visualizer.primitives(eVisType.Gizmo).Ray(hullTransform.position, hullTransform.rotation * Vector3.one * 10, Color.grey);
        }
    }
}
