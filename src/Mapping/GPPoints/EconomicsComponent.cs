/*
 * Attaches an EconomicsZoneData instance to a GameObject for inspector editing.
 */
using UnityEngine;
using meldefen.Regiments.Zones;

namespace meldefen.Mapping.GPPoints
{
    public class EconomicsComponent : MonoBehaviour
    {
        public EconomicsZoneData ezd;
    }
}
