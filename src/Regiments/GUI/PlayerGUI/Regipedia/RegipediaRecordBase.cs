/*
 * Base for Regipedia record panels. For its lifetime it reacts to language changes by calling the
 * subclass's UpdateStrings. Outside a scene, the GUI-toggle hotkey hides or shows its canvas
 * groups.
 */
using System.Collections.Generic;
using meldefen.Localization;
using UnityEngine;

namespace meldefen.Regiments.GUI.PlayerGUI.Regipedia
{
	public abstract class RegipediaRecordBase : MonoBehaviour
	{
		#region Components / References

		public List<CanvasGroup> cgsToHideOnOverride;

		#endregion //Components / References

		#region State

		protected bool isCGHidden;

		#endregion //State

		private void Start()
		{
			// Subscribed in Start and removed in OnDestroy, so the handler is attached only while
			// the component exists.
			LocalizationManager.active.LanguageChanged += LanguageChangedHandler;
		}
		private void OnDestroy()
		{
			LocalizationManager.active.LanguageChanged -= LanguageChangedHandler;
		}
		protected void Update()
		{
			if(!GameQueries.isInScene && Input.GetKeyDown(SettingsManager.active.controlsSettings.Hotkey_ToggleGUI))
			{
				// Alpha is chosen from the old flag before flipping it: a hidden panel gets 1 and
				// a shown panel gets 0.
				cgsToHideOnOverride.ForEach(cg => cg.alpha = isCGHidden ? 1 : 0);
				isCGHidden = !isCGHidden;
			}
		}

		protected abstract void UpdateStrings();
		protected virtual void LanguageChangedHandler(eLanguages lang)
		{
			UpdateStrings();
		}
	}
}
