/*
 * Places a label over its platoon at a height above the terrain that grows as the camera climbs.
 * The camera's height above the ground is located within camHeightRange and mapped onto
 * elevationRange. That elevation is added to the ground height, and the sum becomes the label's
 * height at the platoon's position.
 */
using UnityEngine;

namespace meldefen.Regiments.GUI.WorldGUI
{
    public class FollowPlatoonForLabel : WorldUIModulePlatoonLinked
    {
        public FloatRange elevationRange = new FloatRange(50, 200);
        public FloatRange camHeightRange = new FloatRange(200, 2500);

        protected override void OnEnable()
        {
            base.OnEnable();
            thisTransform.position = platoon.GetPosition();
            Update();
        }

        void Update()
        {
            // The ground height is sampled under this transform's current position, not under the
            // platoon's, before the label is moved to the platoon.
            var mapHeight = MapHeightQueries.GetCoarseHeightAt(transform.position._XZ());

            var h = Mathf.Max(0, cameraTransform.position.y - MapHeightQueries.GetCoarseHeightAt(cameraTransform.position));
            var camT = camHeightRange.InverseLerp(h);
            var elevation = elevationRange.Lerp(camT);

            var height = mapHeight + elevation;

            transform.position = platoon.positionXZ + Vector3.up * height;

        }
    }
}
