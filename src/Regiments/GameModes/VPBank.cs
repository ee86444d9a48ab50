/*
 * This scene singleton holds each side's vote points as floats, capped at maxPoints. AddPoints
 * adds, clamps and raises VPsAdded. SetPoints overwrites a side's total without clamping or
 * raising the event. Callers read whole points rounded down, or progress as a fraction of the
 * maximum. Init must set the maximum before points are added.
 */
using meldefen.Regiments.Platoons;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    public class VPBank : MonoBehaviour
    {
        private static readonly SceneSingletonAccessor<VPBank> ia = new SceneSingletonAccessor<VPBank>(false);
        public static VPBank active => ia.instance;

        public int maxPoints { get; protected set; }

        protected float redVPs;
        protected float blueVPs;

        public event System.Action<eSides, float> VPsAdded;

        public int RedVPs => Mathf.FloorToInt(redVPs);
        public int BlueVPs => Mathf.FloorToInt(blueVPs);

        /// <summary>
        /// With 250 points out of 1000, progress is 0.25.
        /// </summary>
        public float RedProgress => redVPs / maxPoints;
        public float BlueProgress => blueVPs / maxPoints;

        public void Init(int maxPoints)
        {
            this.maxPoints = maxPoints;
        }

        public void SetPoints(eSides side, int value)
        {
            // Sides other than Red and Blue are ignored.
            if (side == eSides.Red)
                redVPs = value;
            else if (side == eSides.Blue)
                blueVPs = value;
        }

        public void AddPoints(eSides side, float value)
        {
            if (side == eSides.Red)
            {
                redVPs += value;
                // Before Init, maxPoints is 0, so every total is clamped to 0. The clamp also
                // keeps negative additions from going below zero.
                redVPs = Mathf.Clamp(redVPs, 0, maxPoints);
                // The event reports the value requested, even when clamping added less or nothing.
                VPsAdded?.Invoke(side, value);
            }
            else if (side == eSides.Blue)
            {
                blueVPs += value;
                blueVPs = Mathf.Clamp(blueVPs, 0, maxPoints);
                VPsAdded?.Invoke(side, value);
            }
        }
    }
}
