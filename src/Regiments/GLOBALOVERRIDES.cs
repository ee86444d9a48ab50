/*
 * Copies inspector-set debug and balance options into static fields so other code can read them
 * without a reference to this component. Awake computes the debug gate and hides listed objects
 * when debug is off. Update, also run from OnEnable and in edit mode through ExecuteInEditMode,
 * recomputes the gate every frame and copies each instance value to its static twin, forcing
 * debug-only options to false or 1 while the gate is closed. Several multipliers are scaled by the
 * scene's advanced rules, which come from the game setup when a scene is set up and are replaced
 * by a fresh object on unloading. Pressing R, E, G and left Shift within a short window switches
 * the restriction to Always.
 */
namespace meldefen.Regiments
{
	using meldefen.Regiments.GameModes;
	using System.Collections.Generic;
	using UnityEngine;

	[ExecuteInEditMode]
	public class GLOBALOVERRIDES : GlobalBehaviour
	{
		/// <summary>
		/// Always opens the debug gate everywhere, AllowedOnPrompt opens it only when
		/// WPUtils.isEditor is true, and NotAllowed keeps it closed and also blocks the key unlock
		/// outside the Unity editor.
		/// </summary>
		public enum eDebugActionsRestriction
		{
			Always,
			AllowedOnPrompt,
			NotAllowed
		}
		public eDebugActionsRestriction debugActionRestriction = eDebugActionsRestriction.AllowedOnPrompt;
		/// <summary>
		/// Recomputed in Awake and on every Update; each debug-only static below is ANDed with it,
		/// so a closed gate overrides the inspector values.
		/// </summary>
		public static bool AreDebugActionsAllowed;
		public bool allowPltSpawners;


		public bool DisableLOSCasts;
		public bool DisableLOSStartPosCasts;
		public bool DisableGetVisibility;

		[Space(20)]
		public bool UnitInvulnerability;
		/// <summary>
		/// Each static twin such as this one is written only by Update, so an inspector edit
		/// reaches the static value on the next frame.
		/// </summary>
		public static bool UNIT_INVULNERABILITY;
		public bool SeeAllPresentations;
		public static bool ALL_PRESENTATIONS_VISIBLE;
		public bool RamboMode;
		public static bool RAMBO_MODE;
		public bool LocalizationDefaultToEN = true;
		public static bool LOC_DEFAULT_TO_EN;

		public bool InstantTFs;
		public static bool INSTANT_TFS;

		[Space(7)]
		public bool FreeTAs;
		public static bool FREE_TAs;
		public bool InstantTAs;
		public static bool INSTANT_TAs;

		[Space(5)]
		public bool FreeOPs;
		public static bool FREE_OPs;

		[Space(5)]
		public bool AlwaysTargetDismounts;
		public static bool ALWAYS_TARGET_DISMOUNTS;
		public bool EveryoneCanEntrench;
		public static bool EVERYONE_ENTRENCHES;
		public bool NoEntrench;
		public static bool NO_ENTRENCH;
		public bool AllowEnemySelection;
		public static bool ALLOW_ENEMY_SELECTION;
		public bool HidePauseMessage;
		public static bool HIDE_PAUSE_MESSAGE;
		public bool DisableTurretScan;
		public static bool DISABLE_TURRET_SCAN;
		public bool DisableAirUnitFlares;
		public static bool DISABLE_AIR_FLARES;
		public bool DisableAttacks;
		public static bool DISABLE_ATTACKS;
		public bool DisableZOC;
		public static bool DISABLE_ZOC;
		public bool DisplayNumProgressSteps;
		public static bool DISPLAY_NUMERICAL_PROGRESS_STEPS;
		public bool ReducePoolSizes;
		public static bool REDUCE_POOLS;
		public bool EnableSceneUpdateProfileSamples;
		public static bool SCENEUPDATE_PROFILE;

		/// <summary>
		/// Only applied while debug actions are allowed; otherwise START_TIME_SCALE is 1.
		/// </summary>
		[Range(0.01f, 4f)]
		public float StartTimeScale = 1f;
		public static float START_TIME_SCALE;
		public bool RandomAimTime;
		public static bool RANDOM_AIM_TIME;
		public int AddTAPoints;
		public static int ADD_TA_POINTS;
		public int AddDPPoints;
		public static int ADD_DP_POINTS;

		[Space(10)]
		public float DPStartPointsMod = 1f;
		public static float START_DP_MOD;
		public float DPIncomeMod = 1f;
		public static float INCOME_DP_MOD;

		[Space(10)]
		public float VisionRangeMod = 1f;
		public static float VISRANGE_MOD;
		public float RangeMod = 1f;
		public static float RANGE_MOD;
		public float NoiseMod = 1f;
		public static float NOISE_MOD;
		public float SpeedMod = 1f;
		public static float SPEED_MOD;
		public float DirectDamageMod = 1f;
		public static float DIR_DAMAGE_MOD;
		public float IndirectDamageMod = 1f;
		public static float INDIR_DAMAGE_MOD;
		public float SuppressionMod = 1f;
		public static float SUPPRESS_MOD;
		public float ReloadTimeMod = 1f;
		public static float RELOAD_MOD;
		public float ArtyReloadTimeMod = 1f;
		public static float ARTY_RELOAD_MOD;
		public float AccMod = 1f;
		public static float ACCURACY_MOD;
		public float IdentSpeedMod = 1f;
		public static float ID_SPEED_MOD;
		public float CamSpeedMod = 1f;
		public static float CAM_SPEED_MOD;
		public float HeloHeightMod = 1f;
		public static float HELO_HEIGHT_MOD;

		public bool isNBC;
		public static bool IS_NBC;

		public bool isDemo;
		public static bool IS_DEMO;
		public bool includeDLC2;
		public static bool HAS_DLC2;

		public List<WarfareCampaignDescriptor> demoOps;
		public ForceSetupParameters demoRegs;

		[Space(5)]
		public List<GameObject> disableIfNoDebug;

		/// <summary>
		/// Supplies the rules multipliers used in Update; it is a freshly constructed object
		/// outside a set-up scene.
		/// </summary>
		AdvancedRulesData advRules;

		private static SingletonAccessor<GLOBALOVERRIDES> ia = new SingletonAccessor<GLOBALOVERRIDES>(false);

		public static GLOBALOVERRIDES active
		{
			get { return ia.instance; }
		}

		protected override void Awake()
		{
			base.Awake();

			// Update later recomputes RAMBO_MODE from RamboMode and the debug gate.
			if (!Application.isEditor)
			{
				RAMBO_MODE = false;
			}

			// Computes the debug gate from the current restriction before deciding whether to hide
			// these objects.
			AreDebugActionsAllowed = debugActionRestriction == eDebugActionsRestriction.Always
				|| (debugActionRestriction == eDebugActionsRestriction.AllowedOnPrompt) && WPUtils.isEditor;
			// Objects are hidden only here, once; Update does not re-enable them if the gate opens
			// later, for example through the key unlock.
			if (!AreDebugActionsAllowed && !disableIfNoDebug.IsNullOrEmpty())
			{
				disableIfNoDebug.ForEach(go => go.SetActive(false));
			}

			advRules = new AdvancedRulesData();

			IS_NBC = AreDebugActionsAllowed && isNBC;
			IS_DEMO = isDemo;
		}

		protected override void OnSceneSetUp()
		{
			base.OnSceneSetUp();

			advRules = GameController.active.gmSetup.advRulesData;
		}

		protected override void OnSceneUnloading()
		{
			base.OnSceneUnloading();
			advRules = new AdvancedRulesData();
		}

		void OnEnable()
		{
			// Fills the statics as soon as the component is enabled, before its first regular
			// Update.
			Update();
		}

		void Update()
		{
			// Rebuilds the rules object whenever it is null, so the multiplications below never
			// dereference null.
			if (advRules == null)
			{
				advRules = new AdvancedRulesData();
			}

			AreDebugActionsAllowed = debugActionRestriction == eDebugActionsRestriction.Always
				|| (debugActionRestriction == eDebugActionsRestriction.AllowedOnPrompt) && WPUtils.isEditor;

			ID_SPEED_MOD = IdentSpeedMod;

			RAMBO_MODE = AreDebugActionsAllowed && RamboMode;
			IS_NBC = AreDebugActionsAllowed && isNBC;

			LOC_DEFAULT_TO_EN = LocalizationDefaultToEN;

			// Inspector value times rules modifier, e.g. AccMod 1.2 with accuracyModifier 0.5
			// gives ACCURACY_MOD 0.6; rangeModifier scales both RANGE_MOD and VISRANGE_MOD, and
			// the remaining mods are copied unscaled.
			ACCURACY_MOD = AccMod * advRules.accuracyModifier;
			ARTY_RELOAD_MOD = ArtyReloadTimeMod;
			RELOAD_MOD = ReloadTimeMod;
			INDIR_DAMAGE_MOD = IndirectDamageMod * advRules.indirDamageModifier;
			DIR_DAMAGE_MOD = DirectDamageMod * advRules.damageModifier;
			SPEED_MOD = SpeedMod * advRules.speedModifer;
			NOISE_MOD = NoiseMod;
			SUPPRESS_MOD = SuppressionMod * advRules.suppressModifier;
			RANGE_MOD = RangeMod * advRules.rangeModifier;
			VISRANGE_MOD = VisionRangeMod * advRules.rangeModifier;
			DISABLE_AIR_FLARES = DisableAirUnitFlares;

			INCOME_DP_MOD = DPIncomeMod;
			START_DP_MOD = DPStartPointsMod;
			ADD_DP_POINTS = AddDPPoints;
			ADD_TA_POINTS = AddTAPoints;

			RANDOM_AIM_TIME = AreDebugActionsAllowed && RandomAimTime;
			UNIT_INVULNERABILITY = AreDebugActionsAllowed && UnitInvulnerability;
			ALL_PRESENTATIONS_VISIBLE = AreDebugActionsAllowed && SeeAllPresentations;
			INSTANT_TFS = AreDebugActionsAllowed && InstantTFs;
			FREE_TAs = AreDebugActionsAllowed && FreeTAs;
			INSTANT_TAs = AreDebugActionsAllowed && InstantTAs;
			FREE_OPs = AreDebugActionsAllowed && FreeOPs;
			ALWAYS_TARGET_DISMOUNTS = AreDebugActionsAllowed && AlwaysTargetDismounts;
			EVERYONE_ENTRENCHES = AreDebugActionsAllowed && EveryoneCanEntrench;
			NO_ENTRENCH = AreDebugActionsAllowed && NoEntrench;
			HIDE_PAUSE_MESSAGE = AreDebugActionsAllowed && HidePauseMessage;
			ALLOW_ENEMY_SELECTION = AreDebugActionsAllowed && AllowEnemySelection;
			DISABLE_TURRET_SCAN = AreDebugActionsAllowed && DisableTurretScan;
			DISABLE_ATTACKS = AreDebugActionsAllowed && DisableAttacks;
			DISABLE_ZOC = AreDebugActionsAllowed && DisableZOC;
			DISPLAY_NUMERICAL_PROGRESS_STEPS = AreDebugActionsAllowed && DisplayNumProgressSteps;
			REDUCE_POOLS = AreDebugActionsAllowed && ReducePoolSizes;
			// Debug-gated floats fall back to 1 instead of false, so a closed gate leaves time
			// scale, camera speed and helicopter height unscaled.
			START_TIME_SCALE = AreDebugActionsAllowed ? StartTimeScale : 1f;
			SCENEUPDATE_PROFILE = AreDebugActionsAllowed ? EnableSceneUpdateProfileSamples : false;

			CAM_SPEED_MOD = AreDebugActionsAllowed ? CamSpeedMod : 1f;
			HELO_HEIGHT_MOD = AreDebugActionsAllowed ? HeloHeightMod : 1f;

			//unlock debug menu
			if (Input.GetKey(KeyCode.R))
			{
				// Each key press latches its flag; R, E and G also restart the timer, but left
				// Shift does not.
				rDown = true;
				downTime = 0;
			}
			if (Input.GetKey(KeyCode.E))
			{
				eDown = true;
				downTime = 0;
			}
			if (Input.GetKey(KeyCode.G))
			{
				gDown = true;
				downTime = 0;
			}
			if (Input.GetKey(KeyCode.LeftShift))
			{
				shiftDown = true;
			}

			// With NotAllowed the combination unlocks debug only inside the Unity editor.
			if (debugActionRestriction != eDebugActionsRestriction.NotAllowed || Application.isEditor)
			{
				if (rDown && eDown && gDown && shiftDown)
				{
					debugActionRestriction = eDebugActionsRestriction.Always;
				}
			}

			// Uses unscaled time so a paused or slowed game does not stretch the window: with no
			// R, E or G pressed for over 2 real seconds, all four flags clear and the sequence
			// must start again.
			downTime += Time.unscaledDeltaTime;
			if (downTime > 2f)
			{
				rDown = eDown = gDown = shiftDown = false;
				downTime = 0;
			}
		}

		bool rDown, eDown, gDown, shiftDown;
		float downTime;
	}
}
