/*
 * Holds a static unit on the ground without moving it. Each frame the tilt controller resamples
 * the ground at the unit position. The transform gets that height and the slope rotation, while X
 * and Z stay at the unit position. Velocity is zero and isMoving is always false.
 */
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.Units
{
    public class UnitStaticMovementController : UnitMovementController
    {
        private UnitTiltController tilt;

        static int scheduleCounter;
        int scheduleId;
        const int scheduleMax = 8;

        public override void Init()
        {
            base.Init();
            // Takes the next of 8 schedule slots from a counter shared by all static movement
            // controllers.
            scheduleId = scheduleCounter++ % scheduleMax;

            tilt = gameObject.AddComponent<UnitTiltController>();
            tilt.Init(unit);

            // Set once here, since nothing in this class changes it afterward.
            velocity = Vector3.zero;
        }

        protected virtual void OnDestroy()
        {

        }
        protected void Update()
        {
            UpdateTransform();
        }

        public override void UpdateTransform(bool forceRecast = false)
        {
            // Passes forceRecast on, so a caller can make the height and slope snap to the ground
            // instead of easing.
            tilt.UpdateValues(position, forceRecast);

            isMoving = false;

            mainTransform.position = new Vector3(position.x, tilt.curHeight, position.z);
            // Rotation is the slope rotation alone; no yaw term is combined in.
            mainTransform.rotation = tilt.tilt;
        }

        //not used
        public override void SetPath(List<Vector3> pltPath, Quaternion formationRot, Quaternion endRotation)
        {

        }
        public override void HardStop()
        {
        }
        public override void EndMovement()
        {
        }
    }
}
