/*
 * Plays the screen-switch UI sound each time the FadeGroup on this GameObject starts fading in;
 * the handler is attached once in Awake.
 */
using meldefen.Fadeables;
using meldefen.Regiments.Audio;
using UnityEngine;

namespace meldefen.Regiments.Menu.GUI
{

[RequireComponent( typeof( FadeGroup ) )]
public class FadeGroupTransitionSound : MonoBehaviour
{
	FadeGroup cFadeGroup;

	void Awake()
	{
		cFadeGroup = GetComponent<FadeGroup>();
		cFadeGroup.FadeInStarted += FadeInHandler;
	}

	void FadeInHandler()
	{
		UISoundsManager.active.PlaySound( UISoundsManager.eUISoundEvents.ScreenSwitch, 1f );
	}
}
}
