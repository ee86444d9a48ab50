/*
 * Rocks a static unit's hull using only a spring driven by shot impulses, with no movement noise.
 * AddShake feeds the spring and FixedUpdate steps it. For visible, high level of detail platoons,
 * Update turns the spring offset into a local hull rotation.
 */
using UnityEngine;
using meldefen.Regiments.Units.Rigging;
namespace meldefen.Regiments.Units
{
    //simple perlin vibration in 2D for other axes + directional recoil shift for main axes
    //has cosmetic values, easily tunable via code
    public class UnitStaticShakeController : UnitBaseClass, IShakeController
    {
        const float shotShakeLimit = 4;
        /// <summary>
        /// Shot values are multiplied by 0.4 and clamped to ±4; a value of 5 gives 2.
        /// </summary>
        const float shotValAdjust = 0.4f;

        Transform hullTransform;

        SpringSim spring;


        public override void Init()
        {
            base.Init();
            spring = new SpringSim(70, 0.1f, 35);

            hullTransform = ModelPartMarker.FindMarker(gameObject, ModelPart.eModelPart.hull, true).transform;
        }


        void Update()
        {
            // Hidden or low detail platoons keep the hull's last rotation, while the spring still
            // settles in FixedUpdate.
            if (!platoon.IsVisibleToPlr() || !platoon.isHighLOD) return;

            // The reduce flag is passed as false, so the full spring angle is used.
            Quaternion hullRot = GetShakeRot(true, false);
            hullTransform.localRotation = hullRot;
        }

        private void FixedUpdate()
        {
            spring.Update(Time.fixedDeltaTime);
        }

        Quaternion GetShakeRot(bool useShotPower, bool reduce)
        {
            // Expresses the spring offset in hull-local axes.
            Vector3 springOffsetHull = hullTransform.InverseTransformPoint(hullTransform.position + spring.offset);

            float xAng = 0;
            float zAng = 0;


            if (useShotPower)
            {
                // A forward offset pitches the hull and a sideways offset rolls it the opposite
                // way.
                xAng += springOffsetHull.z;
                zAng += -springOffsetHull.x;
            }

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
