/*
 * Single yes/no dialog shared by the menus. Show either sets localization IDs on the three labels
 * or writes already localized text into them, and then fades the window in. A button click or
 * Escape raises OnDecision with true or false and fades the window out.
 */
using System;
using meldefen.Fadeables;
using meldefen.Localization;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.Menu.GUI
{
public
class
YesNoWindowController : MonoBehaviour
{
	public static YesNoWindowController active => ia.instance;
	static SingletonAccessor<YesNoWindowController> ia = new SingletonAccessor<YesNoWindowController>();

	public Button yesButton;
	public Button noButton;
	public L10NTextReplacer messageLabel;
	public L10NTextReplacer yesLabel;
	public L10NTextReplacer noLabel;
	public IndependentFadeableCanvasGroup fcg;

	/// <summary>
	/// Subscribers stay attached after a decision, so a caller that wants only one answer must
	/// unsubscribe inside its handler.
	/// </summary>
	public event Action<bool> OnDecision;

	public bool isHidden => fcg.isHidden;

	void Start()
	{
		yesButton.onClick.AddListener( YesButtonClickHandler );
		noButton.onClick.AddListener( NoButtonClickHandler );
	}

	/// <summary>
	/// Escape counts as choosing "no"; this check runs every frame but is ignored while the window is
	/// hidden.
	/// </summary>
	void Update()
	{
		if ( !isHidden && Input.GetKeyDown( KeyCode.Escape ) )
		{
			NoButtonClickHandler();
		}
	}

	public void Show( string message, string yesOption, string noOption )
	{
		messageLabel.SetID( message );
		yesLabel.SetID( yesOption );
		noLabel.SetID( noOption );
		fcg.FadeIn( 0.15f );
	}

	public void Show( L10NString message, L10NString yesOption, L10NString noOption )
	{
		messageLabel.text.text = message.locStr;
		yesLabel.text.text = yesOption.locStr;
		noLabel.text.text = noOption.locStr;
		fcg.FadeIn( 0.15f );
	}

	public void Hide()
	{
		fcg.FadeOut( 0.15f );
	}

	void YesButtonClickHandler()
	{
		// OnDecision runs before Hide, so if a handler calls Show again, this FadeOut still
		// follows it.
		OnDecision?.Invoke( true );
		Hide();
	}

	void NoButtonClickHandler()
	{
		OnDecision?.Invoke( false );
		Hide();
	}
}
}
