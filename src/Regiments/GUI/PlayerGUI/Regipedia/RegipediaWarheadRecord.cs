/*
 * Fills one warhead panel with three label and value pairs. Init picks the background colour from
 * isSoft and stores the projectile and the warhead. UpdateStrings sets the name and then
 * dispatches on the warhead's runtime type to the direct or area parser. A warhead of neither type
 * gets only its name.
 */
using meldefen.Regiments.Projectiles.Warheads;
using meldefen.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

namespace meldefen.Regiments.GUI.PlayerGUI.Regipedia {
	public class RegipediaWarheadRecord : MonoBehaviour {

		public TextMeshProUGUI warheadName;

		[Space(5)]
		public TextMeshProUGUI param1_Label;
		public TextMeshProUGUI param1_Value;

		[Space(5)]
		public TextMeshProUGUI param2_Label;
		public TextMeshProUGUI param2_Value;

		[Space(5)]
		public TextMeshProUGUI param3_Label;
		public TextMeshProUGUI param3_Value;

		[Space(10)]
		public Image bkg;
		public Color softColor;
		public Color hardColor;

		private ProjectileCore projectile;
		private AbstractWarhead warhead;

		public void Init(ProjectileCore projectile, AbstractWarhead warhead, bool isSoft) {
			// RegipediaWeaponRecord passes isSoft as true for the soft warhead, and also when a
			// single warhead serves both roles.
			bkg.color = isSoft ? softColor : hardColor;
			this.projectile = projectile;
			this.warhead = warhead;

			UpdateStrings();
		}

		void UpdateStrings() {
			warheadName.text = LocalizationManager.GetString(warhead.locID);

			DirectWarhead directWarhead = warhead as DirectWarhead;
			if (directWarhead != null) {
				ParseDirectWarhead(projectile, directWarhead);
				return;
			}

			AreaWarhead areaWarhead = warhead as AreaWarhead;
			if (areaWarhead != null) {
				ParseAreaWarhead(projectile, areaWarhead);
				return;
			}
		}

		void ParseDirectWarhead(ProjectileCore projectile, DirectWarhead warhead) {
			string normalText = LocalizationManager.GetString("LS_Penetration");

			param1_Label.text = LocalizationManager.GetString("LS_Damage");
			param1_Value.text = warhead.damage.ToString("0.#");

			param2_Label.text = LocalizationManager.GetString("LS_Suppression");
			param2_Value.text = warhead.suppression.ToString("0.#");

			// HEAT takes precedence: the AP suffix appears only on non-HEAT warheads that gain AP
			// with range, and any other warhead gets the plain penetration label.
			if(warhead.isHeat) {
				param3_Label.text = normalText + " " + LocalizationManager.GetString("LS_Warhead_HEAT").Parentheses();
			} else {
				if(warhead.GainAPWithRange) {
					param3_Label.text = normalText + " " + LocalizationManager.GetString("LS_Warhead_AP").Parentheses();
				} else {
					param3_Label.text = normalText;
				}
			}

			// The value is rounded to a whole number, so 87.6 shows as 88.
			param3_Value.text = warhead.APValue.ToString("0");
		}

		void ParseAreaWarhead(ProjectileCore projectile, AreaWarhead warhead) {
			// Each field shows its own maximum across all area damage entries, so the damage,
			// suppression and radius shown may come from different entries; for example, damage
			// ceilings of 40 and 60 show 60. LINQ Max throws if areaDamage is empty.
			float maxDamage = warhead.areaDamage.Max(ad => ad.damage.ceil);
			float maxSupp = warhead.areaDamage.Max(ad => ad.suppressionValue);
			float maxRadius = warhead.areaDamage.Max(ad => ad.damageRadius);

			param1_Label.text = LocalizationManager.GetString("LS_Damage");
			param1_Value.text = maxDamage.ToString("0.#");

			param2_Label.text = LocalizationManager.GetString("LS_Suppression");
			param2_Value.text = maxSupp.ToString("0.#");

			param3_Label.text = LocalizationManager.GetString("LS_Suppression");
			// The space inside the format string separates the number from the unit, so 12.5
			// becomes "12.5 " followed by the metres string.
			param3_Value.text = maxRadius.ToString("0.# ") + LocalizationManager.GetString("LS_Measure_meters");
		}
	}
}
