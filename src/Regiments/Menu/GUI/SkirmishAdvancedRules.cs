/*
 * Skirmish version of the advanced-rules panel. Awake builds one lethality toggle and six modifier
 * sliders, then loads their last values from PlayerPrefs. On each frame outside a scene, Update
 * copies the controls into currentARD and saves it roughly every three seconds. GetAdvRulesData
 * saves and hands out that same object, and RestoreDefaults resets both the object and the
 * controls.
 */
using meldefen.Localization;
using meldefen.Regiments.Settings;
using meldefen.Regiments.GameModes;
using UnityEngine;

namespace meldefen.Regiments.Menu.GUI
{

public class SkirmishAdvancedRules : AdvancedRulesPanelBase
{
	/// <summary>
	/// The single instance, reached through SingletonAccessor.
	/// </summary>
	public static SkirmishAdvancedRules active => ia.instance;
	static SingletonAccessor<SkirmishAdvancedRules> ia = new SingletonAccessor<SkirmishAdvancedRules>();

	/// <summary>
	/// SavePrefs reads from here, so control values reach PlayerPrefs only after Update has copied
	/// them in.
	/// </summary>
	protected AdvancedRulesData currentARD;
	/// <summary>
	/// Counts unscaled seconds, so the save timer keeps running while Time.timeScale is 0.
	/// </summary>
	private float timeSinceLastSave = 0;

	/// <summary>
	/// base.Awake must come first, because it resets parentForElements before the seven rows are
	/// added below.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		currentARD = new AdvancedRulesData();

		dmgMode = SettingElementsUtils.CreateToggleElement( TogglePrefab , parentForElements, "LS_Rules_Damage" , false, "LS_Rules_Damage_Tooltip" );
		modifier_Accuracy = SettingElementsUtils.CreateSliderElement( SliderPrefab , parentForElements, "LS_Rules_ModAccuracy" , modLimitMin, modLimitMax, 1, "LS_Rules_ModAccuracy_Tooltip" );
		modifier_Dmg = SettingElementsUtils.CreateSliderElement( SliderPrefab , parentForElements, "LS_Rules_ModDamage" , modLimitMin, modLimitMax, 1, "LS_Rules_ModDamage_Tooltip" );
		modifier_IndirDmg = SettingElementsUtils.CreateSliderElement( SliderPrefab , parentForElements, "LS_Rules_ModIndirDmg" , modLimitMin, modLimitMax, 1, "LS_Rules_ModIndirDmg_Tooltip" );
		modifier_Supp = SettingElementsUtils.CreateSliderElement( SliderPrefab , parentForElements, "LS_Rules_ModSupp" , modLimitMin, modLimitMax, 1, "LS_Rules_ModSupp_Tooltip" );
		modifier_Range = SettingElementsUtils.CreateSliderElement( SliderPrefab , parentForElements, "LS_Rules_ModRange" , modLimitMin, modLimitMax, 1, "LS_Rules_ModRange_Tooltip" );
		// Speed uses its own tighter bounds of 0.6 to 1.3, while the other sliders use 0.7 to 1.5;
		// all of them start at 1.
		modifier_Speed = SettingElementsUtils.CreateSliderElement( SliderPrefab , parentForElements, "LS_Rules_ModSpeed" , speedLimitMin, speedLimitMax, 1 , "LS_Rules_ModSpeed_Tooltip" );

		LoadPrefs();
	}

	void Update()
	{
		// Skipped while GameQueries.isInScene is true, so neither the copying nor the timed saving
		// happens then.
		if ( GameQueries.isInScene ) return;

		currentARD.HighLethality = dmgMode.GetValue();
		currentARD.accuracyModifier = modifier_Accuracy.GetValue();
		currentARD.damageModifier = modifier_Dmg.GetValue();
		currentARD.indirDamageModifier = modifier_IndirDmg.GetValue();
		currentARD.suppressModifier = modifier_Supp.GetValue();
		currentARD.rangeModifier = modifier_Range.GetValue();
		currentARD.speedModifer = modifier_Speed.GetValue();

		timeSinceLastSave += Time.unscaledDeltaTime;

		// The test is strictly greater than 3: at a steady 60 fps the save lands on about the
		// 181st frame, and then the timer restarts from 0.
		if ( timeSinceLastSave > 3 )
		{
			timeSinceLastSave = 0f;
			SavePrefs();
		}
	}

	/// <summary>
	/// Saves first so PlayerPrefs match what the caller receives; the returned object is the live
	/// one that Update keeps writing to.
	/// </summary>
	public override AdvancedRulesData GetAdvRulesData()
	{
		SavePrefs();
		return currentARD;
	}

	protected override void RestoreDefaults()
	{
		currentARD = new AdvancedRulesData();

		// The toggle is set silently, so its onValueChanged does not fire.
		dmgMode.SetValue( false, true );
		modifier_Accuracy.SetValue( 1f );
		modifier_Dmg.SetValue( 1f );
		modifier_IndirDmg.SetValue( 1f );
		modifier_Supp.SetValue( 1f );
		modifier_Range.SetValue( 1f );
		modifier_Speed.SetValue( 1f );
		// Saves the fresh defaults at once instead of waiting for the next timed save.
		SavePrefs();
	}

	protected override void LoadPrefs()
	{
		// Lethality is stored as an int, with 1 meaning true; a missing key yields 0 and so false,
		// and missing float keys yield 1.
		dmgMode.SetValue( UnityEngine.PlayerPrefs.GetInt( SettingsPrefKeys.AdvRules_Skirmish_HighLethality , 0 ) == 1, true );
		modifier_Accuracy.SetValue( UnityEngine.PlayerPrefs.GetFloat( SettingsPrefKeys.AdvRules_Skirmish_Accuracy, 1 ) );
		modifier_Dmg.SetValue( UnityEngine.PlayerPrefs.GetFloat( SettingsPrefKeys.AdvRules_Skirmish_Dmg, 1 ) );
		modifier_IndirDmg.SetValue( UnityEngine.PlayerPrefs.GetFloat( SettingsPrefKeys.AdvRules_Skirmish_IndirDmg , 1 ) );
		modifier_Supp.SetValue( UnityEngine.PlayerPrefs.GetFloat( SettingsPrefKeys.AdvRules_Skirmish_Supp , 1 ) );
		modifier_Range.SetValue( UnityEngine.PlayerPrefs.GetFloat( SettingsPrefKeys.AdvRules_Skirmish_Range, 1 ) );
		modifier_Speed.SetValue( UnityEngine.PlayerPrefs.GetFloat( SettingsPrefKeys.AdvRules_Skirmish_Speed, 1 ) );
	}

	protected override void SavePrefs()
	{
		UnityEngine.PlayerPrefs.SetInt( SettingsPrefKeys.AdvRules_Skirmish_HighLethality, currentARD.HighLethality ? 1 : 0 );
		UnityEngine.PlayerPrefs.SetFloat( SettingsPrefKeys.AdvRules_Skirmish_Accuracy, currentARD.accuracyModifier );
		UnityEngine.PlayerPrefs.SetFloat( SettingsPrefKeys.AdvRules_Skirmish_Dmg, currentARD.damageModifier );
		UnityEngine.PlayerPrefs.SetFloat( SettingsPrefKeys.AdvRules_Skirmish_IndirDmg, currentARD.indirDamageModifier );
		UnityEngine.PlayerPrefs.SetFloat( SettingsPrefKeys.AdvRules_Skirmish_Supp, currentARD.suppressModifier );
		UnityEngine.PlayerPrefs.SetFloat( SettingsPrefKeys.AdvRules_Skirmish_Range, currentARD.rangeModifier );
		UnityEngine.PlayerPrefs.SetFloat( SettingsPrefKeys.AdvRules_Skirmish_Speed, currentARD.speedModifer );
	}
}
}
