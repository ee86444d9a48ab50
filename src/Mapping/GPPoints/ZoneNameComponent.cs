/*
 * Holds the zoneLocIDs string array for a zone.
 */
using UnityEngine;

namespace meldefen.Mapping.GPPoints
{
    public class ZoneNameComponent : MonoBehaviour
    {
        public string[] zoneLocIDs;
    }
}
