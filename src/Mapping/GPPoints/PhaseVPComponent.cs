/*
 * Holds a PhaseVPZoneData and calls its Validate whenever the editor validates this component, if
 * one is assigned.
 */
using meldefen.Regiments.Zones;
using UnityEngine;

namespace meldefen.Mapping.GPPoints
{
    public class PhaseVPComponent : MonoBehaviour
    {
        public PhaseVPZoneData vpData;



        private void OnValidate()
        {
            if (vpData != null)
            {
                vpData.Validate();
            }
        }
    }
}
