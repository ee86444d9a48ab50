using System;
using UnityEngine;

namespace meldefen.Regiments
{
    /// Data to encapsulate what affect a given destructive event has on a terrain layer
    /// -------------------------
    [Serializable]
    public class MapDamageData {

        // The radius of the destructive event
        public float radius;

        // Whether to start fires if cast on map
        public bool startFires;

        // Whether to spawn impact particles if cast on map
        public bool spawnImpactParticles;

        // Whether it is a silent cast (for texture masking VFX, primarily)
        public bool doSilentCast;

        // Use flat pattern across all terrains
        public bool useFlatValue;

        // The values to affect the terrain layer
        public MapDamageValues values;

        // Whether to affect environment objects
        public bool castForPropEffects = true;

        /// <summary>
        /// The constructor never sets useFlatValue, so it keeps the false default. The parameter
        /// order also differs from the field order: spawnImpactParticles comes before startFires.
        /// </summary>
        public MapDamageData(MapDamageValues values, float radius, bool spawnImpactParticles = true, bool startFires = true, bool castForPropEffects = true, bool doSilentCast = false) {
            this.values = values;
            this.radius = radius;
            this.startFires = startFires;
            this.spawnImpactParticles = spawnImpactParticles;
            this.castForPropEffects = castForPropEffects;
            this.doSilentCast = doSilentCast;
        }
    }
}
