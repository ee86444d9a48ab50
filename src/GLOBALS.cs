/*
 * Central store of game-wide values: physics layer numbers paired with single-bit masks, gameplay
 * tuning for flight levels, capture times, damage, suppression and timings, and tag and
 * scene-object name strings. Every member is a compile-time constant except two that are read at
 * run time: the treetop fly level, which is scaled by a global override, and the mutable LOD
 * multiplier. Because constants are baked into the code that uses them, changing one here takes
 * effect only after that code is rebuilt.
 */
using meldefen.Regiments;
using UnityEngine;

public static class GLOBALS
{
    //Collision layers
    public const int LAYER_UNIT_ACTIVE_BIT_OFFSET = 8;
    /// <summary>
    /// Each mask is 1 shifted left by its layer number, so layer 8 gives 256. Combine masks with
    /// bitwise OR to test several layers in one query.
    /// </summary>
    public const int LAYER_UNIT_ACTIVE_BIT_MASK = (1 << LAYER_UNIT_ACTIVE_BIT_OFFSET);
    public const int LAYER_UNIT_SUPPLEMENTAL_BIT_OFFSET = 16;
    public const int LAYER_UNIT_SUPPLEMENTAL_BIT_MASK = (1 << LAYER_UNIT_SUPPLEMENTAL_BIT_OFFSET);
    public const int LAYER_PLATOON_ACTIVE_BIT_OFFSET = 15;
    public const int LAYER_PLATOON_ACTIVE_BIT_MASK = (1 << LAYER_PLATOON_ACTIVE_BIT_OFFSET);
    public const int LAYER_SECTOR_BIT_OFFSET = 14;//LAYER_Sector
    public const int LAYER_SECTOR_BIT_MASK = (1 << LAYER_SECTOR_BIT_OFFSET);
    public const int LAYER_TERRAIN_BIT_OFFSET = 9;
    public const int LAYER_TERRAIN_BIT_MASK = (1 << LAYER_TERRAIN_BIT_OFFSET);
    public const int LAYER_FARSCAPE_BIT_OFFSET = 29;
    /// <summary>
    /// Layer 29 gives 1 &lt;&lt; 29. A layer number of 31 would produce a negative int mask, so
    /// offsets must stay between 0 and 30 for masks to remain positive.
    /// </summary>
    public const int LAYER_FARSCAPE_BIT_MASK = (1 << LAYER_FARSCAPE_BIT_OFFSET);
    public const int LAYER_DRAPEFX_BIT_OFFSET = 30;
    public const int LAYER_DRAPEFX_BIT_MASK = (1 << LAYER_DRAPEFX_BIT_OFFSET);
    public const int LAYER_MAPPROPS_BIT_OFFSET = 10;
    public const int LAYER_MAPPROPS_BIT_MASK = (1 << LAYER_MAPPROPS_BIT_OFFSET);
    public const int LAYER_OBSTACLES_BIT_OFFSET = 21;
    public const int LAYER_OBSTACLES_BIT_MASK = (1 << LAYER_OBSTACLES_BIT_OFFSET);
    public const int LAYER_PROPREACTION_BIT_OFFSET = 13;
    public const int LAYER_PROPREACTION_BIT_MASK = (1 << LAYER_PROPREACTION_BIT_OFFSET);
    public const int LAYER_ROADS_BIT_OFFSET = 11;
    public const int LAYER_ROADS_BIT_MASK = (1 << LAYER_ROADS_BIT_OFFSET);
    public const int LAYER_LOSCOVER_BIT_OFFSET = 12;
    public const int LAYER_LOSCOVER_BIT_MASK = (1 << LAYER_LOSCOVER_BIT_OFFSET);
    /// <summary>
    /// Matches Unity's built-in Water layer.
    /// </summary>
    public const int LAYER_WATER_BIT_OFFSET = 4;
    public const int LAYER_WATER_BIT_MASK = (1 << LAYER_WATER_BIT_OFFSET);
    public const int LAYER_MINIMAP_BIT_OFFSET = 17;
    public const int LAYER_MINIMAP_BIT_MASK = (1 << LAYER_MINIMAP_BIT_OFFSET);
    public const int LAYER_MINIMAP_STATIC_BIT_OFFSET = 28;
    public const int LAYER_MINIMAP_STATIC_BIT_MASK = (1 << LAYER_MINIMAP_STATIC_BIT_OFFSET);
    public const int LAYER_WORLDSPACE_GUI_BIT_OFFSET = 19;
    public const int LAYER_WORLDSPACE_GUI_BIT_MASK = (1 << LAYER_WORLDSPACE_GUI_BIT_OFFSET);
    public const int LAYER_SERV_FX_BIT_OFFSET = 23;
    public const int LAYER_SERV_FX_BIT_MASK = (1 << LAYER_SERV_FX_BIT_OFFSET);
    public const int LAYER_REGIPEDIA_SHOW_BIT_OFFSET = 26;
    public const int LAYER_REGIPEDIA_SHOW_BIT_MASK = (1 << LAYER_REGIPEDIA_SHOW_BIT_OFFSET);

    /// <summary>
    /// Matches Unity's built-in UI layer.
    /// </summary>
    public const int LAYER_UI_BIT_OFFSET = 5;
    public const int LAYER_UI_BIT_MASK = (1 << LAYER_UI_BIT_OFFSET);

    public const string TAG_UI_DONTBLOCK = "UI_DontBlock";

    public const float TERRAIN_TOTAL_HEIGHT = 250;
    public const float SHORTCAST_FROM_SKY_HEIGHT = 25;

    public const float NOE_FLY_LEVEL = 8;
    public const float UNLOAD_FLY_LEVEL = 3;
    public const float TREETOP_FLY_LEVEL_CONST = 25f;

    /// <summary>
    /// Recomputed from the override multiplier on every read, which is why it is a property rather
    /// than a const. A multiplier of 1.2 yields 30.
    /// </summary>
    public static float TREETOP_FLY_LEVEL => TREETOP_FLY_LEVEL_CONST * GLOBALOVERRIDES.HELO_HEIGHT_MOD;

    public const float DOUBLE_CLICK_TIME = 0.3f;

    public const float SPOTTED_TIMEOUT = 3.0f;

    public const int SECTOR_CAPTURE_TIME = 60;
    public const int SECTOR_DECAPTURE_TIME_STANDARD = 10;
    public const int SECTOR_DECAPTURE_TIME_REAR = 30;

    public const float MAX_ARTY_MISS_RADIUS = 150;
    public const float MIN_ARTY_MISS_RADIUS = 25;

    public const float TACAID_UNIVERSAL_DELAY = 5;
    public const float AIRUNIT_LOSS_EXTRA_DELAY_FRAC = 1.1f;

    public const float BREACH_BASE_VAL = 0.5f;
    public const float EMERGENCY_RESUPPLY = 0.33f;

    public const float FRONTAL_ANGLE = 65;
    public const float SIDE_ANGLE = 135;

    public const float DIST_PER_1AP = 100;

    /// <summary>
    /// Each leak-through group is a threshold followed by a minimum and maximum multiplier. The HiL
    /// group uses higher values for all three.
    /// </summary>
    public const float DMG_LEAKTHROUGH_THRESHOLD = 2.5f;
    public const float DMG_LEAKTHROUGH_MULT_MIN = 0.05f;
    public const float DMG_LEAKTHROUGH_MULT_MAX = 0.125f;

    public const float DMG_LEAKTHROUGH_HiL_THRESHOLD = 3.5f;
    public const float DMG_LEAKTHROUGH_HiL_MULT_MIN = 0.11f;
    public const float DMG_LEAKTHROUGH_HiL_MULT_MAX = 0.2f;

    public const float SUP_PEN_HIT_MULT = 1.5f;
    public const float SUP_NONPEN_HIT_MULT = 0.4f;
    public const float SUP_NONHIT_MULT = 0.2f;
    public const float LARGE_PLT_BUFFER_HP_MULT = 1.25f;

    public const float LARGE_PLT_SUP_RESISTANCE_BONUS = 0.1f;
    public const float COMPANY_SUP_RESISTANCE_BONUS = 0.15f;
    /// <summary>
    /// The only negative resistance value here, so adding it to the resistance bonuses lowers the
    /// total.
    /// </summary>
    public const float HELO_SUP_RESISTANCE_NERF = -0.2f;
    public const float UNIT_DEATH_SUPPRESSION = 45.0f;
    public const float FLARES_USE_SUPPRESSION = 65.0f;

    public const float FLANK_HIT_DMG_MULTIPLIER = 1.25f;
    public const float REAR_HIT_DMG_MULTIPLIER = 1.45f;

    public const float RETREAT_DEF_BONUS_TIME = 15.0f;

    public const float REVERSE_SPEED_MULT = 0.75f;
    public const float ASSAULT_DISTANCE = 100.0f;
    public const float PLATOON_FORMATION_WIDTH = 20.0f;
    public const float PLATOON_FORMATION_WIDTH_HELO = 40.0f;

    public const float AVG_PLATOON_EDGE_RANGE_BOOST = 0.0f;

    public const float MODE_CHANGE_TIME = 3.0f;
    public const float RETREAT_TIME = 30.0f;
    public const float UNLOAD_TIME = 6.0f;

    public const float DISMOUNT_TARGET_MOD = 0.43f;

    public const int MAX_OP_TF_COUNT = 4;
    public const int MAX_SKIRM_TF_COUNT = 12;
    public const int MAX_REG_LEVEL = 10;

    public const float TA_REGLEVEL_MAX_RELOAD_REDUCTION = 0.5f;
    public const float TA_REGLEVEL_MAX_TP_GAIN_INCREASE = 6.5f;

    public const float XP_VALUE_PLANE = 40;
    public const float XP_VALUE_BOID = 1;

    public const float FAKE_RANGE_SCALING = 4;

    public const int MAX_PLT_SIZE = 6;

    /// <summary>
    /// Tags must exist in the project tag list to be used with Unity's tag APIs, and names are
    /// matched by exact case-sensitive spelling.
    /// </summary>
    public const string SCROLLABLE_TAG = "Scrollable";
    public const string SCENE_RENDER_INFRA_FOLDER = "___Scene Rendering Infra";
    public const string SCENE_INFRA_FOLDER = "___Scene Infra";
    public const string GAME_INFRA_FOLDER = "___Game Infrastructure";
    public const string SCENE_HACKTIVATOR = "** Hacktivator";
    public const string RIGS_FOLDER = "* Rigs";
    public const string SCENE_NAME_MAINMENU = "ServScene_MainMenu";

    /// <summary>
    /// Static but neither const nor readonly, so any code can change it at run time and every
    /// reader sees the new value. It starts at 1.
    /// </summary>
    public static float LODMult = 1f;
}
