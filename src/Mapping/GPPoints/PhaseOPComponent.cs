/*
 * Holds a PhaseOPZoneData and calls its Validate whenever the editor validates this component, if
 * one is assigned.
 */
using meldefen.Regiments.Zones;
using UnityEngine;

namespace meldefen.Mapping.GPPoints
{
    public class PhaseOPComponent : MonoBehaviour
    {
        public PhaseOPZoneData opData;



        private void OnValidate()
        {
            if (opData != null)
            {
                opData.Validate();
            }
        }
    }
}
