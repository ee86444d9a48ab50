/*
 * Label element that fades its canvas group in over one second when Show is called.
 */
using UnityEngine;

using meldefen.Regiments.Units;
using meldefen.Fadeables;

namespace meldefen.Regiments.GUI.WorldGUI
{
	public class PltLabelScoutTarget : WorldUIModulePlatoonLinked {
		public IndependentFadeableCanvasGroup ifcg;

		public void Show() {
			ifcg.FadeIn(1f);
		}
	}
}
