/*
 * Every builder follows the same steps. It instantiates the prefab as a child of the parent,
 * searches it and its inactive children for one controller, and calls that controller's Init with
 * the label ID and starting value. It then sets the pop-up hint and returns the controller, so the
 * caller can keep it, read it and subscribe to it. The hotkey overload of CreateKeyCodeElement
 * reuses the plain one and then tags the result.
 */
using System.Collections.Generic;
using meldefen.Localization;
using meldefen.Regiments.Settings;
using Steamworks;
using UnityEngine;
using UnityEngine.UI.Extensions;

namespace meldefen.Regiments.Menu.GUI
{
/// <summary>
/// Static builders that instantiate a settings-row prefab under the given parent and configure the
/// component found on it or its children, also under a tab that is hidden. Each prefab must carry
/// the named component, or the lookup returns null and the next call throws.
/// </summary>
public class SettingElementsUtils : MonoBehaviour
{
	/// <summary>
	/// The header and hint builders differ only in name; both just set the localization ID of the
	/// first L10NTextReplacer found.
	/// </summary>
	public static L10NTextReplacer CreateHeaderElement(
		GameObject prefab, Transform parentForElements, string locIdentifier
	) {
		GameObject newElement = Instantiate( prefab, parentForElements );
		L10NTextReplacer locTR = newElement.GetComponentInChildren<L10NTextReplacer>(true);
		locTR.SetID( locIdentifier );
		return locTR;
	}

	public static L10NTextReplacer CreateHintElement(
		GameObject prefab, Transform parentForElements, string locIdentifier
	) {
		GameObject newElement = Instantiate( prefab, parentForElements );
		L10NTextReplacer locTR = newElement.GetComponentInChildren<L10NTextReplacer>(true);
		locTR.SetID( locIdentifier );
		return locTR;
	}

	/// <summary>
	/// locIDs are localization IDs for the choices, and initVal goes to OptionsController.Init
	/// unchanged; an empty popUp is still passed to SetPopUpHint.
	/// </summary>
	public static OptionsController CreateOptionsElement(
		GameObject prefab, Transform parentForElements, string nameLocID, List<string> locIDs,
		int initVal, string popUp = ""
	) {
		GameObject newElement = Instantiate( prefab, parentForElements );

		OptionsController OC = newElement.GetComponentInChildren<OptionsController>(true);
		OC.Init( nameLocID, locIDs, initVal );
		OC.SetPopUpHint( popUp );

		return OC;
	}

	public static ToggleController CreateToggleElement(
		GameObject prefab, Transform parentForElements, string nameLocID,
		bool initVal, string popUp = ""
	) {
		GameObject newElement = Instantiate( prefab, parentForElements );

		ToggleController TC = newElement.GetComponentInChildren<ToggleController>(true);
		TC.Init( nameLocID, initVal );
		TC.SetPopUpHint( popUp );

		return TC;
	}

	public static FloatController CreateSliderElement(
		GameObject prefab, Transform parentForElements, string locID, float minVal, float maxVal,
		float initVal, string popUp = "", bool useWholeNumbers = false
	) {
		GameObject newElement = Instantiate( prefab, parentForElements );

		FloatController FC = newElement.GetComponentInChildren<FloatController>(true);
		FC.Init( locID, minVal, maxVal, initVal, useWholeNumbers, 0.1f );
		FC.SetPopUpHint( popUp );

		return FC;
	}

	public static KeyCodeController CreateKeyCodeElement(
		GameObject prefab, Transform parentForElements, string locID, KeyCode initVal, string popUp = ""
	) {
		GameObject newElement = Instantiate( prefab, parentForElements );

		KeyCodeController KCC = newElement.GetComponentInChildren<KeyCodeController>(true);
		KCC.Init( locID, initVal );
		KCC.SetPopUpHint( popUp );

		return KCC;
	}

	/// <summary>
	/// Builds through the plain overload with an empty hint, then stores the hotkey function, sets
	/// isHotkeySet and applies popUp, which replaces the empty hint set by the first call.
	/// </summary>
	public static KeyCodeController CreateKeyCodeElement(
		GameObject prefab,
		Transform parentForElements,
		string locID,
		KeyCode initVal,
		ControlsSettings.eHotkeyFunction hotkeyFunction,
		string popUp = ""
	) {
		KeyCodeController KCC = CreateKeyCodeElement( prefab, parentForElements, locID, initVal, "" );
		KCC.hotkey = hotkeyFunction;
		KCC.isHotkeySet = true;
		KCC.SetPopUpHint( popUp );

		return KCC;
	}
}
}
