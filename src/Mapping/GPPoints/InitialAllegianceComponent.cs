/*
 * Stores a starting side, which GarrisonComponent copies onto its preset spawn events.
 */
using UnityEngine;

namespace meldefen.Mapping.GPPoints
{
    public class InitialAllegianceComponent : MonoBehaviour
    {
        public Regiments.eSides side;
    }
}
