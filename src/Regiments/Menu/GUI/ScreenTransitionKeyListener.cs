/*
 * On Escape, while its own FadeGroup is ready and visible, asks FadeGroupTransitionManager to
 * switch to the screen chosen by canvasMarker in the inspector.
 */
using meldefen.Fadeables;
using meldefen.Localization;
using meldefen.Regiments.Menu.GUI.SettingsMenu;
using UnityEngine.SceneManagement;
using SceneManager=UnityEngine.SceneManagement.SceneManager;
using LoadSceneMode=UnityEngine.SceneManagement.LoadSceneMode;

namespace meldefen.Regiments.Menu.GUI
{

public class ScreenTransitionKeyListener : ESCKeyListener
{
	public eCanvasMarkers canvasMarker;

	protected override void OnPressed()
	{
		FadeGroupTransitionManager.active.TransitionTo( canvasMarker );
	}
}
}
