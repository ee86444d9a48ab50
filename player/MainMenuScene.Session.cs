using System;
using System.Linq;
using HorizonBasedAmbientOcclusion;
using meldefen.Regiments;
using meldefen.Regiments.Atmospehrics;
using meldefen.Regiments.Audio;
using meldefen.Regiments.Cameras;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.GUI.WorldGUI;
using meldefen.Regiments.InfluenceMap;
using meldefen.Regiments.Navigation;
using meldefen.Regiments.Vision;
using meldefen.Regiments.Zones;
using UnityEngine;

namespace meldefen.Player
{
    /// <summary>
    /// What a session looks up and nothing creates: the first scene's session objects (navmesh,
    /// colours and icons, cameras, cursor, pools, influence grid, labels), the managers on the
    /// GameManager and SoundManager prefabs, the zone label prefabs and the commanders'
    /// infrastructure prefab.
    /// </summary>
    public partial class MainMenuScene
    {
        void MakeSession()
        {
            foreach (var type in new[] { typeof(UNavMeshManager), typeof(SessionColors), typeof(GlobalColors),
                         typeof(GlobalIcons), typeof(PlatoonIcons), typeof(RENDERINGOVERRIDES), typeof(CursorData),
                         typeof(AccessibleInputModule), typeof(PoolsManager), typeof(PltLabelManager) })
                Add(type, type.Name);
            var icons = root.GetComponentInChildren<PlatoonIcons>(true);
            foreach (eDisplayType type in Enum.GetValues(typeof(eDisplayType))) icons.iconsByType[type] = SceneFields.BlankSprite();
            foreach (eDisplayMod mod in Enum.GetValues(typeof(eDisplayMod))) icons.modifierIcons[mod] = SceneFields.BlankSprite();
            var cameras = Add<CameraMarkerManager>("CameraMarkerManager");
            foreach (var marker in new[] { eCameraMarkers.Main, eCameraMarkers.MainUI, eCameraMarkers.WorldspaceUI, eCameraMarkers.Minimap })
                Add<CameraMarker>(marker + "Camera", cameras.gameObject).gameObject.AddComponent<Camera>().GetComponent<CameraMarker>().markerType = marker;
            cameras.GetComponentsInChildren<CameraMarker>(true)[0].gameObject.AddComponent<HBAO>();
            menuGroups[eCanvasMarkers.PostBattleStats] = MakeFadeGroup(eCanvasMarkers.PostBattleStats);

            var gameManager = mapLoadingController.gameManager;
            foreach (var type in new[] { typeof(ZoneManager), typeof(ZoneReachCalcManager), typeof(StaticAtmosphereManager),
                         typeof(PPVolumeManager), typeof(PauseManager), typeof(AnnouncerReportsManager),
                         typeof(VisibilityManager), typeof(TimeScaleController), typeof(InfluenceGrid), typeof(TerrainReactionManager), typeof(CoverManager) })
                gameManager.AddComponent(type);
            var rig = Child(gameManager, "CameraRig", typeof(RegimentsCameraController));
            Child(gameManager, "CameraControl", typeof(CameraControlManager));
            foreach (var type in new[] { typeof(VoiceReportsManager), typeof(SoundEffectsManager) })
                mapLoadingController.soundManager.AddComponent(type);

            var zoneFactory = gameManager.GetComponent<MapZoneFactory>();
            zoneFactory.objZoneLabelPrefab = RootPrefab<CapturableZoneLabel>("ObjZoneLabel");
            zoneFactory.evacZoneLabelPrefab = RootPrefab<EvacZoneLabel>("EvacZoneLabel");
            zoneFactory.textZoneLabelPrefab = RootPrefab<ZoneLabel>("TextZoneLabel");
            zoneFactory.spawnZoneLabelPrefab = RootPrefab<SpawnZoneLabel>("SpawnZoneLabel");
            zoneFactory.refitZoneLabelPrefab = RootPrefab<RefitGroundZoneLabel>("RefitZoneLabel");
            zoneFactory.supplyHubZoneLabelPrefab = RootPrefab<SupplyHubZoneLabel>("SupplyHubZoneLabel");
            zoneFactory.potentialZoneLabelPrefab = RootPrefab<PotentialZoneLabel>("PotentialZoneLabel");
            zoneFactory.vpZoneLabelPrefab = RootPrefab<VPZoneLabel>("VPZoneLabel");

            var cmdrFactory = gameManager.GetComponent<CommanderFactory>();
            cmdrFactory.baseCmdrInfra = EngineLoop.CreatePrefab("BaseCmdrInfra", typeof(DeploymentPointsController),
                typeof(TacAidPointsController), typeof(CommanderHQManager), typeof(PlatoonShop), typeof(TacAidFactory),
                typeof(TaskForceShop), typeof(PlatoonFactory));
            SceneFields.Fill(cmdrFactory.baseCmdrInfra);
            MakePlatoonLabels(cmdrFactory.baseCmdrInfra.GetComponent<PlatoonFactory>());
            cmdrFactory.emptyForceSetup = Force("EmptyForce", eCoalitions.Unrestricted);
            cmdrFactory.noIncomeParameters = Asset<IncomeParameters>("NoIncome");
            cmdrFactory.worldCmdrSetup = Asset<DummySetupParameters>("WorldCmdr");
            gameManager.GetComponent<CoverManager>().losCastingSensorParams = Asset<SensorParameters>("LOSCastingSensor");
            SceneFields.Fill(gameManager);
            SceneFields.Fill(mapLoadingController.soundManager);
        }
    }
}
