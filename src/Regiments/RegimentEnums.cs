/*
 * Declares regiment enumerations for units, AI, combat, navigation, sessions and voice reports.
 * Apart from eVeterancy, every member takes an implicit value counting up from 0, so default(T) is
 * the first member, and inserting, removing or reordering a member shifts the value of every later
 * member.
 */
namespace meldefen.Regiments
{
    /// <summary>
    /// Has the same four members and values 0 to 3 as eModeDifficulty, but it is a distinct type,
    /// so converting between them needs an explicit cast.
    /// </summary>
    public enum eAIDifficulty
    {
        Easy,
        Medium,
        Hard,
        Master,
    }

    /// <summary>
    /// Has 39 members, valued 0 to 38. Affect_NOTUSED_1 holds value 18, which keeps
    /// Affect_InHQRadius at 19 and every later member at its current value.
    /// </summary>
    public enum eAffectType
    {
        Affect_Suppression,
        Affect_Panic,
        Affect_Immobilization,
        Affect_ExpLevel_Green,
        Affect_ExpLevel_Tested,
        Affect_ExpLevel_Veteran,
        Affect_ExpLevel_Elite,
        Affect_InOpenTerrain,
        Affect_InForestTerrain,
        Affect_InUrbanTerrain,
        Affect_DiffTerrain,
        Affect_HastyPosition,
        Affect_PreparedPosition,
        Affect_StandardMode,
        Affect_SpecialMode,
        Affect_RetreatMode,
        Affect_Retreat_Protection,
        Affect_InfDismounted,
        Affect_NOTUSED_1,
        Affect_InHQRadius,
        Affect_MobDef_Transport_Buff,
        Affect_TA_Rally,
        Affect_NightTime,
        Affect_Fury,
        Affect_Pinned,
        Affect_SAM_ECM,
        Affect_PsyOps,
        /// <summary>
        /// The Slow members are not ordered by their suffix: Slow60 is 27, Slow40 is 32, Slow80 is
        /// 33 and Slow25 is 34. Comparing these values therefore does not rank them by suffix.
        /// </summary>
        Affect_Slow60,
        Affect_InNegCover,
        Affect_NBC_Chem,
        Affect_BadWeather,
        Affect_BadWeather_Helo,
        Affect_Slow40,
        Affect_Slow80,
        Affect_Slow25,
        Affect_Road,
        Affect_Ambush,
        Affect_MasterNerf,
        Affect_InfOnlyBonus,
    }

    public enum eAnnouncementType
    {
        Voiced,
        Important,
        Regular,
    }

    /// <summary>
    /// NATO and WARPAC are 0 and 1 here and in eNations, so a cast maps those names onto each
    /// other. Unrestricted (2), however, casts to eNations.USSR.
    /// </summary>
    public enum eCoalitions
    {
        NATO,
        WARPAC,
        Unrestricted,
    }

    /// <summary>
    /// Slot1 to Slot4 carry values 2 to 5, one more than their suffix, because Dummy and ServiceAI
    /// take 0 and 1.
    /// </summary>
    public enum eCommanderSlots
    {
        Dummy,
        ServiceAI,
        Slot1,
        Slot2,
        Slot3,
        Slot4,
    }

    /// <summary>
    /// Forest is 1 and unused1 and unused2 take 2 and 3, so Urban is 4 and Negative is 5.
    /// </summary>
    public enum eCover
    {
        None,
        Forest,
        unused1,
        unused2,
        Urban,
        Negative,
    }

    public enum eDisplayMod
    {
        None,
        EliteI,
        EliteII,
        EliteIII,
        FireSup,
        /// <summary>
        /// AntiTank and SAM are 5 and 6 here but 13 and 14 in eDisplayType, so these shared names
        /// do not share values.
        /// </summary>
        AntiTank,
        SAM,
    }

    /// <summary>
    /// Has 23 members, valued 0 (Armored) to 22 (TransportHelo).
    /// </summary>
    public enum eDisplayType
    {
        Armored,
        Mechanized,
        Motorized,
        Recon,
        AtkHelo,
        ReconHelo,
        Artillery,
        AntiAir,
        MLRS,
        Command,
        Supply,
        Mortar,
        Engineer,
        AntiTank,
        SAM,
        MDTransport,
        EngArmor,
        Company,
        ArmorCompany,
        AirAssault,
        TruckInf,
        SupplyHelo,
        TransportHelo,
    }

    public enum eEventCardMode
    {
        Selectable,
        Random,
    }

    public enum eFormationSize
    {
        Company,
        Team,
        Battalion,
        TaskForce,
        Regiment,
        Brigade,
        Division,
        Corps,
    }

    public enum eFormationType
    {
        Line,
        Column,
        Box,
        SmartColumn,
        InfSquad,
    }

    /// <summary>
    /// Draw is 0, so default(eGameResult) reads as Draw.
    /// </summary>
    public enum eGameResult
    {
        Draw,
        Marginal,
        Decisive,
        Total,
        Interrupted,
    }

    /// <summary>
    /// Max is the last member, with value 2, one past Hull.
    /// </summary>
    public enum eHitArea
    {
        Turret,
        Hull,
        Max,
    }

    public enum eHitDirection
    {
        Frontal,
        Side,
        Rear,
    }

    public enum eIdentification
    {
        None,
        Type,
        Full,
    }

    public enum eIndivTargetSubtype
    {
        Hard,
        Soft,
    }

    public enum eLogActionTypes
    {
        Destroyed,
        SectorCaptured,
        SectorBeingCaptured,
        SectorLost,
        Arrived,
        Retreated,
        AmmoLow,
        Attacked,
        Attacked_Ally,
    }

    public enum eLogVisibilityTypes
    {
        All,
        Side,
        Player,
    }

    public enum eMissionTaskStatuses
    {
        Inactive,
        Active,
        Completed,
        Failed,
        Hidden,
    }

    public enum eMobility
    {
        Normal,
        Difficult,
        RoadOverride,
    }

    public enum eModeDifficulty
    {
        Easy,
        Medium,
        Hard,
        Master,
    }

    public enum eModifierType
    {
        CoverDefense,
        AdditionalStealthMeters,
        Speed,
        ReloadTime,
        MultAccuracy,
        UniversalAreaDmgRes,
        ChanceToTargetDismounts,
        BoidDmgRes,
        VehDirDmgRes,
        FlatAccuracy,
        SuppressionResistance,
        ECMDefense,
        RefitSpeed,
        ArtyAimTime,
        ArtyReloadTime,
        CombatSuppressionRegen,
        CoverVehAreaDmgRes,
        CoverBoidDirDmgRes,
        ShotNoise,
        DismountsSpeed,
        CoverBoidAreaDmgRes,
    }

    public enum eMoveNavType
    {
        Land,
        NOE,
    }

    /// <summary>
    /// Has 13 members, valued 0 to 12. Dutch is 12 here but 10 in eVoiceReportNationality, so casts
    /// between these two enums do not preserve names.
    /// </summary>
    public enum eNations
    {
        NATO,
        WARPAC,
        USSR,
        DDR,
        Poland,
        CSL,
        USA,
        FRG,
        UK,
        Belgium,
        France,
        Canada,
        Dutch,
    }

    public enum eNavQueryType
    {
        Any,
        Land,
        PreferOpen,
        OnlyOpen,
    }

    public enum eNavType
    {
        Open,
        NoLand,
        Urban,
        Forest,
        Impassable,
    }

    public enum eNightVision
    {
        None,
        Basic,
        Advanced,
        Thermal,
    }

    /// <summary>
    /// Defeat is 0, so default(eOpResult) reads as Defeat; NOT_COMPLETED is 4.
    /// </summary>
    public enum eOpResult
    {
        Defeat,
        Minor,
        Major,
        Total,
        NOT_COMPLETED,
    }

    public enum ePathfindingMode
    {
        Direct,
        TerrainAware,
    }

    public enum ePltEOLState
    {
        Destroyed,
        Removed,
        Retreated,
        Undeployed,
    }

    public enum ePltMode
    {
        Standard,
        Special,
        Retreat,
    }

    /// <summary>
    /// Has seven states, valued 0 to 6. The capture and owned pairs list red before blue, while the
    /// decapture pair lists blue (5) before red (6).
    /// </summary>
    public enum eSectorStates
    {
        NEUTRAL,
        CAP_BY_RED,
        CAP_BY_BLUE,
        OWNED_RED,
        OWNED_BLUE,
        DECAP_BY_BLUE,
        DECAP_BY_RED,
    }

    public enum eSessionEndType
    {
        EarlyExit,
        ProperFinish,
        Reset,
    }

    /// <summary>
    /// Red is 0, Blue 1 and White 2, so default(eSides) reads as Red.
    /// </summary>
    public enum eSides
    {
        Red,
        Blue,
        White,
    }

    /// <summary>
    /// Values are ordinal, not the suffix: StaticOnly is 0, Stab20 is 1, and so on up to Stab100 at
    /// 5.
    /// </summary>
    public enum eStabilizerRating
    {
        StaticOnly,
        Stab20,
        Stab40,
        Stab60,
        Stab80,
        Stab100,
    }

    public enum eStatusMessageType
    {
        Positive,
        Negative,
        Neutral,
        Warning,
    }

    public enum eSupressionState
    {
        Calm,
        Supressed,
        Panic,
    }

    public enum eTFType
    {
        MainBody,
        Support,
    }

    public enum eTargetType
    {
        Land,
        Helo,
        Aircraft,
        ArtyTarget,
        TacAidTarget,
        FOWNode,
        Infantry,
    }

    public enum eTrenchState
    {
        None,
        Hasty,
        Prepared,
    }

    /// <summary>
    /// Green is set to -1, so Regular is 0, Tested 1, Veteran 2 and Elite 3. Both
    /// default(eVeterancy) and a zero-filled field read as Regular, not Green.
    /// </summary>
    public enum eVeterancy
    {
        Green = -1,
        Regular,
        Tested,
        Veteran,
        Elite,
    }

    public enum eVisibility
    {
        DirectLOS,
        IndirectLOS,
        AssistedLOS,
        NoLOS,
    }

    public enum eVoiceReportNationality
    {
        American,
        Soviet,
        German,
        EGerman,
        British,
        Belgian,
        French,
        Polish,
        Czech,
        Canadian,
        Dutch,
    }

    /// <summary>
    /// Has 28 members, valued 0 to 27; the Announcer_ members form the contiguous range 14 to 23.
    /// </summary>
    public enum eVoiceReportTypes
    {
        Affirmative,
        Negative,
        EnemyContact,
        EnemyKilled,
        UnderAttack,
        Panic,
        Die,
        Ready,
        PositionReady,
        AmmoLow,
        Selected,
        Repaired,
        Entrenched,
        Bought,
        Announcer_1min,
        Announcer_5min,
        Announcer_NewObjective,
        Announcer_ObjectiveCompleted,
        Announcer_ObjectiveFailed,
        Announcer_NewTF,
        Announcer_TotalDomPlayer,
        Announcer_TotalDomEnemy,
        Announcer_ZoneCaptured,
        Announcer_ZoneLost,
        TACall,
        TAHit,
        TAMiss,
        Retreating,
    }
}
