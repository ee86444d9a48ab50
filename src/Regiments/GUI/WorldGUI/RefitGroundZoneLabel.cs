/*
 * Tints a refit ground zone's image to the zone's allegiance at 0.7 alpha every frame. It hides
 * the image while the global zone-hiding override is set.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using meldefen.Regiments.Zones;

namespace meldefen.Regiments.GUI.WorldGUI
{
    public class RefitGroundZoneLabel : ZoneLabelBase
    {
        [SerializeField]
        private Image image;

        public void Setup(ZoneCore zone)
        {
            // The zone comes through the base Subscribe, and Update reads it as the inherited
            // zone.
            Subscribe(zone);
        }

        void Update()
        {
            Color color = zone.allegiance.allegianceColor._SwitchAlpha(0.7f);
            image.color = color;

            image.enabled = !RENDERINGOVERRIDES.HIDE_ZONES;
        }
    }
}
