/*
 * Serializable tracer and seeding settings for the inspector. The Range attributes limit inspector
 * input only, not values set from code. SubfieldMaker.GetRolls also seeds from rngSeed.
 */
using System;
using UnityEngine;

namespace meldefen.Mapping.Markup.TensorShapes
{
    [Serializable]
    public class StreamlineTracerConfig
    {
        [Range(1, 200)]
        public float            traceStep           = 50;

        [Range(1, 10000)]
        public int              seedCount           = 1000;

        public int              rngSeed             = 13371337;
        /// <summary>
        /// GetRolls reseeds from rngSeed without reading this flag.
        /// </summary>
        public bool             useRNGSeed          = true;

        [Space(3), Range(1, 1000)]
        public float            segmentLengthBeforeSeed = 500;

        [Range(0, 1000)]
        public float            seedProximityLimit  = 100;
        [Range(0, 1000)]
        public float            sideClearance       = 100;
        [Range(0.01f, 1.0f)]
        public float   magnitudeLimit      = 0.1f;

        [Space(3), Range(0.0f, 2.0f)]
        public float   vectorFieldMult     = 1.0f;
    }
}
