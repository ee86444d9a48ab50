/*
 * Serializable settings that DeathEffectPlayer reads: when the effects play, which effects can be
 * chosen, and whether spawned effects follow the part.
 */
using System.Collections.Generic;

namespace meldefen.Regiments.Units.Rigging
{
    [System.Serializable]
    public class DeathEffectsData
    {
        public ePlayMoment playMoment;

        public List<DeathEffect> effects;

        public bool followPart;

        public enum ePlayMoment
        {
            Immediate,
            OnStop
        }
    }
}
