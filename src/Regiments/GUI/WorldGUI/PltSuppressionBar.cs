/*
 * Bar filler whose fill is the platoon's relative suppression and whose tint follows the
 * suppression state.
 */
#region Using Directives

using UnityEngine;
using UnityEngine.UI;
#endregion

namespace meldefen.Regiments.GUI.WorldGUI
{
	public class PltSuppressionBar : PltBarFiller {
		#region Protected stuff
		
		protected override void Update() {
			base.Update();

			// Keeps the bar's current alpha and swaps only RGB. Any state not listed leaves the
			// color unchanged.
			float curAlpha = bar.color.a;

			switch (platoon.suppression.currentState) {
				case eSupressionState.Calm:
					bar.color 	= new Color(0.8f, 0.8f, 0.8f, curAlpha);
					break;
				case eSupressionState.Supressed:
					bar.color 	= new Color(0.9f, 0.4f, 0.2f, curAlpha);
					break;
				case eSupressionState.Panic:
					bar.color 	= new Color(1.00f, 0.2f, 0.2f, curAlpha);
					break;
				default:
					break;
			}
		}

		protected override float GetFillProgress() {
			return platoon.suppression.relativeSuppression;
		}

		#endregion
	}
}
