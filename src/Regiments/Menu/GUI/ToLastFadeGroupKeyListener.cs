/*
 * On Escape, while its FadeGroup is ready and visible, calls
 * FadeGroupTransitionManager.RestoreLastDisplayedGroup instead of moving to a fixed screen.
 */
using meldefen.Fadeables;
using meldefen.Localization;
using meldefen.Regiments.Menu.GUI.SettingsMenu;
using UnityEngine.SceneManagement;
using SceneManager=UnityEngine.SceneManagement.SceneManager;
using LoadSceneMode=UnityEngine.SceneManagement.LoadSceneMode;

namespace meldefen.Regiments.Menu.GUI
{

public class ToLastFadeGroupKeyListener : ESCKeyListener
{
	protected override void OnPressed()
	{
		FadeGroupTransitionManager.active.RestoreLastDisplayedGroup();
	}
}

}
