/*
 * Menu entry that starts a tutorial: clicking its button passes the assigned map descriptor,
 * tutorial parameters and setup to MapLoadingController.active.LoadMap. The listener is added in
 * Awake and removed in OnDestroy.
 */
using meldefen.Regiments.GameModes;
using meldefen.Regiments.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.Menu.GUI.TutorialMenu
{

public class TutorialOption : MonoBehaviour
{
	public Button button;

	[Space( 5 )]
	public MapDescriptor mapDesc;
	public TutorialGameModeParameters gmParams;
	public TutorialGameModeSetup gmSetup;

	void Awake()
	{
		button.onClick.AddListener( ButtonClickedHandler );
	}

	void OnDestroy()
	{
		button.onClick.RemoveListener( ButtonClickedHandler );
	}

	void ButtonClickedHandler()
	{
		MapLoadingController.active.LoadMap( mapDesc, gmParams, gmSetup, null );
	}
}
}
