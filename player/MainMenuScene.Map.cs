using System;
using System.Linq;
using DeepSky.Haze;
using meldefen.Mapping;
using meldefen.Mapping.HeightLayout;
using meldefen.Regiments;
using meldefen.Regiments.Atmospehrics;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace meldefen.Player
{
    /// <summary>
    /// The placeholder map's two scenes, registered as scene builders: the markup scene holds
    /// MapInfo at its default sizes, the area data with one background area over the whole map,
    /// the atmosphere objects and the LOS and mobility maps; the generated-content scene holds
    /// what the map-making step bakes from the markup through the game's own generation code
    /// (the ground's meshes and colliders, the LOS and mobility bytes).
    /// </summary>
    public partial class MainMenuScene
    {
        void RegisterMap(string name)
        {
            EngineLoop.SceneBuilders[name] = MakeMarkupScene;
            EngineLoop.SceneBuilders[name + "_GenResults"] = MakeGenResultScene;
        }

        static void MakeMarkupScene(Scene scene)
        {
            var root = SceneRoot("Markup", scene);
            Child(root, "MapInfo", typeof(MapInfo));
            Child(root, "AreaDataAggregator", typeof(AreaDataAggregator));
            Child(root, "MapHeightArray", typeof(MapHeightArray));
            var bkg = Child(root, "BkgArea", typeof(BkgArea)).GetComponent<BkgArea>();
            bkg.parameters = Asset<BkgAreaParameters>("BkgAreaParameters");
            bkg.parameters.terrReactionParams = Asset<TerrainReactionParameters>("TerrainReaction");

            var sun = Child(root, "MainSun", typeof(Light), typeof(StructMarker));
            sun.GetComponent<StructMarker>().markerType = eStructureMarkers.MainSun;
            var lightning = Child(root, "LightningLight", typeof(Light), typeof(StructMarker));
            lightning.GetComponent<StructMarker>().markerType = eStructureMarkers.LightningLight;
            Child(root, "HazeZone", typeof(DS_HazeZone));
            Child(root, "CloudShadow", typeof(ScreenSpaceCloudShadow));
            Child(root, "Weather", typeof(WeatherController));
            Child(root, "Thunderbolt", typeof(ThunderboltController));
            Set(Child(root, "ReflProbe", typeof(GlobalReflProbeBaker)).GetComponent<GlobalReflProbeBaker>(),
                "probe", Child(root, "Probe", typeof(ReflectionProbe)).GetComponent<ReflectionProbe>());

            Child(root, "LOSMap", typeof(LOSMap)).GetComponent<LOSMap>().map = new byte[0];
            Child(root, "MobilityMap", typeof(MobilityMap)).GetComponent<MobilityMap>().map = new byte[0];
            SceneFields.Fill(root);
            root.SetActive(true);
            // The background area's own path is the map's rectangle, at MapInfo's sizes.
            bkg.AddClosedPath(MapInfo.GetAShape());
        }

        /// <summary>
        /// The LOS and mobility maps as the saved scenes hold them once the map-making step has
        /// baked them (the first load bakes; later loads read what was saved).
        /// </summary>
        static string savedLOSMap, savedMobilityMap;

        /// <summary>
        /// The map-making step's results, made as its tools make them: the aggregated area data,
        /// the height array, the ground generated from the background area, then the LOS and
        /// mobility bakes (their debug overlays off), which the LOS map takes up when it is
        /// enabled again, as the saved scene would load it.
        /// </summary>
        static void MakeGenResultScene(Scene scene)
        {
            var root = SceneRoot("GenResults", scene);
            AreaDataAggregator.active.UpdateData();
            MapHeightArray.active.UpdateMHDs();
            foreach (var go in AreaDataAggregator.active.bkgArea.Generate())
                go.transform.SetParent(root.transform, true);
            root.SetActive(true);

            var losMap = LOSMap.active;
            var mobilityMap = MobilityMap.active;
            if (savedLOSMap == null)
            {
                var debuggers = Child(root, "Debuggers", typeof(MeshFilter), typeof(MeshRenderer),
                    typeof(LOSMapDebugger), typeof(MobilityMapDebugger)).gameObject;
                SceneFields.Fill(debuggers);
                debuggers.GetComponent<LOSMapDebugger>().makeMesh = false;
                debuggers.GetComponent<MobilityMapDebugger>().makeMesh = false;
                losMap.Recache();
                mobilityMap.Recache();
                UnityEngine.Object.Destroy(debuggers);
                savedLOSMap = JsonUtility.ToJson(losMap);
                savedMobilityMap = JsonUtility.ToJson(mobilityMap);
            }
            JsonUtility.FromJsonOverwrite(savedLOSMap, losMap);
            JsonUtility.FromJsonOverwrite(savedMobilityMap, mobilityMap);
            losMap.gameObject.SetActive(false);
            losMap.gameObject.SetActive(true);
        }

        /// <summary>
        /// The map's atmosphere: its sky box data, an addressable asset loaded by its key, and one
        /// weather preset prefab.
        /// </summary>
        static AtmosphereParameters Atmosphere()
        {
            var atmo = Asset<AtmosphereParameters>("Atmosphere");
            atmo.skirmishSelectable = true;
            var sky = Asset<SkyBoxData>("SkyBoxData");
            sky.skyBoxMat = new Material((Shader)null);
            Resources.Add(sky.name, sky);
            atmo.skyBoxDataRef = new UnityEngine.AddressableAssets.AssetReference(sky.name);
            atmo.weatherDataPrefabs = new System.Collections.Generic.List<GameObject> { EngineLoop.CreatePrefab("Weather", typeof(WeatherData)) };
            return atmo;
        }

        static GameObject SceneRoot(string name, Scene scene)
        {
            var root = new GameObject(name);
            root.SetActive(false);
            SceneManager.MoveGameObjectToScene(root, scene);
            return root;
        }
    }
}
