/*
 * Fills one weapon panel from the projectile prefab of either a vehicle weapon or a dismount
 * weapon. Both Init overloads take the ProjectileCore from the prefab and pass the weapon's name
 * IDs to UpdateStrings. UpdateStrings writes accuracy, range, rate of fire and aiming time, then
 * hands the warheads to one or two RegipediaWarheadRecord panels.
 */
using meldefen.Localization;
using meldefen.Regiments.Dismounts.Rigging;
using meldefen.Regiments.Projectiles.Warheads;
using TMPro;
using UnityEngine;

namespace meldefen.Regiments.GUI.PlayerGUI.Regipedia {
	public class RegipediaWeaponRecord : MonoBehaviour {

		public TextMeshProUGUI weaponName;

		public TextMeshProUGUI accuracy;
		public TextMeshProUGUI accuracyOTM;

		public TextMeshProUGUI reaction;

		public TextMeshProUGUI rof;
		public TextMeshProUGUI range;

		public RegipediaWarheadRecord warhead1;
		public RegipediaWarheadRecord warhead2;

		ProjectileCore projectile;

		public void Init(WeaponData weaponData) {
			projectile = weaponData.projectilePrefab.GetComponent<ProjectileCore>();
			UpdateStrings(weaponData.locID, weaponData.secondarylocID);
		}

		public void Init(BoidWeaponData weaponData) {
			projectile = weaponData.projectilePrefab.GetComponent<ProjectileCore>();
			UpdateStrings(weaponData.locID, null);
		}

		void UpdateStrings(string locID, string secondaryLocID) {
			weaponName.text = LocalizationManager.GetString(locID);
			// A secondary name is added on a second line in parentheses; the BoidWeaponData
			// overload always passes null here, so it never gets one.
			if (!secondaryLocID.IsNullOrEmpty()) {
				string secondaryRef = LocalizationManager.GetString(secondaryLocID).Parentheses();
				weaponName.text += "\n" + secondaryRef;
			}

			accuracy.text = projectile.values.accuracy.ToString("0") + " %";
			if(projectile.values.isStaticWeapon) {
				// Static weapons show dashes in place of an on-the-move accuracy.
				accuracyOTM.text = " --- ";
			} else {
                accuracyOTM.text = projectile.values.accuracyOTM.ToString("0") + " %";
			}

			range.text = projectile.values.displayMaxRange.ToString("0 ") + LocalizationManager.GetString("LS_Measure_meters");

			float _rof = projectile.values.rof;
			// Rates up to 10 keep one decimal, so 7.5 shows as "7.5 ", while larger rates are
			// whole numbers, so 12.4 shows as "12 ".
			rof.text = _rof.ToString(_rof <= 10 ?  "0.0 " : "0 ") + LocalizationManager.GetString("LS_Measure_rpm"); ;

			reaction.text = projectile.values.aimingTime.ToString("0") + LocalizationManager.GetString("LS_Measure_s");

			//if same warhead for both apc and hardtarget, only display hardtarget
			if (projectile.warheads.softWarhead == projectile.warheads.hardWarhead) {
				if (warhead2.isNull()) {
					throw new UnityException("Warhead missing on gameobject " + this.gameObject.name);
				}
				warhead2.gameObject.SetActive(false);
				warhead1.Init(projectile, projectile.warheads.hardWarhead, true);
			} else {
				// Otherwise warhead1 shows the hard warhead in the hard colour and warhead2 shows
				// the soft one.
				warhead1.Init(projectile, projectile.warheads.hardWarhead, false);
				warhead2.Init(projectile, projectile.warheads.softWarhead, true);
			}
		}
	}
}
