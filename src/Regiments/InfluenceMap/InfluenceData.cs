/*
 * Holds a presence value and three control values, each paired with the value it was constructed
 * with. Fade interpolates every value from that starting point toward zero. The + operator adds
 * two instances field by field into a new instance.
 */
using UnityEngine;

namespace meldefen.Regiments.InfluenceMap
{
    public class InfluenceData
    {
        public float presence { get; protected set; }
        public float controlDirect { get; protected set; }
        public float controlIndirect { get; protected set; }
        public float controlAA { get; protected set; }

        /// <summary>
        /// Starting values set by the constructors. Fade always interpolates from these rather than
        /// from the current values, so repeated Fade calls set the values for t directly instead of
        /// compounding.
        /// </summary>
        float initPresence;
        float initControlDirect;
        float initControlIndirect;
        float initControlAA;

        public InfluenceData()
        {
            presence = initPresence = 0;
            controlDirect = initControlDirect = 0;
            controlIndirect = initControlIndirect = 0;
            controlAA = initControlAA = 0;
        }

        public InfluenceData(float presence, float control, float controlIndirect, float controlAA)
        {
            this.presence = initPresence = presence;
            this.controlDirect = initControlDirect = control;
            this.controlIndirect = initControlIndirect = controlIndirect;
            this.controlAA = initControlAA = controlAA;
        }

        /// <summary>
        /// Sets each value to its initial value scaled by (1 - t); with initPresence 8 and t 0.25,
        /// presence becomes 6. Mathf.Lerp clamps t to 0..1, so any t at or past 1 gives zero and
        /// negative t gives the initial value.
        /// </summary>
        public void Fade(float t)
        {
            presence = Mathf.Lerp(initPresence, 0, t);
            controlDirect = Mathf.Lerp(initControlDirect, 0, t);
            controlIndirect = Mathf.Lerp(initControlIndirect, 0, t);
            controlAA = Mathf.Lerp(initControlAA, 0, t);
        }

        /// <summary>
        /// The sum's initial values are the operands' current values added together, so fading the
        /// result later starts from the combined totals rather than from either operand's original
        /// values.
        /// </summary>
        public static InfluenceData operator +(InfluenceData dataA, InfluenceData dataB)
        {
            float presence = dataA.presence + dataB.presence;
            float control = dataA.controlDirect + dataB.controlDirect;
            float controlIndirect = dataA.controlIndirect + dataB.controlIndirect;
            float controlAA = dataA.controlAA + dataB.controlAA;

            return new InfluenceData(presence, control, controlIndirect, controlAA);
        }
    }
}
