/*
 * Base for advanced-rules panels that build their controls at runtime. Subclasses create toggles
 * and sliders under parentForElements from the prefabs, keep them in the hidden controller fields,
 * and supply the rules data, the defaults and PlayerPrefs persistence through the abstract
 * methods. Awake resets the container and wires the defaults button to RestoreDefaults, and
 * OnDestroy unwires it.
 */
using meldefen.Regiments.GameModes;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace meldefen.Regiments.Menu.GUI
{

public abstract class AdvancedRulesPanelBase : MonoBehaviour
{
	public Button defaultsButton;

	[HideInInspector] public ToggleController dmgMode;

	[HideInInspector] public FloatController modifier_Dmg;
	[HideInInspector] public FloatController modifier_IndirDmg;
	[HideInInspector] public FloatController modifier_Supp;
	[HideInInspector] public FloatController modifier_Range;
	[HideInInspector] public FloatController modifier_Accuracy;
	[HideInInspector] public FloatController modifier_Speed;
	
	public Transform parentForElements;
	public GameObject SliderPrefab;
	public GameObject EnumPrefab;
	public GameObject TogglePrefab;

	/// <summary>
	/// Shared slider bounds for subclasses; the value 1 lies inside both ranges, so it can serve as
	/// the neutral start value.
	/// </summary>
	public const float modLimitMin = 0.7f;
	public const float modLimitMax = 1.5f;

	public const float speedLimitMin = 0.6f;
	public const float speedLimitMax = 1.3f;

	public abstract AdvancedRulesData GetAdvRulesData();
	protected abstract void RestoreDefaults();
	protected abstract void LoadPrefs();
	protected abstract void SavePrefs();

	protected virtual void Awake()
	{
		// Subclasses add their rows after this call, so an override of Awake must call base.Awake
		// first or its new rows would be cleared too.
		parentForElements.ClearChildrenImmediate();
		defaultsButton.onClick.AddListener( RestoreDefaults );
	}

	protected virtual void OnDestroy()
	{
		if ( defaultsButton != null )
		{
			defaultsButton.onClick.RemoveListener( RestoreDefaults );
		}
	}
}
}
