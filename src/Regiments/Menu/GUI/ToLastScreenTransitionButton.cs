/*
 * Makes the Button on this GameObject call FadeGroupTransitionManager.RestoreLastDisplayedGroup
 * when clicked; the listener is kept in clickAction and added once in Awake.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace meldefen.Regiments.Menu.GUI
{

public class ToLastScreenTransitionButton : MonoBehaviour
{
	Button button;
	UnityAction clickAction;

	void Awake()
	{
		clickAction = new UnityAction( ButtonClickedHandler );
		button = GetComponent<Button>();
		button.onClick.AddListener( clickAction );
	}

	void ButtonClickedHandler()
	{
		FadeGroupTransitionManager.active.RestoreLastDisplayedGroup();
	}
}
}
