/*
 * Atmosphere dropdown for skirmish. On every map change it lists the skirmish-selectable
 * atmospheres after a leading Random entry and resets the choice to Random. A dropdown pick sets
 * currentSelection, with null meaning Random. Awake needs MapSelectionPanel.active to exist
 * already.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System.Linq;
using meldefen.Regiments.SceneManagement;
using meldefen.Regiments.Atmospehrics;
using meldefen.Regiments.Settings;
using meldefen.Localization;

namespace meldefen.Regiments.Menu.GUI.SkirmishMenu
{
	public class AtmoSelectionPanel : MonoBehaviour
	{
		private static SingletonAccessor<AtmoSelectionPanel> ia = new SingletonAccessor<AtmoSelectionPanel>();
		public static AtmoSelectionPanel active => ia.instance;

		public List<AtmosphereParameters> validAtmos;
		[SerializeField] private TMP_Dropdown dropdown;
		[SerializeField] private L10NDropdownReplacer dropdownReplacer;
		public AtmosphereParameters currentSelection {get; protected set;}

		private void Awake()
		{
			MapSelectionPanel.active.OnMapChanged += MapChangeHandler;
			currentSelection = null;
			dropdown.onValueChanged.AddListener(DropdownValueChangedHandler);
		}

		private void MapChangeHandler(MapDescriptor mapDesc)
		{
			
			var locs = validAtmos.Where( a => a.skirmishSelectable).Select(md => md.locID).ToList();
			// Random takes slot 0, so dropdown index n refers to entry n-1 of the filtered list.
			locs.Insert(0, "LS_Random");

			dropdownReplacer.SetOptionsLocIDs(locs);
			currentSelection = null;
			dropdown.value = 0;
		}

		private void DropdownValueChangedHandler(int index)
		{
			if (index == 0)
			{
				currentSelection = null;
				return;
			}

			// Filters the same way as MapChangeHandler so the indices line up. For example, index
			// 2 picks the second selectable atmosphere.
			currentSelection = validAtmos.Where( a => a.skirmishSelectable).ToList()[index - 1];
		}
	}

}
