/*
 * Fills a Regipedia info panel for an air unit from the unit parameters held in a show record.
 * Init stores the record, writes the texts and makes the canvas groups visible again.
 * ActivatedInTreeView reloads the showroom with this record, then refreshes the texts.
 * UpdateStrings also runs on every language change through the base class.
 */
using meldefen.Localization;
using meldefen.Regiments.Aircraft;
using TMPro;
using UnityEngine;

namespace meldefen.Regiments.GUI.PlayerGUI.Regipedia
{
	public class RegipediaAirUnitRecord : RegipediaRecordBase
	{
		#region Components / References

		public TextMeshProUGUI unitName;
		public TextMeshProUGUI dateOfIntro;
		public TextMeshProUGUI typeDescription;
		public TextMeshProUGUI description;

		#endregion //Components / References

		#region State

		//Transient
		[SerializeField, HideInInspector] private RegipediaAirUnitShowRecord showRecord;

		#endregion //State

		public void Init(RegipediaAirUnitShowRecord showRecord)
		{
			this.showRecord = showRecord;

			UpdateStrings();

			// Resets the hidden flag together with the alphas, so the next hotkey press in the
			// base Update hides the groups rather than showing them.
			isCGHidden = false;
			cgsToHideOnOverride.ForEach(cg => cg.alpha = 1.0f);
		}

		private void ActivatedInTreeView()
		{
			RegipediaShowroom.active.Reload(showRecord);

			UpdateStrings();
		}

		protected override void UpdateStrings()
		{
			// Every text comes from the stored record, so Init must have run first.
			AirUnitParameters airunit = showRecord.unitParams;

			unitName.text = LocalizationManager.GetString(airunit.description.GetRegipediaLocID());
			dateOfIntro.text = LocalizationManager.GetString("", "LS_DateOfIntroduction", ": ") + airunit.description.dateOfIntro;

			description.text = airunit.description.GetDescription();
			typeDescription.text = LocalizationManager.GetString(airunit.description.typeDescLocID);
		}
	}
}
