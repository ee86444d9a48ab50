/*
 * Each frame copies a target transform's position (chosen by followPosition, plus manualOffset),
 * rotation and local scale onto this object. It does nothing while no target is assigned.
 */
using UnityEngine;

namespace meldefen
{
    public class FollowTransform : MonoBehaviour
    {
        public enum ePosFollowMode
        {
            No,
            Full,
            XZOnly,
            XZTerrain
        }

        public ePosFollowMode followPosition = ePosFollowMode.Full;

        public bool followRotation = true;

        public bool followScale = true;

        public Vector3 manualOffset;

        public Transform targetTransform;

        void Update()
        {
            // Unity's == treats a destroyed Transform as null, so following also stops when the
            // target is destroyed.
            if(targetTransform == null)
            {
                return;
            }

            transform.position = AdjustPosition() + manualOffset;

            if (followRotation)
                transform.rotation = targetTransform.rotation;

            if (followScale)
                transform.localScale = targetTransform.localScale;
        }

        /// <summary>
        /// Virtual, so subclasses can post-process the position. Mode No returns the current
        /// position unchanged.
        /// </summary>
        protected virtual Vector3 AdjustPosition()
        {
            switch (followPosition)
            {
                case ePosFollowMode.No: return transform.position;
                case ePosFollowMode.XZOnly: return Vector3Extensions._XZ(targetTransform.position);
                case ePosFollowMode.XZTerrain: return MapHeightQueries.GetCoarseAlignedPosition(Vector3Extensions._XZ(targetTransform.position), false);
                default: return targetTransform.position;
            }
        }

    }
}
