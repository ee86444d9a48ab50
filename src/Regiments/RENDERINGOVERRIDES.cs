/*
 * A scene-wide settings component whose inspector flags are copied into static fields, so other
 * code can read them without the instance. The statics are refreshed in Update, except
 * FORCE_NIGHT, which is set in Awake. Several, such as HIDE_ZONES, FORCE_TAA and PROP_LOD_MULT,
 * take the inspector value only when GLOBALOVERRIDES.AreDebugActionsAllowed, and otherwise read
 * false or 1. UpdateSettings applies the frame rate, prop fade and sun shadows once in
 * OnSceneSetUp, after the UI is optionally hidden and the main sun light is found.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

namespace meldefen.Regiments
{
    using Dismounts;
    using InstancedDrawers;
    using Regiments.Atmospehrics;
    using Units.Rigging;
    using UserActions;

    public class RENDERINGOVERRIDES : GlobalBehaviour
    {
        private static readonly SingletonAccessor<RENDERINGOVERRIDES> sa = new SingletonAccessor<RENDERINGOVERRIDES>(false);
        public static RENDERINGOVERRIDES active { get { return sa.instance; } }

        public bool LimitTo30FPS = true;
        public bool DisablePropFade;
        public bool HideZones;
        public static bool HIDE_ZONES;
        public bool HideMainShadows;
        public bool MegaQualityNGSSShadows;
        public bool DisableMotionVectors;
        public static bool DISABLE_MOTION_VECTORS;
        public bool AlwaysBlowUp;
        public static bool ALWAYS_BLOWUP;
        public bool HideBoids;
        public static bool HIDE_BOIDS;
        public bool HideUIOnStart = true;
        public float ProjectileScalersExtraScaling = 1f;
        public static float PROJ_EXTRA_SCALING;
        public bool DisableProjectileEffects;
        public static bool DISABLE_PROJ_EFFECTS;
        public bool UltraLowDef;
        public static bool ULTRA_LOW_DEF;
        public bool DisableGrass;
        public static bool DISABLE_GRASS;
        public bool DisableAllPresentations;
        public static bool DISABLE_ALL_PRESENTATIONS;
        public bool UpdateAOWhiteMult;
        public static bool UPDATE_AO_WHITE_MULT;
        public bool ForceLODLevel;
        public static bool FORCE_LOD;
        public eUPRLODFlags lodLevel = eUPRLODFlags.LOD0;
        public static eUPRLODFlags LOD;
        public float MapPropLODDistanceMult = 1f;
        public static float PROP_LOD_MULT;
        public bool ForceHideSystemCursor;
        public static bool FORCE_HIDE_SYSCURSOR;
        public bool ForceTAA;
        public static bool FORCE_TAA;
        public PostProcessProfile overrideColorCorrProfile;
        public bool ForceNight;
        public static bool FORCE_NIGHT;
        public AtmosphereParameters overrideAtmoParams;

        Light sun;


        protected override void Awake()
        {
            base.Awake();

            // FORCE_NIGHT is copied only here, so changing ForceNight after Awake does not reach
            // the static.
            FORCE_NIGHT = ForceNight;

            // Outside the editor UltraLowDef starts off, though the debug key can still toggle it
            // later.
            if (!Application.isEditor)
                UltraLowDef = false;
        }

        protected override void OnSceneSetUp()
        {
            base.OnSceneSetUp();

            if (HideUIOnStart)
                ToggleGUIUserAction.active.ApplyMode(ToggleGUIUserAction.eGUIToggleModes.None);

            // Needs a MainSun structure marker with a Light component before UpdateSettings runs.
            sun = StructMarkerManager.GetGO(eStructureMarkers.MainSun).GetComponent<Light>();

            UpdateSettings();
        }

        private void Update()
        {
            DISABLE_PROJ_EFFECTS = DisableProjectileEffects;
            DISABLE_ALL_PRESENTATIONS = DisableAllPresentations;
            UPDATE_AO_WHITE_MULT = UpdateAOWhiteMult;

            // Holding left Shift and releasing U flips UltraLowDef, but only while debug actions
            // are allowed.
            if (GLOBALOVERRIDES.AreDebugActionsAllowed && Input.GetKey(KeyCode.LeftShift) && Input.GetKeyUp(KeyCode.U))
                UltraLowDef = !UltraLowDef;
            ULTRA_LOW_DEF = UltraLowDef;

            DISABLE_GRASS = DisableGrass;
            // Ultra-low definition also forces motion vectors off.
            DISABLE_MOTION_VECTORS = DisableMotionVectors || ULTRA_LOW_DEF;
            HIDE_ZONES = GLOBALOVERRIDES.AreDebugActionsAllowed && HideZones;
            HIDE_BOIDS = GLOBALOVERRIDES.AreDebugActionsAllowed && HideBoids;
            ALWAYS_BLOWUP = GLOBALOVERRIDES.AreDebugActionsAllowed && AlwaysBlowUp;
            FORCE_LOD = GLOBALOVERRIDES.AreDebugActionsAllowed && ForceLODLevel;
            FORCE_HIDE_SYSCURSOR = GLOBALOVERRIDES.AreDebugActionsAllowed && ForceHideSystemCursor;
            PROJ_EXTRA_SCALING = GLOBALOVERRIDES.AreDebugActionsAllowed ? ProjectileScalersExtraScaling : 1;
            FORCE_TAA = GLOBALOVERRIDES.AreDebugActionsAllowed && ForceTAA;

            PROP_LOD_MULT = GLOBALOVERRIDES.AreDebugActionsAllowed ? MapPropLODDistanceMult : 1;
            // The LOD level is copied even when FORCE_LOD is false.
            LOD = lodLevel;
        }

        void UpdateSettings()
        {
            if (!Application.isPlaying)
                return;

            if (LimitTo30FPS)
            {
                Application.targetFrameRate = 30;
                // vSyncCount is zeroed because Unity ignores targetFrameRate while vertical sync
                // is on.
                QualitySettings.vSyncCount = 0;
            }

            // Prop fade is switched off only in non-build runs with DisablePropFade set, and every
            // other case sets it to 1.
            if (DisablePropFade && !WPUtils.isBuild)
                Shader.SetGlobalFloat("_EnablePropFade", 0);
            else
                Shader.SetGlobalFloat("_EnablePropFade", 1);

            // Reads the static ULTRA_LOW_DEF, which holds the value Update last copied rather than
            // the UltraLowDef field.
            sun.shadows = HideMainShadows || ULTRA_LOW_DEF ? LightShadows.None : LightShadows.Soft;
        }

    }
}
