/*
 * Blocks or restores game input through UserAction when the FadeGroup on this GameObject starts
 * fading in or out. The inspector sets each direction to Block, Unblock or Nothing, and by default
 * fading in blocks input and fading out restores it.
 */
using meldefen.Fadeables;
using meldefen.Localization;
using meldefen.Regiments.UserActions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.Menu.GUI
{
[RequireComponent( typeof(FadeGroup) )]
public class FadeGroupInputBlocker : MonoBehaviour
{
	FadeGroup cFadeGroup;

	public eBlockType onFadeIn = eBlockType.Block;
	public eBlockType onFadeOut = eBlockType.Unblock;

	/// <summary>
	/// Subscribing here and unsubscribing in OnDisable keeps a re-enable from attaching the
	/// handlers twice.
	/// </summary>
	void OnEnable()
	{
		cFadeGroup = GetComponent<FadeGroup>();
		cFadeGroup.FadeInStarted += FadeInHandler;
		cFadeGroup.FadeOutStarted += FadeOutHandler;
	}

	void OnDisable()
	{
		if ( cFadeGroup != null )
		{
			cFadeGroup.FadeInStarted -= FadeInHandler;
			cFadeGroup.FadeOutStarted -= FadeOutHandler;
		}
	}

	void FadeInHandler()
	{
		if ( onFadeIn == eBlockType.Nothing ) return;
		if ( onFadeIn == eBlockType.Block ) Block();
		else if ( onFadeIn == eBlockType.Unblock ) Unblock();
	}

	void FadeOutHandler()
	{
		if ( onFadeOut == eBlockType.Nothing ) return;
		if ( onFadeOut == eBlockType.Block ) Block();
		else if ( onFadeOut == eBlockType.Unblock ) Unblock();
	}

	void Block()
	{
		UserAction.BlockInput();
	}

	void Unblock()
	{
		UserAction.RestoreInput();
	}

	/// <summary>
	/// Nothing makes the matching handler return at once and leaves input as it is.
	/// </summary>
	public enum eBlockType
	{
		Block,
		Unblock,
		Nothing
	}
}
}
