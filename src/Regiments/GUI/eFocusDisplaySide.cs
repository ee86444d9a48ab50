using UnityEngine;

namespace meldefen.Regiments.GUI
{
    /// <summary>
    /// InsideLeft and Center choose a side from the screen position, not from a fixed setting. The
    /// split is at x = 0.5, and Center also tests y between 0.45 and 0.55.
    /// </summary>
    public enum eFocusDisplaySide
    {
        /// <summary>
        /// Normal left side, use left StaticGroup
        /// </summary>
        Left,

        /// <summary>
        /// Use right StaticGroup
        /// </summary>
        Right,

        /// <summary>
        /// Up-slant style. Use Up StaticGroup
        /// </summary>
        Up,

        /// <summary>
        /// Down-slant style. Use Down StaticGroup
        /// </summary>
        Down,

        /// <summary>
        /// Use left StaticGroup if screen position > 0.5, else right.
        /// </summary>
        InsideLeft,

        /// <summary>
        /// If screen position x > 0.5, use left StaticGroup, else right.
        /// Also center if y >0.45 && y < 0.55, else same as InsideLeft.
        /// </summary>
        Center
    }
}
