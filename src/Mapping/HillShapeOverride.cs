using System;
using System.Linq;
using meldefen.Meshing;
using UnityEngine;

namespace meldefen.Mapping
{
    public class HillShapeOverride : MonoBehaviour
    {
        /// <summary>
        /// Object height. The height of the 'hill'
        /// </summary>
        public float height = 15;
        /// <summary>
        /// Slope - number from -90 to 90
        /// Provide positive values for 'upward' hills and negative for 'downward' hills
        /// </summary>
        public float slope = 75;
        /// <summary>
        /// Blend distance - the distance the hills' smoothes over
        /// </summary>
        public float blend = 5;
        public bool hasHeightNoise = false;
        public float perlinStep = 10;
        public float perlinValue = 5;

        /// <summary>
        /// Slope plus the blend at both sides. Example: 75 + 2 * 5 = 85.
        /// </summary>
        public float totalSlope => slope + 2 * blend;

        /// <summary>
        /// Adds the component and sets the main shape values; noise settings keep their defaults.
        /// </summary>
        public static HillShapeOverride AddTo(GameObject go, float height = 15, float slope = 75, float blend = 5)
        {
            HillShapeOverride hillOverride = go.AddComponent<HillShapeOverride>();
            hillOverride.height = height;
            hillOverride.slope = slope;
            hillOverride.blend = blend;

            return hillOverride;
        }
    }
}
