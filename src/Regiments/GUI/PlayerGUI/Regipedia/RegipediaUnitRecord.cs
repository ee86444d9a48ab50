/*
 * Provides the article content for one vehicle. Init stores the show record, camo, decals and
 * diorama side, then fills the texts, the specs and one weapon record per distinct active weapon.
 * When the tree view broadcasts ActivatedInTreeView to its displayed copy, the showroom is
 * reloaded with the stored data and the texts are rebuilt.
 */
using meldefen.Localization;
using meldefen.Regiments.Units;
using TMPro;
using UnityEngine;

namespace meldefen.Regiments.GUI.PlayerGUI.Regipedia {
	public class RegipediaUnitRecord : RegipediaRecordBase {

		public TextMeshProUGUI unitName;
		public TextMeshProUGUI dateOfIntro;
		public TextMeshProUGUI typeDescription;
		public TextMeshProUGUI description;

		[Space(10)]
		public UnitSpecifications specs;

		[Space(10)]
		public Transform weaponsLayout;
		public GameObject weaponRecordPrefab;

		/// <summary>
		/// These fields are serialized but hidden so that the values set by Init carry over into
		/// the copy the tree view instantiates.
		/// </summary>
		[SerializeField, HideInInspector] RegipediaUnitShowRecord showRecord;
		[SerializeField, HideInInspector] CamoParameters camoParams;
		[SerializeField, HideInInspector] DecalParameters decalParams;
		[SerializeField, HideInInspector] eDioramaSide dioramaSide;

		public void Init(RegipediaUnitShowRecord showRecord, CamoParameters camoParams, DecalParameters decalParams, eDioramaSide dioramaSide) {
			this.showRecord = showRecord;
			this.camoParams = camoParams;
			this.decalParams = decalParams;
			this.dioramaSide = dioramaSide;

			UpdateStrings();

			isCGHidden = false;
			// Resets the base class's hidden flag and makes every listed canvas group fully
			// opaque.
			cgsToHideOnOverride.ForEach(cg => cg.alpha = 1);
		}

		void ActivatedInTreeView() {
			RegipediaShowroom.active.Reload(this.showRecord, this.camoParams, this.decalParams, this.dioramaSide);
			UpdateStrings();
		}

		protected override void UpdateStrings() {
			UnitParameters u = showRecord.unitParams;

			unitName.text = LocalizationManager.GetString(u.description.GetRegipediaLocID());
			dateOfIntro.text = LocalizationManager.GetString("", "LS_DateOfIntroduction", ": ") + u.description.dateOfIntro;
			description.text = u.description.GetDescription();
			typeDescription.text = LocalizationManager.GetString(u.description.typeDescLocID);

			specs.SetSpecs(u);

			// Old weapon records are removed before new ones are added, so repeated refreshes do
			// not stack duplicates.
			weaponsLayout.ClearChildren();

			foreach(WeaponData distinctWeapon in u.weaponRig.GetDistinctWeapons()) {
				// Weapons that are not active get no record.
				if(!distinctWeapon.isActive) continue;
				RegipediaWeaponRecord recordObj = Instantiate(weaponRecordPrefab, weaponsLayout).GetComponent<RegipediaWeaponRecord>();
                recordObj.Init(distinctWeapon);
			}
		}
	}
}
