/*
 * Each frame, activates the first N icons of the preassigned array, where N is the platoon's unit
 * count; units beyond the array length get no icon.
 */
using UnityEngine;
using UnityEngine.UI;

using meldefen.Localization;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Units;

namespace meldefen.Regiments.GUI.WorldGUI
{
	public class PltLabelUnitCountIcons : WorldUIModulePlatoonLinked {
		public GameObject		iconPrefab;
		public GameObject[] 	icons;

		void Update() {
			var count = platoon.unitCount;
			for (int i = 0; i < icons.Length; i++) {
				bool isActive = i < count;
				icons[i].SetActiveLazy(isActive);
			}

		}
	}
}
