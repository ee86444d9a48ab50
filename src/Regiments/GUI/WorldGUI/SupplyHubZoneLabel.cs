/*
 * Tints a supply hub zone's icon every frame to its allegiance color, lightened toward white.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using meldefen.Regiments.Zones;

namespace meldefen.Regiments.GUI.WorldGUI
{
    public class SupplyHubZoneLabel : ZoneLabelBase
    {
        [SerializeField]
        private Image iconImg;

        private SupplyHubZone supZone;

        public void Setup(SupplyHubZone supZone)
        {
            this.supZone = supZone;   
        }

        void Update()
        {
            Color color = supZone.core.allegiance.allegianceColor._SwitchAlpha(1f);
            // The icon color moves 30% of the way toward white. For example, red (1, 0, 0) becomes
            // (1, 0.3, 0.3).
            iconImg.color = Color.Lerp(color, Color.white, 0.3f);
        }
    }
}
