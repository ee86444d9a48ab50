/*
 * Game mode dropdown. Start fills the dropdown from GameModeSelectionList and instantiates each
 * mode's setup prefab, inactive, under one parent. It then restores the last chosen mode from
 * PlayerPrefs. SetMode shows only the selected setup, updates the description, raises
 * OnModeChanged, saves the index, and schedules a hide/show one frame later.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;
using meldefen.Localization;
using meldefen.Regiments.GameModes;
using meldefen.Regiments.Settings;

namespace meldefen.Regiments.Menu.GUI.SkirmishMenu
{
	public class GameModeSelectionPanel : MonoBehaviour
	{
		private static SingletonAccessor<GameModeSelectionPanel> ia = new SingletonAccessor<GameModeSelectionPanel>();
		public static GameModeSelectionPanel active => ia.instance;

		[SerializeField] private TMP_Dropdown dropdown;
		[SerializeField] private EventTrigger dropdownTrigger;
		[SerializeField] private L10NDropdownReplacer dropdownReplacer;
		[SerializeField] private L10NTextReplacer descriptionReplacer;

		[SerializeField] private Transform parentForGUISetups;


		List<GMPanelData> gmPanelDatas;
		public GMPanelData selectedGMData {get; protected set;}

		public event Action<GameModeParametersBase> OnModeChanged;

		void Awake()
		{
			// Clears placeholder children immediately, so the setups added in Start are the only
			// ones present.
			parentForGUISetups.ClearChildrenImmediate();
		}
		void Start()
		{
			var modeLocIDs = GameModeSelectionList.active.gmRecords.Select( md => md.gameMode.nameLocID).ToList();
			dropdownReplacer.SetOptionsLocIDs(modeLocIDs);
			dropdown.onValueChanged.AddListener(DropdownValueChangedHandler);

			// The dropdown-selected hook is subscribed only in demo builds.
			if (GLOBALOVERRIDES.IS_DEMO)
				WPUtils.SubscribeDropdown(dropdownTrigger, DropdownSelectedHandler);
			
			gmPanelDatas = new List<GMPanelData>();
			foreach(var record in GameModeSelectionList.active.gmRecords)
			{
				var gmPrefab = record.gameMode.guiSetupPrefab;
				var gmGO = Instantiate(gmPrefab, parentForGUISetups);
				gmGO.SetActive(false);
				var gmPanel = gmGO.GetComponent<GameModeSetupPanelBase>();
				var gmParser = gmGO.GetComponent<GameModeSetupParserBase>();
				var gmData = new GMPanelData(record.gameMode, gmPanel, gmParser, true);
				gmPanelDatas.Add(gmData);
			}

			// The demo always starts at mode 0. A stored index out of range also falls back to 0;
			// for example, a stored 5 with 3 modes gives 0.
			var lastMode = GLOBALOVERRIDES.IS_DEMO ? 0 : PlayerPrefs.GetInt(SettingsPrefKeys.Skirmish_LastGameMode, 0);
			lastMode = gmPanelDatas.Count <= lastMode ? 0 : lastMode;
			// Sets the value without notifying, then calls SetMode directly, so mode setup runs
			// once.
			dropdown.SetValueWithoutNotify(lastMode);
			SetMode(lastMode);
		}

		void DropdownSelectedHandler(BaseEventData bed)
		{
			var togglers = dropdown.GetComponentsInChildren<DemoDropdownItemToggler>();
			// Every toggler except the first is activated.
			for(int i = 1; i < togglers.Length; ++i)
				togglers[i].SetActive();
		}

		void DropdownValueChangedHandler(int index)
		{
			SetMode(index);

		}
		void SetMode(int index)
		{
		
			selectedGMData = gmPanelDatas[index];
			descriptionReplacer.SetID(selectedGMData.parameters.descLocID);

			// Hides every setup, including the selected one, before showing the selection.
			gmPanelDatas.ForEach(gmpd => gmpd.Hide());
			selectedGMData.Show();

			OnModeChanged?.Invoke(selectedGMData.parameters);

			// Saved on every change and read back in Start.
			PlayerPrefs.SetInt(SettingsPrefKeys.Skirmish_LastGameMode, index);
			StartCoroutine(JerkCoroutine());
		}

		/// <summary>
		/// this is required to correctly render UXCardPanel (contentsizedfitter bug i'm looking at you). we have to use coroutine because Hide() on last frame
		/// wont be reflected in graphicrebuilder state for some fucking reason
		/// </summary>
		IEnumerator JerkCoroutine()
		{
			yield return null;
			selectedGMData.Hide();
			selectedGMData.Show();
		}

	}

}
