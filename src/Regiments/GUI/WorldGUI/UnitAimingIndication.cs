/*
 * Every 0.2 s, shows the remaining aiming time of the unit's first weapon group as minutes and
 * seconds, or clears the text.
 */
using meldefen.Localization;
using meldefen.Regiments.Units.WeaponSystems;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Linq;

namespace meldefen.Regiments.GUI.WorldGUI
{
	public class UnitAimingIndication : WorldUIModuleUnitLinked {
		protected Text text;

		protected override void Start() {
			base.Start();
			text = LazyInit.GetControllerLink(ref text, this.gameObject);

			StartCoroutine( UpdateIndication() );
		}

		IEnumerator UpdateIndication() {
			while(true) {
				var firstWeaponGroup = unit.weaponSys.unitWeapons.FirstOrDefault();
				// Shown only while that group is not ready and its aiming timer exists, is still
				// running and has an interval above 5. Example: a 3-second aim shows nothing.
				if(firstWeaponGroup != null && firstWeaponGroup.isReady == false && firstWeaponGroup.currentAttack.aimingTimer != null && !firstWeaponGroup.currentAttack.aimingTimer.isDone && firstWeaponGroup.currentAttack.aimingTimer.interval > 5 ) {
					text.text = firstWeaponGroup.currentAttack.aimingTimer.GetTimeLeft_MinSecString();
				} else {
					text.text = "";
				}
				
				yield return new WaitForSeconds(0.2f);
			}
		}
	}
}
