/*
 * Tints a spawn zone's icon every frame to the zone's allegiance color at full opacity.
 */
using meldefen.Regiments.Zones;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using meldefen.Localization;

namespace meldefen.Regiments.GUI.WorldGUI
{
    public class SpawnZoneLabel : ZoneLabelBase
    {
        SpawnZone spawnZone;

        [SerializeField]
        Image icon;

        public void Setup(SpawnZone spawnZone)
        {
            // Must run before Update, because spawnZone is read without a null check.
            this.spawnZone = spawnZone;
        }

        void Update()
        {
            Color color = spawnZone.core.allegiance.allegianceColor._SwitchAlpha(1f);

            icon.color = color;
        }
    }
}
