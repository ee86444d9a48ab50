/*
 * Shows the platoon's banked victory points, floored to an integer. Text and icon are dimmed to
 * 66% (alpha included) when nothing is banked.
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
	public class PltVPBankCount : WorldUIModulePlatoonLinked {
		PlatoonVPBankModule bank;
		
		public Image		icon;
		public TextMeshProUGUI		text;

		protected override void OnEnable() {
			base.OnEnable();
			// The bank module is looked up once per enable, among the platoon's children.
			bank = platoon.GetComponentInChildren<PlatoonVPBankModule>();
		}

		void Update() {
			var vpCount		= bank.bankedVPs;
			var col 		= vpCount > 0 ? Color.white : Color.white * 0.66f;
			text.color 		= col;
			icon.color 		= col;
			text.text 		= Mathf.FloorToInt(vpCount).ToString();
		}
	}
}
