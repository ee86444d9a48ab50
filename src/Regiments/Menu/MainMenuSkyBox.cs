/*
 * Sets the render skybox to this material at Start and again after each scene unload, putting the
 * menu skybox back in place.
 */
using meldefen.Regiments.MissionScript;
using UnityEngine;

namespace meldefen.Regiments.Menu
{
	public class MainMenuSkybox : GlobalBehaviour
	{
		private void Start()
		{
			RenderSettings.skybox = this.skybox;
		}

		protected override void OnSceneUnloaded()
		{
			base.OnSceneUnloaded();
			RenderSettings.skybox = this.skybox;
		}

		public Material skybox;
	}
}
