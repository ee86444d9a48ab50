/*
 * On each scene load, shows a localized hint picked at random from hintLocIDs.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

namespace meldefen.Regiments.Menu.GUI.SkirmishMenu
{
	public class HintsController : GlobalBehaviour
	{
		public TextMeshProUGUI hintText;
		public List<string> hintLocIDs;

		protected override void OnSceneLoading()
		{
			base.OnSceneLoading();
			hintText.text = Localization.LocalizationManager.GetString(hintLocIDs.GetRandom());
		}
	}

}
