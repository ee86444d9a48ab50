/*
 * Tags a label element with an ePltLabelMarker and a secondary ID, which defaults to 0.
 */
using UnityEngine;
using meldefen.Regiments.Platoons;

namespace meldefen.Regiments.GUI.WorldGUI
{
    public class PltLabelMarker : MonoBehaviour
    {
        public ePltLabelMarker marker;
        public int secondaryID = 0;
    }
}
