/*
 * Asset that holds prefab references for scene-wide cameras and rendering objects.
 * GenerateScenewideInfrastructure creates two root objects, "* Cameras" and "* Rendering",
 * instantiates the referenced prefabs under each through WPUtils.Instantiate, and returns both
 * roots.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments
{
    /// <summary>
    /// Lets instances be created from the asset menu under SceneRendering/InfraInput.
    /// </summary>
    [CreateAssetMenu(menuName = "SceneRendering/InfraInput")]
    public class SceneRenderingInfraInput : ScriptableObject
    {
        public GameObject MainCameraPrefab;
        public List<GameObject> ServiceCamerasPrefab;
        public GameObject WorldspaceGUICameraPrefab;
        public GameObject MinimapCameraPrefab;

        public GameObject PPVolumes;
        public List<GameObject> Lights;
        public GameObject WeatherManager;

        public GameObject GlobalReflectionProbe;
        public GameObject MapEdgeLines;

        public GameObject DrapeGrass;

        /// <summary>
        /// True when any required reference is null; ServiceCamerasPrefab, and PPVolumes are not
        /// checked.
        /// </summary>
        private bool IsInputIncomplete()
        {
            if (NullChecks.IsNull(this.MainCameraPrefab)
                || NullChecks.IsNull(this.MinimapCameraPrefab)
                || NullChecks.IsNull(this.WorldspaceGUICameraPrefab)
                || NullChecks.IsNull(this.Lights)
                || NullChecks.IsNull(this.WeatherManager)
                || NullChecks.IsNull(this.GlobalReflectionProbe)
                || NullChecks.IsNull(this.MapEdgeLines)
                || NullChecks.IsNull(this.DrapeGrass))
            {
                return true;
            }

            return false;
        }

        public List<GameObject> GenerateScenewideInfrastructure()
        {
            var res = new List<GameObject>();

            // Cameras are generated before rendering objects, and the returned list keeps that
            // order.
            var camerasFolder = GenerateCamerasFolder();
            var renderingFolder = GenerateRenderingFolder();

            res.Add(camerasFolder);
            res.Add(renderingFolder);

            return res;
        }

        private GameObject GenerateCamerasFolder()
        {
            var folder = new GameObject("* Cameras");

            List<GameObject> prefabs = new List<GameObject>();

            // Instantiation order is main, minimap, worldspace GUI, then each service camera in
            // list order.
            prefabs.Add(MainCameraPrefab);
            prefabs.Add(MinimapCameraPrefab);
            prefabs.Add(WorldspaceGUICameraPrefab);
            foreach (var prefab in ServiceCamerasPrefab)
            {
                prefabs.Add(prefab);
            }

            prefabs.ForEach(p => WPUtils.Instantiate(p, folder, false));

            return folder;
        }

        private GameObject GenerateRenderingFolder()
        {
            var folder = new GameObject("* Rendering");

            List<GameObject> prefabs = new List<GameObject>();

            // Instantiation order is post-processing volumes, each light, weather manager,
            // reflection probe, map edge lines, then grass.
            prefabs.Add(PPVolumes);
            foreach (var light in Lights)
            {
                prefabs.Add(light);
            }
            prefabs.Add(WeatherManager);

            prefabs.Add(GlobalReflectionProbe);
            prefabs.Add(MapEdgeLines);

            prefabs.Add(DrapeGrass);

            prefabs.ForEach(p => WPUtils.Instantiate(p, folder, false));

            return folder;
        }
    }
}
