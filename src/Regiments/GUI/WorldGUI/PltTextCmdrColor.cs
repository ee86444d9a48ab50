/*
 * Colors a commander text each frame from platoon state. Retreating desaturates it, hovering
 * brightens it, and selected or standard colors are dimmed slightly.
 */
#region Using Directives

using UnityEngine;
using UnityEngine.UI;

using TMPro;
using meldefen.Regiments.Platoons;
#endregion

namespace meldefen.Regiments.GUI.WorldGUI
{
	public class PltTextCmdrColor : WorldUIModulePlatoonLinked {
		[SerializeField] TextMeshProUGUI text;

		public Color	stdColor;
		public Color	selectedColor;
		
		protected void Update() {
			AdjustColor();
		}

		void AdjustColor() {
			if (platoon.isRetreating) {
				text.color 		= stdColor._AdjHSV(1, 0.15f, 0.6f);
			} else if (platoon.IsFocused(true) && !platoon.isSelected) {
				text.color 		= selectedColor * 1.1f;
			} else {
				// Selected uses 95% of the selected color; everything else uses 85% of the
				// standard color.
				text.color 		= platoon.isSelected ? selectedColor._Mult(0.95f) : stdColor._Mult(0.85f);
			}
		}
	}
}
