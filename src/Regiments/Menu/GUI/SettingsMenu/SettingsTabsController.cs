/*
 * Coordinates the settings tabs. Start shows only the first tab and registers each tab with
 * ToggleChangeHandler. When the user switches tabs and any tab holds unapplied changes, a yes/no
 * window asks first. The answer applies or discards every tab before the chosen tab is shown. The
 * Apply and Reset buttons act only on the active tab, while Discard acts on all of them.
 */
using System.Collections.Generic;
using UnityEngine;
using meldefen.Localization;

namespace meldefen.Regiments.Menu.GUI.SettingsMenu
{
	public class SettingsTabsController : MonoBehaviour
	{
		public List<SettingsTab> tabs;

		private int activeTabID;

		private L10NString LS_Query;
		private L10NString LS_Yes;
		private L10NString LS_No;

		private void OnEnable()
		{
			LS_Query = new L10NString("LS_SettingsTab_SettingsWereChanged", "\n", "LS_ApplyChanges", "?");
			LS_Yes = new L10NString("LS_Yes");
			LS_No = new L10NString("LS_No");
		}

		void Start()
		{
			for(int i = 0; i < tabs.Count; ++i)
			{
				tabs[i].SetActive(i == 0);
				tabs[i].Register(i, ToggleChangeHandler);
			}
		}
		
		public void ApplyButtonHandler()
		{
			tabs[activeTabID].content.Apply();
		}

		public void DiscardButtonHandler()
		{
			tabs.ForEach(t => t.content.Discard());
		}

		public void ResetDefaultsButtonHandler()
		{
			tabs[activeTabID].content.ResetDefaults();
		}


		private void ToggleChangeHandler(int newActiveTabID, bool value)
		{
			// The new ID is stored before the query, so ToggleTabs shows the newly chosen tab once
			// the decision arrives. The toggle's bool is not consulted, so any toggle change leads
			// here.
			activeTabID = newActiveTabID;
			if (HasUnappliedChanges())
			{
				YesNoWindowController.active.Show(LS_Query, LS_Yes, LS_No);
				YesNoWindowController.active.OnDecision += WindowDecisionHandler;
			}
			else
				ToggleTabs();
		}
		private void WindowDecisionHandler(bool value)
		{
			for (int i = 0; i < tabs.Count; ++i)
				if (value)
					tabs[i].content.Apply();
				else
					tabs[i].content.Discard();

			ToggleTabs();
			// Unsubscribing after each answer keeps this handler from also running for later,
			// unrelated yes/no windows.
			YesNoWindowController.active.OnDecision -= WindowDecisionHandler;
		}

		private void ToggleTabs()
		{
			// Discard(false) only clears each tab's change flag; the stored settings are neither
			// re-read nor re-applied.
			tabs.ForEach(t => t.content.Discard(false));
			for(int i = 0; i < tabs.Count; ++i)
			{
				var tab = tabs[i];
				var isActive = i == activeTabID;
				tab.SetActive(isActive);
				if (isActive)
					tab.content.RedrawSettings();
			}
				
		}

		private bool HasUnappliedChanges()
		{
			return tabs.Exists(t => t.content.HasUnappliedChanges());
		}
	}

}
