/*
 * Base for one tab of the settings menu. Subclasses implement redraw, apply, discard, reset and
 * change tracking. The protected wrappers build rows under parentForElements from this tab's own
 * prefabs and subscribe ValueChangeHandler to each option, slider and key control, so any edit
 * reaches the subclass. Awake registers OnSettingsInitialized on SettingsManager.active, so that
 * manager must exist by then, and subclasses overriding Awake must call the base.
 */
using System.Collections.Generic;
using meldefen.Regiments.Settings;
using UnityEngine;
using UnityEngine.Events;

namespace meldefen.Regiments.Menu.GUI.SettingsMenu
{
public abstract class AbstractSettingsTab : MonoBehaviour
{
	public GameObject SliderPrefab;
	public GameObject EnumPrefab;
	public GameObject HeaderPrefab;
	public GameObject KeyCodePrefab;
	public GameObject HintPrefab;
	public Transform parentForElements;

	/// <summary>
	/// Not set in this class; subclasses maintain it as they track edits.
	/// </summary>
	protected bool hasChanges;

	public abstract void ValueChangeHandler();
	public abstract void RedrawSettings();
	public abstract bool HasUnappliedChanges();
	public abstract void Apply();
	public abstract void Discard( bool reapplySettings = true );
	protected abstract void ReadBackSettings();
	public abstract void ResetDefaults();

	protected abstract void OnSettingsInitialized();

	protected virtual void Awake()
	{
		SettingsManager.active.SettingsInitialized += OnSettingsInitialized;
	}

	void OnSettingsInitialized_Internal()
	{
		SettingsManager.active.SettingsInitialized -= OnSettingsInitialized;
		OnSettingsInitialized();
	}

	// Lots of wrappers below.

	// settings elements
	protected void CreateHeaderElement( string locIdentifier )
	{
		SettingElementsUtils.CreateHeaderElement( HeaderPrefab, parentForElements, locIdentifier );
	}

	/// <summary>
	/// Builds from HintPrefab but through the header builder, which runs the same steps as the hint
	/// builder.
	/// </summary>
	protected void CreateHintElement( string locIdentifier )
	{
		SettingElementsUtils.CreateHeaderElement( HintPrefab, parentForElements, locIdentifier );
	}

	/// <summary>
	/// The returned controller already has ValueChangeHandler attached, so callers need not attach
	/// it again.
	/// </summary>
	protected OptionsController CreateOptionsElement( string nameLocID, List<string> locIDs, int initVal, string popUp = "" )
	{
		OptionsController OC = SettingElementsUtils.CreateOptionsElement( EnumPrefab, parentForElements, nameLocID, locIDs, initVal, popUp );

		OC.onValueChanged.AddListener( ValueChangeHandler );

		return OC;
	}

	protected FloatController CreateSliderElement( string locID, float minVal, float maxVal, float initVal, string popUp = "", bool useWholeNumbers = false )
	{
		FloatController FC = SettingElementsUtils.CreateSliderElement( SliderPrefab, parentForElements, locID, minVal, maxVal, initVal, popUp, useWholeNumbers );

		FC.onValueChanged.AddListener( ValueChangeHandler );

		return FC;
	}

	/// <summary>
	/// KeyCodeController raises a C# event rather than a UnityEvent, so the handler is added with
	/// +=; the hotkey overload below does the same.
	/// </summary>
	protected KeyCodeController CreateKeyCodeElement( string locID, KeyCode initVal )
	{
		KeyCodeController KCC = SettingElementsUtils.CreateKeyCodeElement( KeyCodePrefab, parentForElements, locID, initVal, "" );

		KCC.OnKeyChanged += ValueChangeHandler;

		return KCC;
	}

	protected KeyCodeController CreateKeyCodeElement( string locID, KeyCode initVal, ControlsSettings.eHotkeyFunction hotkeyFunction )
	{
		KeyCodeController KCC = SettingElementsUtils.CreateKeyCodeElement( KeyCodePrefab, parentForElements, locID, initVal, hotkeyFunction, "" );

		KCC.OnKeyChanged += ValueChangeHandler;

		return KCC;
	}

	// options elements lists of choices

	protected List<string> GetHighLowOptions()
	{
		return new List<string>( new[] { "LS_High" , "LS_Low" } );
	}
	protected List<string> GetHighMedLowOptions()
	{
		return new List<string>( new[] { "LS_High" , "LS_Medium" , "LS_Low" } );
	}
	protected List<string> GetHighLowNoOptions()
	{
		return new List<string>( new[] { "LS_High" , "LS_Low" , "LS_No" } );
	}
	/// <summary>
	/// The lists hold localization IDs; here No comes first and Yes second, the reverse of the
	/// High-first order used by the other lists.
	/// </summary>
	protected List<string> GetYesNoOptions()
	{
		return new List<string>( new[] { "LS_No" , "LS_Yes" } );
	}
}
}
