/*
 * Holds designer-set data for an air assault event card: which platoons to use, a 300-unit radius,
 * a counterattack strength, a counterattack delay of 1 to 4 minutes, and camo and decal settings.
 */
using System.Collections.Generic;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.SaveStates;
using UnityEngine;

namespace meldefen.Regiments.GameModes.EventCards
{
    [CreateAssetMenu(menuName = "Gameplay/EventCards/AirAssaultCard")]
    public class AirAssaultEventCardParameters : EventCardParametersBase
    {
        public List<PlatoonParameters> platoons;
        public float radius = 300f;
        public float counterAtkStrength = 500f;
        public FloatRange counterAtkDelay_Minutes = new FloatRange(1, 4);

        public CamoParameters camoParams;
        public DecalParameters decalParams;
    }
}
