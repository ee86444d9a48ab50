/*
 * A VP value label whose text and visibility are set from outside through SetValue and
 * ToggleVisibility. Its canvas starts hidden.
 */
using UnityEngine;
using TMPro;

namespace meldefen.Regiments.GUI.WorldGUI
{
    public class VPZoneLabel : ZoneLabelBase
    {
        [SerializeField]
        protected TextMeshProUGUI vpValue;


        [SerializeField]
        protected GameObject vpLabelGO;

        void Awake()
        {
            // The canvas stays hidden until ToggleVisibility(true) is called.
            canvas.enabled = false;
        }

        public void SetValue(int value)
        {
            vpValue.text = value.ToString();
        }

        public void ToggleVisibility(bool isVisible)
        {
            canvas.enabled = isVisible;
        }
    }
}
