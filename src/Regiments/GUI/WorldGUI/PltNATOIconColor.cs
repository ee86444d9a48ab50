/*
 * Recolors a platoon's symbol, its backing shadow and its allegiance marker each frame. The colors
 * come from the commander's color plus selection and hover state, and icon and shadow alpha are
 * then forced to 0.9.
 */
#region Using Directives
using UnityEngine;
using UnityEngine.UI;

using meldefen.Regiments.Platoons;
using meldefen.Regiments.UserActions;
#endregion

namespace meldefen.Regiments.GUI.WorldGUI
{
	public class PltNATOIconColor 	: WorldUIModulePlatoonLinked
	{
		public Image icon;
		public Image shadow;
		public Image allegiance;

		[Space(5)] public Sprite bkgIdle;
		[Space(5)] public Sprite bkgSelected;
		
		public Color iconColorSelected;
		public Color iconColorUnselected;

		protected void Update() {
			AdjustColor();
			AdjustAlpha();
		}

		void AdjustColor() {
			bool isPlayerOwned 				= platoon.isPlayerPlatoon;
			Color plyColor 					= platoon.commander.color;
			// Uses the selected fill whenever the platoon is hovered or selected.
			var fillColor					= (isFocused || platoon.isSelected) ? iconColorSelected : iconColorUnselected;

			if (platoon.isRetreating) {
				icon.color 					= fillColor.GetDesaturatedColor();
				shadow.color				= plyColor.GetDesaturatedColor();
				allegiance.color			= fillColor.GetDesaturatedColor();
			} else if (isFocused && !platoon.isSelected && isPlayerOwned) {
				icon.color					= fillColor;
				shadow.color				= plyColor;
				allegiance.color			= plyColor;
			} else {

				if (isPlayerOwned) {
					// Multiplying by 0.8 also scales alpha, but AdjustAlpha resets the icon alpha
					// to 0.9 afterwards.
					icon.color 				= platoon.isSelected ? fillColor : fillColor * 0.8f;
				} else {
					// Platoons the player does not own blend 30% of the way toward the commander
					// color.
					icon.color 				= Color.Lerp(fillColor, plyColor, 0.3f);
				}
				shadow.color				= plyColor.GetIconSelectionColor(platoon.isSelected);
				// The shadow sprite is set only in this branch, so retreating or hovered platoons
				// keep their last sprite.
				shadow.sprite				= platoon.isSelected ? bkgSelected : bkgIdle;

				allegiance.color			= Color.Lerp(fillColor, plyColor, 0.3f);
			}
		}

		void AdjustAlpha() {
			float alphaMult						= 0.9f;
			icon.color							= icon.color._SwitchAlpha(alphaMult);
			shadow.color						= shadow.color._SwitchAlpha(alphaMult);
		}

		/// <summary>
		/// Cursor-based focus, separate from the platoon's IsFocused. It is false while the cursor
		/// is over UI, and true when the cursor's platoon is this one or an active drag selection
		/// covers it.
		/// </summary>
		bool isFocused {
			get {
				if (CursorData.active.isOverUI) {
					return false;
				} else if (CursorData.active.playerPlatoon == platoon) {
					return true;
				} else if (SelectionUserAction.instance.isActiveDragSelection && SelectionUserAction.instance.IsPltFocused(platoon, true)) {
					return true;
				}

				return false;
			}
		}
	}
}
