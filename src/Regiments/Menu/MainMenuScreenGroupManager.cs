/*
 * Hides the listed main-menu objects when a scene is activated and shows them again when it begins
 * unloading, so those groups are off while a map scene is active.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using meldefen.Regiments.GUI.PlayerGUI;
using UnityEngine;

namespace meldefen.Regiments.Menu
{
	public class MainMenuScreenGroupManager : GlobalBehaviour
	{
		protected override void OnSceneActivated()
		{
			this.groupsToDisableDuringPlay.ForEach(delegate(GameObject g)
			{
				g.gameObject.SetActive(false);
			});
		}

		protected override void OnSceneUnloading()
		{
			this.groupsToDisableDuringPlay.ForEach(delegate(GameObject g)
			{
				g.gameObject.SetActive(true);
			});
		}

		public List<GameObject> groupsToDisableDuringPlay;
	}
}
