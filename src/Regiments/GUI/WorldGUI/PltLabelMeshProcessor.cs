/*
 * Holds a source label object, a material and a result name, plus a private record that pairs a
 * label Image with its marker, secondary ID and z level.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using meldefen.Regiments.Platoons;

namespace meldefen.Regiments.GUI.WorldGUI
{
    public class PltLabelMeshProcessor: MonoBehaviour
    {
        public GameObject sourceLabel;
        public Material material;
        public string resultName = "PltLabel_CombinedMesh";
        
        private class ElementRecord {
            public Image image;
            public ePltLabelMarker marker;
            public int secondaryID;
            public int zLevel;

            public ElementRecord(Image image, ePltLabelMarker marker, int secondaryID, int zLevel) {
                // A null image throws ArgumentNullException, so every record holds an Image.
                this.image = image ?? throw new ArgumentNullException(nameof(image));
                this.marker = marker;
                this.secondaryID = secondaryID;
                this.zLevel = zLevel;
            }
        }
    }
}
