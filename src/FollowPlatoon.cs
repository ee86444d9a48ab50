/*
 * Each frame moves this object onto a platoon target's position and, optionally, its Y rotation.
 * It stops once the target is destroyed. The position depends on followPosition, and in Full mode
 * helicopters are raised by the treetop flight level.
 */
using UnityEngine;

namespace meldefen
{
    using Regiments;

    public class FollowPlatoon : MonoBehaviour
    {
        public ePosFollowMode followPosition = ePosFollowMode.Full;

        public bool followRotation = true;

        public Vector3 manualOffset;

        public Regiments.Platoons.PlatoonCore target;

        public enum ePosFollowMode
        {
            No,
            Full,
            XZOnly,
            XZTerrain
        }


        void Start()
        {
            Update();
        }

        // Update is called once per frame
        void Update()
        {
            //! Skip if the this.target reference has been destroyed (so it is Null in Unity reality)
            if (NullChecks.IsNull(target))
            {
                return;
            }

            transform.position = AdjustPosition() + manualOffset;

            if (followRotation)
                transform.rotation = target.rotationY;
        }


        /// <summary>
        /// Virtual, so subclasses can replace the position rule while the offset and rotation
        /// handling in Update stay the same.
        /// </summary>
        protected virtual Vector3 AdjustPosition()
        {
            switch (followPosition)
            {
                case ePosFollowMode.No: return transform.position;
                case ePosFollowMode.XZOnly: return Vector3Extensions._XZ(target.positionXZ);
                case ePosFollowMode.XZTerrain: return MapHeightQueries.GetCoarseAlignedPosition(Vector3Extensions._XZ(target.positionXZ), false);
                // Only Full adds the helicopter height; XZOnly and XZTerrain ignore isHelicopter.
                default: return target.positionXZ + AddHeloOffset();
            }
        }

        protected virtual Vector3 AddHeloOffset()
        {
            if (target.parameters.isHelicopter)
            {
                return new Vector3(0, GLOBALS.TREETOP_FLY_LEVEL, 0);
            }
            else
            {
                return Vector3.zero;
            }
        }
    }
}
