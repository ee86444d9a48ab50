/*
 * Each frame, shows the child objects only while the platoon is switching mode; this object stays
 * active, so Update keeps running.
 */
#region Using Directives
using UnityEngine;
using meldefen.Regiments.Platoons.Modules;
#endregion

namespace meldefen.Regiments.GUI.WorldGUI
{
	public class PltModeSwitchBarHider 	: WorldUIModulePlatoonLinked
	{
		#region Protected stuff

		protected void Update() {
			bool isActive = platoon.mode.isInTransition;
			foreach (Transform child in thisTransform) {
				child.gameObject.SetActive(isActive); 
			}
		}

		#endregion
	}
}
