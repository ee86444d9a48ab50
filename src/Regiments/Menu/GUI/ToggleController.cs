/*
 * Settings row that wraps a Toggle. Init sets the label ID and starting state and forwards the
 * toggle's changes as the parameterless onValueChanged, and OnDestroy detaches that forwarding.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace meldefen.Regiments.Menu.GUI
{

public class ToggleController : OptionElementBase
{
	[SerializeField] Toggle toggle;

	[HideInInspector] public UnityEvent onValueChanged;

	public void Init( string locID, bool initVal )
	{
		locTR.SetID( locID );
		toggle.isOn = initVal;

		toggle.onValueChanged.AddListener( ValueChangeHandler );
	}

	void OnDestroy()
	{
		toggle.onValueChanged.RemoveListener( ValueChangeHandler );
	}

	void ValueChangeHandler( bool value )
	{
		onValueChanged?.Invoke();
	}

	public bool GetValue()
	{
		return toggle.isOn;
	}

	/// <summary>
	/// When silent is true, the state changes without raising the toggle's event, so onValueChanged
	/// stays quiet.
	/// </summary>
	public void SetValue( bool value, bool silent = false )
	{
		if ( silent )
		{
			toggle.SetIsOnWithoutNotify( value );
			return;
		}
		
		toggle.isOn = value;
	}

	public void SetInteractable( bool state )
	{
		toggle.interactable = state;
		// Color.white / 2 gives 0.5 on every channel, alpha included, so disabled text is grey and
		// half transparent.
		locTR.text.color = state ? UnityEngine.Color.white : UnityEngine.Color.white / 2;
	}
}
}
