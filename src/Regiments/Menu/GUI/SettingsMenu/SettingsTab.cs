/*
 * Links one settings toggle to its content panel. Register stores the tab's index and a callback,
 * and hooks the toggle so every change is passed on as (index, new value). SetActive shows or
 * hides the panel's game object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using meldefen.Localization;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.Settings;
using meldefen.Regiments.SceneManagement;

namespace meldefen.Regiments.Menu.GUI.SettingsMenu
{
	[Serializable]
	public class SettingsTab
	{
		public Toggle toggle;
		public AbstractSettingsTab content;

		private int index;
		private Action<int, bool> toggleAction;

		public void Register(int index, Action<int, bool> toggleAction)
		{
			this.index = index;
			this.toggleAction = toggleAction;
			toggle.onValueChanged.AddListener(ToggleChangeHandler);
		}

		private void ToggleChangeHandler(bool value)
		{
			toggleAction(index, value);
		}

		public void SetActive(bool state)
		{
			content.gameObject.SetActive(state);
		}

	}
}
