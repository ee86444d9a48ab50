/*
 * Shows the platoon's remaining supply points, floored to an integer. Text and icon are halved in
 * brightness and alpha when no points remain.
 */
#region Using Directives

using UnityEngine;
using UnityEngine.UI;

using TMPro;


using meldefen.Regiments.Platoons;
using meldefen.Regiments.Platoons.Modules;
#endregion

namespace meldefen.Regiments.GUI.WorldGUI
{
	public class PltSuppliesCount : WorldUIModulePlatoonLinked {
		PlatoonSupplyModule supModule;
		
		public Image		icon;
		public TextMeshProUGUI		text;

		protected override void OnEnable() {
			base.OnEnable();
			// The supply module is looked up once per enable, among the platoon's children.
			supModule = platoon.GetComponentInChildren<PlatoonSupplyModule>();
		}

		void Update() {
			var col 		= supModule.remainingSupPoints > 0 ? Color.white : Color.white * 0.5f ; 
			text.color 		= col;
			icon.color 		= col;
			text.text 		= Mathf.FloorToInt(supModule.remainingSupPoints).ToString();
		}
	}
}
