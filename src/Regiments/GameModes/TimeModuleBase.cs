using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    /// <summary>
    /// Empty base kept alongside the interface that the time modules implement.
    /// </summary>
    public abstract class TimeModuleBase : MonoBehaviour
    {

    }

    /// <summary>
    /// Common view of match time, whether it counts down or up.
    /// </summary>
    public interface ITimeModule
    {
        /// <summary>
        /// In Minutes
        /// </summary>
        float timeLimitMins { get; }
        bool isCritical { get; }
        bool isDone { get; }

        /// <summary>
        /// Normalized time value - used for time progress bar
        /// </summary>
        float displayTimeT { get; }

        /// <summary>
        /// Time displayed in the top bar
        /// </summary>
        float displayTime { get; }

        /// <summary>
        /// In GAME seconds, which may be affected by time scaling
        /// </summary>
        float timePassed { get; }

        /// <summary>
        /// In REAL seconds
        /// </summary>
        float realTimePassed { get; }
    }
}
