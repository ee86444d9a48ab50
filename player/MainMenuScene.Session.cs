using System;
using System.Collections.Generic;
using System.Linq;
using HorizonBasedAmbientOcclusion;
using meldefen.Pools;
using meldefen.Regiments;
using meldefen.Regiments.Atmospehrics;
using meldefen.Regiments.Audio;
using meldefen.Regiments.Cameras;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.GUI.PlayerGUI;
using meldefen.Regiments.GUI.PlayerGUI.Minimap;
using meldefen.Regiments.GUI.WorldGUI;
using meldefen.Regiments.Menu.GUI;
using meldefen.Regiments.InfluenceMap;
using meldefen.Regiments.InstancedDrawers;
using meldefen.Regiments.Navigation;
using meldefen.Regiments.Units.Rigging;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Vision;
using meldefen.Regiments.Zones;
using UnityEngine;

namespace meldefen.Player
{
    /// <summary>
    /// What a session looks up and nothing creates: the first scene's session objects (navmesh,
    /// colours and icons, cameras, cursor, pools, drawers, rigs, post-battle screen), the managers
    /// on the GameManager and SoundManager prefabs, the zone label prefabs and the commanders'
    /// infrastructure prefab.
    /// </summary>
    public partial class MainMenuScene
    {
        void MakeSession()
        {
            SessionObjects();
            GameManagerPrefab(mapLoadingController.gameManager);
            SoundManagerPrefab(mapLoadingController.soundManager);
            CommanderInfrastructure(mapLoadingController.gameManager.GetComponent<CommanderFactory>());
            SceneFields.Fill(mapLoadingController.gameManager);
            // Added after the fill: its follow and look targets stay unset until a cinematic
            // sets them.
            mapLoadingController.gameManager.transform.Find("CameraRig").gameObject.AddComponent<CineCameraController>();
            SceneFields.Fill(mapLoadingController.soundManager);
        }

        /// <summary>The first scene's objects that a session looks up.</summary>
        void SessionObjects()
        {
            foreach (var type in new[] { typeof(UNavMeshManager), typeof(SessionColors), typeof(GlobalColors),
                         typeof(GlobalIcons), typeof(PlatoonIcons), typeof(RENDERINGOVERRIDES), typeof(CursorData),
                         typeof(AccessibleInputModule), typeof(PoolsManager), typeof(PltLabelManager), typeof(DrawManager), typeof(UISoundsManager), typeof(GameTime) })
                Add(type, type.Name);
            var textures = Add<PlatoonTextureArrayManager>("PlatoonTextureArrayManager");
            foreach (var field in typeof(PlatoonTextureArrayManager).GetFields().Where(f => f.FieldType == typeof(List<Texture2D>)))
                field.SetValue(textures, new List<Texture2D> { BlankTexture });
            var rigging = Add<UnitRiggingManager>("UnitRiggingManager");
            var rigList = EngineLoop.CreatePrefab("RiggingList", typeof(UnitRiggingList)).GetComponent<UnitRiggingList>();
            SceneFields.Fill(rigList);
            rigList.allParams = platoons.Select(p => p.unitParameters).ToList();
            rigging.rigLists = new List<UnitRiggingList> { rigList };
            // The rigs' folder: the templates made in a session stay in the first scene for the next.
            Child(root, GLOBALS.RIGS_FOLDER);
            var icons = root.GetComponentInChildren<PlatoonIcons>(true);
            foreach (eDisplayType type in Enum.GetValues(typeof(eDisplayType))) icons.iconsByType[type] = SceneFields.BlankSprite();
            foreach (eDisplayMod mod in Enum.GetValues(typeof(eDisplayMod))) icons.modifierIcons[mod] = SceneFields.BlankSprite();
            var cameras = Add<CameraMarkerManager>("CameraMarkerManager");
            foreach (var marker in new[] { eCameraMarkers.Main, eCameraMarkers.MainUI, eCameraMarkers.WorldspaceUI, eCameraMarkers.Minimap })
                Add<CameraMarker>(marker + "Camera", cameras.gameObject).gameObject.AddComponent<Camera>().GetComponent<CameraMarker>().markerType = marker;
            var mainCamera = cameras.GetComponentsInChildren<CameraMarker>(true)[0].gameObject;
            mainCamera.AddComponent<HBAO>();
            mainCamera.AddComponent<AudioListener>();
            mainCamera.AddComponent<StructMarker>().markerType = eStructureMarkers.MainListener;
            var postBattle = menuGroups[eCanvasMarkers.PostBattleStats] = MakeFadeGroup(eCanvasMarkers.PostBattleStats);
            var toMenu = Add<PostBattleToMenuButton>("ToMenuButton", postBattle.gameObject);
            toMenu.fadeGroup = postBattle;
            toMenu.askConfirmation = false;
            MakePostBattleStats(postBattle.gameObject);
            Add<YesNoWindowController>("YesNoWindow");
        }

        /// <summary>The managers that each session's infrastructure instantiates.</summary>
        void GameManagerPrefab(GameObject gameManager)
        {
            foreach (var type in new[] { typeof(ZoneManager), typeof(ZoneReachCalcManager), typeof(StaticAtmosphereManager),
                         typeof(PPVolumeManager), typeof(PauseManager), typeof(AnnouncerReportsManager),
                         typeof(VisibilityManager), typeof(TimeScaleController), typeof(InfluenceGrid), typeof(TerrainReactionManager), typeof(CoverManager),
                         typeof(AffectList), typeof(PltStatusMessagesManager), typeof(FloatingMessagesManager), typeof(WreckManager),
                         typeof(ObstaclesManager), typeof(StrikeTargetingManager), typeof(MapDamageManager), typeof(MapDamageLimitedEffectsManager) })
                gameManager.AddComponent(type);
            // The session's folders that effects, dead units and wreck pieces go to.
            foreach (var marker in new[] { eStructureMarkers.DetachedEffects, eStructureMarkers.DeadUnits, eStructureMarkers.WreckPieces })
                Child(gameManager, marker.ToString(), typeof(StructMarker)).GetComponent<StructMarker>().markerType = marker;
            Child(gameManager, "CameraRig", typeof(RegimentsCameraController), typeof(RegimentsCameraControllerInput),
                typeof(RegimentsCameraFocus), typeof(CameraShake), typeof(FreeCameraController));
            Child(gameManager, "ParticleZTest", typeof(ParticleZTestManager));
            Child(gameManager, "CameraControl", typeof(CameraControlManager));
            gameManager.GetComponent<CoverManager>().losCastingSensorParams = Asset<SensorParameters>("LOSCastingSensor");
            gameManager.GetComponent<FloatingMessagesManager>().popUpPrefab = RootPrefab<FloatingMessage>("FloatingMessage");

            var statusTypes = (eStatusMessageType[])Enum.GetValues(typeof(eStatusMessageType));
            var statusMessages = gameManager.GetComponent<PltStatusMessagesManager>();
            Set(statusMessages, "msgTypesToColor", statusTypes.ToDictionary(t => t, t => Color.white));
            Set(statusMessages, "msgTypesToSprite", statusTypes.ToDictionary(t => t, t => SceneFields.BlankSprite()));

            // One voice report per type the code raises, its sound a blank placeholder clip.
            var reports = ((eVoiceReportTypes[])Enum.GetValues(typeof(eVoiceReportTypes))).Select(type =>
            {
                var report = Asset<VoiceReportParameters>(type + "Report");
                report.eventType = type;
                report.natVoices.Add(new VoiceReportParameters.NationalityVoices
                    { sounds = new[] { AudioClip.Create(type + "Voice", 4410, 1, 44100, false) } });
                return report;
            }).ToList();
            gameManager.GetComponent<AnnouncerReportsManager>().voiceReportParameters = reports;

            var zoneFactory = gameManager.GetComponent<MapZoneFactory>();
            zoneFactory.objZoneLabelPrefab = RootPrefab<CapturableZoneLabel>("ObjZoneLabel");
            zoneFactory.evacZoneLabelPrefab = RootPrefab<EvacZoneLabel>("EvacZoneLabel");
            zoneFactory.textZoneLabelPrefab = RootPrefab<ZoneLabel>("TextZoneLabel");
            zoneFactory.spawnZoneLabelPrefab = RootPrefab<SpawnZoneLabel>("SpawnZoneLabel");
            zoneFactory.refitZoneLabelPrefab = RootPrefab<RefitGroundZoneLabel>("RefitZoneLabel");
            zoneFactory.supplyHubZoneLabelPrefab = RootPrefab<SupplyHubZoneLabel>("SupplyHubZoneLabel");
            zoneFactory.potentialZoneLabelPrefab = RootPrefab<PotentialZoneLabel>("PotentialZoneLabel");
            zoneFactory.vpZoneLabelPrefab = RootPrefab<VPZoneLabel>("VPZoneLabel");
        }

        /// <summary>The sound managers, with the radio's voice reports.</summary>
        void SoundManagerPrefab(GameObject soundManager)
        {
            foreach (var type in new[] { typeof(VoiceReportsManager), typeof(SoundEffectsManager), typeof(SoundPoolsManager) })
                soundManager.AddComponent(type);
            SceneFields.Fill(soundManager);
            var radio = soundManager.GetComponent<VoiceReportsManager>();
            radio.voiceReportParameters = mapLoadingController.gameManager.GetComponent<AnnouncerReportsManager>().voiceReportParameters;
            radio.radioSquelchs.Add(AudioClip.Create("Squelch", 4410, 1, 44100, false));
            radio.radioBkg = AudioClip.Create("RadioBkg", 4410, 1, 44100, false);
        }

        /// <summary>
        /// The commander factory's assets and the infrastructure prefab that each commander is made
        /// on, with the platoon factory's label prefabs.
        /// </summary>
        void CommanderInfrastructure(CommanderFactory cmdrFactory)
        {
            cmdrFactory.baseCmdrInfra = EngineLoop.CreatePrefab("BaseCmdrInfra", typeof(DeploymentPointsController),
                typeof(TacAidPointsController), typeof(CommanderHQManager), typeof(PlatoonShop), typeof(TacAidFactory),
                typeof(TaskForceShop), typeof(PlatoonFactory));
            var pltFactory = cmdrFactory.baseCmdrInfra.GetComponent<PlatoonFactory>();
            pltFactory.guiLabelPrefab = PltLabelPrefab("PltLabel");
            pltFactory.leadLabelPrefab = PltLabelPrefab("LeadPltLabel");
            pltFactory.slaveLabelPrefab = PltLabelPrefab("SlavePltLabel");
            pltFactory.supplyLabelPrefab = RootPrefab<PltSuppliesCount>("SupplyLabel");
            pltFactory.pltArtySignaturePrefab = RootPrefab<PltArtySignature>("ArtySignature");
            pltFactory.pltArtySignaturePrefab_Small = RootPrefab<PltArtySignature>("ArtySignatureSmall");
            pltFactory.pltMinimapIconPrefab = RootPrefab<PlatoonMiniMapCircleController>("PltMinimapIcon");
            SceneFields.Fill(cmdrFactory.baseCmdrInfra);
            cmdrFactory.emptyForceSetup = Force("EmptyForce", eCoalitions.Unrestricted);
            cmdrFactory.noIncomeParameters = Asset<IncomeParameters>("NoIncome");
            cmdrFactory.worldCmdrSetup = Asset<DummySetupParameters>("WorldCmdr");
        }

        /// <summary>A platoon label: a world canvas with the label and its selectable area.</summary>
        static GameObject PltLabelPrefab(string name)
        {
            var prefab = EngineLoop.CreatePrefab(name, typeof(RectTransform), typeof(Canvas), typeof(Regiments.GUI.AttachCanvasToCamera), typeof(PltLabel));
            // On the main camera's world space, where clicks and boxes pick the platoon.
            prefab.GetComponent<Canvas>().renderMode = RenderMode.WorldSpace;
            prefab.GetComponent<Regiments.GUI.AttachCanvasToCamera>().moment = Regiments.GUI.AttachCanvasToCamera.eMoment.OnEnable;
            ((RectTransform)Child(prefab, "SelectableArea", typeof(LabelSelectableArea))).sizeDelta = new Vector2(60f, 60f);
            SceneFields.Fill(prefab);
            return prefab;
        }
    }
}
