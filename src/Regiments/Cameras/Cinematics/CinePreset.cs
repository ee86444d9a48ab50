/*
 * Serializable settings for one cinematic: atmosphere, GUI mode, time scale and two optional
 * prefabs, read by CineDebugLoader when it loads and starts the scene.
 */
using meldefen.Regiments.Atmospehrics;
using meldefen.Regiments.UserActions;
using UnityEngine;

namespace meldefen.Regiments.Cameras.Cinematics
{
	[System.Serializable]
	public class CinePreset
	{
		public AtmosphereParameters atmo;

		public ToggleGUIUserAction.eGUIToggleModes guiMode;

		public float timeScale = 1.0f;

		public GameObject spawnersPrefab;

		public GameObject cineScenarioPrefab;
    }
}
