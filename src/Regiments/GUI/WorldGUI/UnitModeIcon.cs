/*
 * Each frame, picks the platoon's mode icon: the helicopter icon always wins, then a sprite per
 * mode.
 */
using UnityEngine;
using UnityEngine.UI;

using meldefen.Localization;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Units;

namespace meldefen.Regiments.GUI.WorldGUI
{
	public class UnitModeIcon : WorldUIModulePlatoonLinked {
		public Sprite combatIcon;
		public Sprite marchIcon;
		public Sprite emplacedIcon;
		public Sprite heloIcon;
		protected Image icon;

		
		protected override void Start() {
			base.Start();
			icon = GetComponent<Image>();
		}

		void Update() {
            if (platoon.parameters.isHelicopter) {
                icon.sprite = heloIcon;
            } else {
                switch (platoon.mode.currentMode) {
                    case ePltMode.Standard:
                        // Standard mode shows the emplaced icon for artillery and the combat icon
                        // for everything else.
                        if (platoon.parameters.isArtillery) {
                            icon.sprite = emplacedIcon;
                        } else {
                            icon.sprite = combatIcon;
                        }

                        break;
                    // Special and Retreat share the march icon.
                    case ePltMode.Special:
                        icon.sprite = marchIcon;
                        break;
                    case ePltMode.Retreat:
                        icon.sprite = marchIcon;
                        break;
                    default:
                        // Any other mode clears the sprite.
                        icon.sprite = null;
                        break;
                }
            }
		}
	}
}
