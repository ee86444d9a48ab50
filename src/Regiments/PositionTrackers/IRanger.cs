using System.Collections.Generic;

namespace meldefen.Regiments.PositionTrackers
{
    /// <summary>
    /// A ranger can work in three modes.
    ///     1) A regular tracker with a distance limit.
    ///     2) A follower with a distance limit.
    ///     3) A multi-tracker with a distance limit. (As a querist, a multitracker is required, along with a tracker or regular follower).
    ///     
    /// It differs from a tracker in that it also checks whether the target is within optimal ranges, and how far it is from that range.
    /// If the target is not in range, it produces a correction vector.
    /// </summary>
    public interface IRanger
    {
        /// <summary>
        /// Ranges can be several and need not touch, which is why there is a closest-range lookup.
        /// </summary>
        List<FloatRange> optimalRanges { get; }
        bool IsInRange(float range);
        FloatRange GetClosestRange(float refRange);

        /// <summary>
        /// A negative distance means that we are already in range.
        /// </summary>
        float GetDistanceToNearestRange(float refRange);
    }
}
