using UnityEngine;

namespace meldefen.Regiments.PositionTrackers
{
    /// <summary>
    /// A tracker has a single bit of logic - it has a position that updates to a something later on.
    /// Trackers exist because client code should not be dependent upon the implementation, and should
    /// not need to worry about the reference frame when calculating relative position, direction or
    /// distance. It only needs to decide what action to take based on that.
    /// 
    /// It is orthogonal to Unity's transform.position for a target: we're saying that a tracker
    /// reports, to all its subscribers, that a certain object is at a certain position.
    /// Based on that, the subscribers need to take action.
    /// Whether the object moved or stay put from the start doesn't matter: they only care abour the latest spot.
    /// 
    /// For these purposes, having a single position per target is good.
    /// Some IUnits may do special stuff, but that's for special circumstances.
    /// </summary>
    public interface ITracker
    {
        /// <summary>
        /// Check isValid before reading position, since the tracked object can go away.
        /// </summary>
        bool isValid { get; }
        Vector3 position { get; }
        /// <summary>
        /// RegisterVisit sets wasVisited, so callers can mark a target as reached.
        /// </summary>
        void RegisterVisit();
        bool wasVisited { get; }
    }
}
