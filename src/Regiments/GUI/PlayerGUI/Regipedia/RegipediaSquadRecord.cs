/*
 * Fills a Regipedia info panel for an infantry squad from a show record and its squad rig. It
 * writes the name, flavour text, type text and survivability, then rebuilds the weapon list. Init
 * stores the record and diorama side, refreshes the texts and unhides the canvas groups.
 * ActivatedInTreeView reloads the showroom with the same record and side.
 */
using System.Linq;
using meldefen.Localization;
using meldefen.Regiments.Dismounts;
using meldefen.Regiments.Dismounts.Rigging;
using MoreLinq;
using TMPro;
using UnityEngine;

namespace meldefen.Regiments.GUI.PlayerGUI.Regipedia
{
	public class RegipediaSquadRecord : RegipediaRecordBase
	{
		#region Components / References

		public TextMeshProUGUI squadName;
		public TextMeshProUGUI typeDescription;
		public TextMeshProUGUI description;
		public TextMeshProUGUI survivability;

		[Space(10)]
		public Transform weaponsLayout;
		public GameObject weaponRecordPrefab;

		#endregion //Components / References

		#region State

		//Transient
		[SerializeField, HideInInspector] private RegipediaSquadShowRecord showRecord;
		[SerializeField, HideInInspector] private eDioramaSide dioramaSide;

		#endregion //State

		public void Init(RegipediaSquadShowRecord showRecord, eDioramaSide dioramaSide)
		{
			this.showRecord = showRecord;
			this.dioramaSide = dioramaSide;
			
			UpdateStrings();

			isCGHidden = false;
			cgsToHideOnOverride.ForEach(cg => cg.alpha = 1.0f);
		}

		private void ActivatedInTreeView()
		{
			RegipediaShowroom.active.Reload(showRecord, dioramaSide);

			UpdateStrings();
		}

		protected override void UpdateStrings()
		{
			UnitSquadRigBase squadRig = showRecord.squadRig;

			squadName.text = LocalizationManager.GetString(showRecord.GetLocID());
			// Picks the heavy-infantry flavour text when the record's flag is set, otherwise the
			// plain infantry text.
			description.text = LocalizationManager.GetString(showRecord.useHvyTeamFlavourText ? "LS_Unit_Flav_HeavyInfantry" : "LS_Unit_Flav_Infantry");
			typeDescription.text = LocalizationManager.GetString(squadRig.typeDescLocID);

			// Only a UnitSquadRig carries damageResistance; any other rig shows 1.0. The "0 %"
			// format multiplies by 100, so 0.75 shows as "75 %" and the fallback shows as "100 %".
			UnitSquadRig us_squadRig = showRecord.squadRig as UnitSquadRig;
			survivability.text = (us_squadRig != null ? us_squadRig.damageResistance : 1.0f).ToString("0 %");

			// Cleared first because UpdateStrings runs again on language change and on activation;
			// otherwise the weapon records would pile up.
			weaponsLayout.ClearChildren();
			// Combines the weapon lists of all boids and keeps the first weapon for each
			// projectile prefab. Weapons that are not active are skipped afterwards.
			foreach(BoidWeaponData weapon in squadRig.boids.Select(b => b.weapons).ToFlatList().DistinctBy(w => w.projectilePrefab).ToList())
			{
				if(weapon.isActive)
				{
					GameObject go = Object.Instantiate(weaponRecordPrefab, weaponsLayout);
					go.GetComponent<RegipediaWeaponRecord>().Init(weapon);
				}
			}
		}
	}
}
