/*
 * Holds the settings used to shape terrain height around one boundary path: a flat level, an
 * outward slope length, a slope blend, a mode and optional Perlin noise. The values come either
 * straight from the first constructor or, through the second, from a HeightAreaBase, whose noise
 * settings are copied only when it reports hasHeightNoise.
 */
using meldefen.Regiments;
using meldefen.Math3d;
using UnityEngine;

namespace meldefen.Mapping
{
    public class HeightDataProvider
    {
        public MPath boundary { get; protected set; }
        public Bounds bounds { get; protected set; }

        public float slopeBlend;
        public float slopeLength; //outward
        public float flatLevel;
        public eHeightDataMode heightMode;

        public bool hasHeightNoise;
        public float perlinVal;
        public float perlinStep;

        public HeightDataProvider(MPath boundary, eHeightDataMode heightMode, float slopeLength, float flatLevel, float slopeBlend)
        {
            this.slopeLength = slopeLength;
            this.flatLevel = flatLevel;
            this.slopeBlend = slopeBlend;
            this.heightMode = heightMode;
            this.boundary = boundary;
            // Unity's Bounds is a struct, so this is a snapshot of the path's bounds; assigning
            // boundary later does not update it.
            this.bounds = boundary.bounds;
        }

        public void SetNoiseParameters(float perlinStep, float perlinVal)
        {
            hasHeightNoise = true;
            this.perlinStep = perlinStep;
            this.perlinVal = perlinVal;
        }

        public HeightDataProvider(MPath boundary, eHeightDataMode heightMode, HeightAreaBase area)
            :this(boundary, heightMode, area.defaultSlope, area.defaultHeight, area.slopeBlend)
        {
            if (area.hasHeightNoise)
            {
                float noiseVal, noiseStep;
                // The area hands back value then step, but SetNoiseParameters takes step then
                // value, so the order is reversed on the next line.
                area.GetHeightNoiseParams(out noiseVal, out noiseStep);
                SetNoiseParameters(noiseStep, noiseVal);
            }
        }
    }
}
