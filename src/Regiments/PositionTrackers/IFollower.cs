using UnityEngine;

namespace meldefen.Regiments.PositionTrackers
{
    /// <summary>
    /// A follower is a tracker with an additional ability to track along the path.
    /// It should be suitable for any cases where the target has to travel along a certain path (vehicles on roads).
    /// If the target is freely moving in the open, it would be better to track the target directly then feed the
    /// target position to the follower (for example, for combat pursuit, for a tank at 1200m, project the target position
    /// to the nearest road point, or just track the average position of the target).
    /// 
    /// Do not iterate based on position count; instead, isValid my return false during any of the 
    /// iteration functions. In that case, it is best to get what points are there and get out of
    /// your loop.
    /// </summary>
    public interface IFollower
    {
        /// <summary>
        /// isValid may turn false between calls, so check it on each call and do not trust a count
        /// taken earlier.
        /// </summary>
        bool isValid { get; }

        /// <summary>
        /// Returns a position exactly the target distance along the path.
        /// </summary>
        Vector3 GetPositionAtDistance(Vector3 ownPos, float targetDistance);

        /// <summary>
        /// Returns the target position along the line, and whether you need to reverse flow direction you're following.
        /// </summary>
        Vector3 GetPositionAtDistance(Vector3 ownPos, float targetDistance, out bool needToReverse);

        /// <summary>
        /// Where we send our subscribers to
        /// </summary>
        Vector3 referencePos { get; }
    }
}
