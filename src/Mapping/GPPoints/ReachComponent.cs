/*
 * Stores two eZoneReach values for a zone, enyReach and allyReach.
 */
using meldefen.Regiments.Zones;
using UnityEngine;

namespace meldefen.Mapping.GPPoints
{
    public class ReachComponent : MonoBehaviour
    {
        public eZoneReach enyReach;
        public eZoneReach allyReach;
    }
}
