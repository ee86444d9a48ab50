/*
 * Fades its group out over 0.15 seconds while the platoon tooltip is shown and back in when it
 * hides. It listens to the tooltip's events only while enabled.
 */
using UnityEngine;

using meldefen.Fadeables;

namespace meldefen.Regiments.GUI {
	public class HideOnPltTooltip : MonoBehaviour {
		public FadeGroup fadeGroup;

		void OnEnable() {
			// With no tooltip present nothing is subscribed, and OnDisable skips unsubscribing in
			// the same case.
			if(Tooltips.PlatoonTooltip.active == null)
				return;

			Tooltips.PlatoonTooltip.active.OnShow += PopUpShowHandler;
			Tooltips.PlatoonTooltip.active.OnHide += PopUpHideHandler;
		}

		void OnDisable() {
			if(Tooltips.PlatoonTooltip.active == null)
				return;

			Tooltips.PlatoonTooltip.active.OnShow -= PopUpShowHandler;
			Tooltips.PlatoonTooltip.active.OnHide -= PopUpHideHandler;
		}

		private void PopUpShowHandler() {
			fadeGroup.FadeOut(0.15f);
		}

		private void PopUpHideHandler() {
			fadeGroup.FadeIn(0.15f);
		}
	}
}
