/*
 * Declares three influence records for a platoon, direct, indirect and ADA, each pairing a maximum
 * range with a value.
 */
using UnityEngine;

namespace meldefen.Regiments.Platoons
{
    // Manages platoon influence operation
    public class PlatoonInfluence : PlatoonBaseClass
    {
        struct InfluenceData
        {
            public float maxRange;
            public float value;

            public InfluenceData(float maxRange, float value)
            {
                this.maxRange = maxRange;
                this.value = value;
            }
        }

        InfluenceData directInfluence;
        InfluenceData indirectInfluence;

        InfluenceData ADAInfluence;
    }
}
