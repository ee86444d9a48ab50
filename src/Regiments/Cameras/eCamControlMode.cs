using UnityEngine;

namespace meldefen.Regiments.Cameras
{
    /// <summary>
    /// Standard, Free and Cine are the three camera modes. In Cine the camera is driven from
    /// outside, not by player control.
    /// </summary>
    public enum eCamControlMode
    {
        /// <summary>
        /// The default camera control mode. Camera focuses on a point in space.
        /// </summary>
        Standard,

        /// <summary>
        /// Freelook mode, in which the camera focuses on a point at a specified distance ahead.
        /// </summary>
        Free,

        /// <summary>
        /// Cinematic camera mode, in which the camera is manually controlled by an external script.
        /// </summary>
        Cine
    }
}
