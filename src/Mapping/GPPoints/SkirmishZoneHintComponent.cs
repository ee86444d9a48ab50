/*
 * Tags a zone with a skirmish hint; the enum has a single value, NoMeetEngPreplacement.
 */
using UnityEngine;

namespace meldefen.Mapping.GPPoints
{
    public class SkirmishZoneHintComponent : MonoBehaviour
    {
        public eSkirmishZoneHint hint;

        public enum eSkirmishZoneHint
        {
            NoMeetEngPreplacement
        }
    }
}
