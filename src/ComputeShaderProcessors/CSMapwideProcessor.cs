using UnityEngine;
using UnityEngine.Assertions;
using meldefen.Regiments;
using meldefen.DebugVisualization;
using meldefen.Math3d;

namespace meldefen.ComputeShaderProcessors
{
    /// <summary>
    /// Base class for processors that happen to the whole map. This kernel can translate position and size
    /// of a circle from world world space to the pixels of the texture, and place data to it.
    /// </summary>
    public abstract class CSMapwideProcessor : CSProcessorBase
    {
        public float metersPerPixel = 10f; //Size of a pixel of the texture in real distance. Setting value to '10' results in a texture with resolution equals to 1 pixel per 10 meters.

        public int resolutionX
        {
            get
            {
                // Example: a playWidth of 1000 with 10 m per pixel gives 100 pixels. Rounding up
                // covers a partial last pixel.
                return Mathf.CeilToInt(MapInfo.playWidth / metersPerPixel);
            }
        }

        public int resolutionY
        {
            get
            {
                return Mathf.CeilToInt(MapInfo.playLength / metersPerPixel);
            }
        }

        /// <summary>
        /// Turns a world distance into a length in pixels, e.g. 25 m / 10 = 2.5 px.
        /// </summary>
        public float distanceToTextureSpace(float distance)
        {
            return distance / metersPerPixel;
        }

        public Vector2 ToTextureSpace(Vector3 position)
        {
            // Normalised map UV scaled to pixels, so (0.5, 0.5) maps to the texture centre.
            Vector3 n = MapInfo.GetNormalizedUVAtPoint(position, false);
            return new Vector2(n.x * resolutionX, n.y * resolutionY);
        }
    }
}
