/*
 * Single-button message window: Show sets the two labels by localization ID or from localized
 * strings and fades the window in. The button or Escape raises OnDecision with no argument and
 * fades the window out.
 */
using System;
using meldefen.Fadeables;
using meldefen.Localization;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.Menu.GUI
{

public class YesWindowController : MonoBehaviour
{
	public static YesWindowController active => ia.instance;
	static SingletonAccessor<YesWindowController> ia = new SingletonAccessor<YesWindowController>();

	public Button yesButton;
	public L10NTextReplacer messageLabel;
	public L10NTextReplacer yesLabel;
	public IndependentFadeableCanvasGroup fcg;

	/// <summary>
	/// Handlers stay attached across uses of the window, so one-off callers should remove
	/// themselves.
	/// </summary>
	public event Action OnDecision;

	public bool isHidden => fcg.isHidden;

	void Start()
	{
		yesButton.onClick.AddListener( YesButtonClickHandler );
	}

	/// <summary>
	/// Escape counts as confirming and raises OnDecision while the window is shown.
	/// </summary>
	void Update()
	{
		if ( !isHidden && Input.GetKeyDown( KeyCode.Escape ) )
		{
			YesButtonClickHandler();
		}
	}

	public void Show( string message, string yesOption )
	{
		messageLabel.SetID( message );
		yesLabel.SetID( yesOption );
		fcg.FadeIn( 0.15f );
	}

	public void Show( L10NString message, L10NString yesOption )
	{
		messageLabel.text.text = message.locStr;
		yesLabel.text.text = yesOption.locStr;
		fcg.FadeIn( 0.15f );
	}

	public void Hide()
	{
		fcg.FadeOut( 0.15f );
	}

	void YesButtonClickHandler()
	{
		// Same order as in the yes/no window: OnDecision runs before Hide.
		OnDecision?.Invoke();
		Hide();
	}
}
}
