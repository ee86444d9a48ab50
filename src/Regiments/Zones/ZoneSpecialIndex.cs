/*
 * Attaches a pair of integer IDs to a game object; AddComponent creates the component on the given
 * object and sets both IDs in one call.
 */
using UnityEngine;

namespace meldefen.Regiments.Zones
{
    public class ZoneSpecialIndex : MonoBehaviour
    {
        public int primaryID;
        public int secondaryID;

        public static ZoneSpecialIndex AddComponent(GameObject go, int primaryID, int secondaryID)
        {
            ZoneSpecialIndex component = go.AddComponent<ZoneSpecialIndex>();
            component.primaryID = primaryID;
            component.secondaryID = secondaryID;
            return component;
        }
    }
}
