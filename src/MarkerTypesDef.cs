/*
 * Declares four marker enums naming UI focus targets, canvases, cameras and scene structures.
 * Members take implicit values from 0 in declaration order, so inserting or reordering a member
 * shifts the value of every later member.
 */
namespace meldefen
{
    /// <summary>
    /// Enum with possible focuses.
    /// </summary>
    public enum eFocusMarkers
    {
        /// <summary>
        /// Has 24 members, so values run from 0 (CmdPanel) to 23 (UnloadButton).
        /// </summary>
        CmdPanel,
        MinimapPanel,
        RegimentsPanel,
        TacAidPanel,
        IncomePanel,
        Test,
        RetreatButton,
        AtkButton,
        ArtyAtkButton,
        ReverseButton,
        RotateButton,
        StopButton,
        ChangeModeButton,
        ChangeFireModeButton,
        TimerPanel,
        MissionTasksPanel,
        VPsPanel,
        FastMoveButton,
        BuyTFButton,
        ObstaclesButton,
        SupplyPoints,
        EngPoints,
        EngSitesPanel,
        UnloadButton,
    }

    /// <summary>
    /// Has 25 members, valued 0 (MainMenu) to 24 (ProcOpResults).
    /// </summary>
    public enum eCanvasMarkers
    {
        MainMenu,
        Skirmish,
        Settings,
        Regipedia,
        PostBattleStats,
        PlayerHUD,
        TaskForceShop,
        FadeToBlack,
        Tutorials,
        Credits,
        DEBUG,
        SessionMenu,
        VidIntro,
        VidOutro,
        CampaignSlots,
        CampaignPhases,
        CampaignSelection,
        PhaseManagement,
        CampaignResults,
        CampaignIntro,
        ProcOpSlots,
        ProcOpPhases,
        ProcOpSetup,
        ProcOpPhaseManagement,
        ProcOpResults,
    }

    /// <summary>
    /// Has eight members, valued 0 to 7.
    /// </summary>
    public enum eCameraMarkers
    {
        Main,
        WorldspaceUI,
        Minimap,
        ScreenSpaceService,
        MainUI,
        Drape,
        Editor,
        RegipediaShowroom
    }

    /// <summary>
    /// Has ten members, valued 0 to 9.
    /// </summary>
    public enum eStructureMarkers
    {
        MainSun, //It's the skybox sun
        LightningLight,
        PostBattleLayout,
        CameraWithGlitch,
        GameInfrastructure,
        FallbackSceneRenderInfra,
        DetachedEffects,
        DeadUnits,
        MainListener,
        WreckPieces,
    }
}
