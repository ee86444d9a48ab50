/*
 * Computes a point at a set distance from a reference position, along the line from that reference
 * toward the caller's own position. It also reports whether the caller is closer than that
 * distance and so has to back away. FollowerBase holds the geometry. TargetFollower takes its
 * reference from a targetable object and uses XZDistTo for the closeness check.
 */
using UnityEngine;

namespace meldefen.Regiments.PositionTrackers
{
    public abstract class FollowerBase
    {
        public abstract bool isValid { get; }
        public abstract Vector3 referencePos { get; }

        public virtual Vector3 GetPositionAtDistance(Vector3 ownPos, float targetDistance)
        {
            // The direction runs from the reference toward ownPos. If ownPos equals referencePos,
            // the difference is zero and Vector3.Normalize returns the zero vector, so the result
            // collapses onto referencePos.
            var dirVector = Vector3.Normalize(ownPos - referencePos);
            // Example: reference (0,0,0), own position (10,0,0) and distance 4 give (4,0,0).
            return referencePos + (dirVector * targetDistance);
        }

        public virtual Vector3 GetPositionAtDistance(Vector3 ownPos, float targetDistance, out bool needToReverse)
        {
            // needToReverse is true when the caller is inside targetDistance, so the returned
            // point lies farther from the reference than the caller is now.
            needToReverse = CheckForReverse(ownPos, targetDistance);
            return GetPositionAtDistance(ownPos, targetDistance);
        }

        protected virtual bool CheckForReverse(Vector3 ownPos, float targetDistance)
        {
            return ownPos.DistTo(referencePos) < targetDistance;
        }
    }

    public class TargetFollower : FollowerBase, IFollower
    {
        protected ITargetable referenceTarget;

        public TargetFollower(ITargetable referenceTarget)
        {
            this.referenceTarget = referenceTarget;
        }

        public override bool isValid
        {
            get { return NullChecks.IsNotNull(referenceTarget); }
        }

        public override Vector3 referencePos
        {
            get { return referenceTarget.GetPosition(); }
        }

        public override Vector3 GetPositionAtDistance(Vector3 ownPos, float targetDistance, out bool needToReverse)
        {
            needToReverse = CheckForReverse(ownPos, targetDistance);
            return GetPositionAtDistance(ownPos, targetDistance);
        }

        protected override bool CheckForReverse(Vector3 ownPos, float targetDistance)
        {
            // Uses XZDistTo in place of the DistTo used by the base class.
            return ownPos.XZDistTo(referencePos) < targetDistance;
        }
    }
}
