using System;
using UnityEngine;

namespace meldefen.Regiments
{
    /// Wrapper for the values to be pasted onto tex/environment layer (map damage, i.e. crater/tracks/dig/brightness)
    /// ---------------------------
    [Serializable]
    public class MapDamageValues
    {
        // The amount of damage (Red channel)
        public float damage;

        // The amount of trampling (Green channel)
        public float trample;

        // The amount of "dirt" (Blue channel)
        public float dirt;

        // The amount of disturbance (Alpha channel)
        public float disturb;

        /// <summary>
        /// Construct this object from float values
        /// </summary>
    	public MapDamageValues(float damage, float trample, float dirt, float disturb) {
            this.damage = damage;
            this.trample = trample;
            this.dirt = dirt;
            this.disturb = disturb;
        }

        /// <summary>
        /// Retrieve this object as a vector-4 to use in GPU calculations
        /// </summary>
    	public Vector4 GetVector() {
            // The components follow the RGBA order above: damage, trample, dirt, disturb map to x,
            // y, z, w.
            return new Vector4(damage, trample, dirt, disturb);
        }
    }
}
