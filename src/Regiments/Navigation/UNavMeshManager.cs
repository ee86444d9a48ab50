/*
 * Builds and owns the runtime navmesh for the active scene. On activation it collects the map
 * build sources, bakes them asynchronously inside the map's play bounds, registers the data with
 * NavMesh and sets global area costs. Callers can add or remove box modifier volumes at runtime,
 * and each change rebakes the same NavMeshData from the map sources plus all current extras. The
 * nav data is removed when the scene unloads or the component is disabled. The query methods snap
 * points onto the navmesh, using masks chosen by eNavQueryType.
 */
using UnityEngine.AI;
using System.Collections.Generic;
using UnityEngine;


namespace meldefen.Regiments.Navigation
{
    [ExecuteAlways]
    public class UNavMeshManager : GlobalBehaviour
    {
        //Scene MeshData Loaded
        protected List<NavMeshDataInstance> instances;
        /// <summary>
        /// Set by LoadNavMeshData. UpdateNavMesh reads these sources, so it must not run before
        /// that call.
        /// </summary>
        protected List<NavMeshBuildSource> mapSources;
        /// <summary>
        /// extraSources and extraGUIDs are parallel lists: the id at an index belongs to the box at
        /// the same index, and RemoveNavSource relies on this.
        /// </summary>
        protected List<NavMeshBuildSource> extraSources;
        protected List<int> extraGUIDs;
        protected NavMeshData navMeshData;
        protected Bounds bounds;
        protected NavMeshBuildSettings settings;

        public static UNavMeshManager active { get { return ia.instance; } } public static SceneSingletonAccessor<UNavMeshManager> ia = new SceneSingletonAccessor<UNavMeshManager>(false); //ACCESSOR

        /// <summary>
        /// Before the first scene activation, instances is still null, so this does nothing.
        /// </summary>
        private void OnDisable()
        {
            RemoveNavMeshes();
        }

        protected override void OnSceneActivated()
        {
            base.OnSceneActivated();

            // Extras are reset for each scene, so boxes from a previous scene are not rebaked into
            // the new one.
            extraSources = new List<NavMeshBuildSource>();
            extraGUIDs = new List<int>();

            // The data must exist before LoadNavMeshes hands it to NavMesh.AddNavMeshData.
            LoadNavMeshData();

            LoadNavMeshes();
        }

        protected override void OnSceneUnloading()
        {
            base.OnSceneUnloading();

            RemoveNavMeshes();
        }

        /// <summary>
        /// This counter is not reset on scene activation, so ids keep increasing and an old id
        /// never matches a newer box.
        /// </summary>
        protected int extraSourcesCounter = 0;
        public int AddNavSource(Vector3 pos, Vector3 size, int areaTag)
        {
            NavMeshBuildSource buildSource = new NavMeshBuildSource();
            // A modifier box only changes the area type of the navmesh inside it. With
            // Quaternion.identity it stays axis-aligned and is centred on pos.
            buildSource.shape = NavMeshBuildSourceShape.ModifierBox;
            buildSource.size = size;
            buildSource.area = areaTag;
            buildSource.transform = Matrix4x4.TRS(pos, Quaternion.identity, Vector3.one);

            extraSources.Add(buildSource);

            int id = extraSourcesCounter;
            extraGUIDs.Add(id);
            extraSourcesCounter++;

            // Each add starts a full asynchronous rebake, so the navmesh reflects the box only
            // once that operation finishes.
            UpdateNavMesh();

            return id;
        }

        public void RemoveNavSource(int guid)
        {
            // The id must come from AddNavSource and must not have been removed already. Otherwise
            // IndexOf gives -1 and RemoveAt throws.
            int ind = extraGUIDs.IndexOf(guid);

            extraSources.RemoveAt(ind);
            extraGUIDs.RemoveAt(ind);

            UpdateNavMesh();
        }

        protected void UpdateNavMesh()
        {
            // A fresh list is built each time, so the bake never alters the two stored lists.
            List<NavMeshBuildSource> srcList = new List<NavMeshBuildSource>();
            srcList.AddRange(mapSources);
            srcList.AddRange(extraSources);

            NavMeshBuilder.UpdateNavMeshDataAsync(navMeshData, settings, srcList, bounds);
        }

        public void LoadNavMeshData()
        {
            mapSources = new UNavMeshGenerator().GetSources();
            settings = UNavMeshGenerator.GetSettings();
            bounds = MapInfo.active.playBounds;

            navMeshData = new NavMeshData();
            NavMeshBuilder.UpdateNavMeshDataAsync(navMeshData, settings, mapSources, bounds);
        }

        public void LoadNavMeshes()
        {
            instances = new List<NavMeshDataInstance>();
            instances.Add(NavMesh.AddNavMeshData(navMeshData)); //Load after Nav Data
                                                                //Land areas
            NavMesh.SetAreaCost(NavMeshConsts.NAVTAG_TERRAIN_IMPASSABLE, 1);
            // These global costs are all 1. Per-query NavMeshQueryFilter costs, such as the
            // pathfinder's terrain-aware ones, override them.
            NavMesh.SetAreaCost(NavMeshConsts.NAVTAG_TERRAIN_OPEN, 1);
            NavMesh.SetAreaCost((int)eNavMask.Urban, 1);
            NavMesh.SetAreaCost((int)eNavMask.Water, 1);
        }

        public void RemoveNavMeshes()
        {
            if (instances != null)
            {
                // RemoveAllNavMeshData clears every nav data instance in NavMesh, not only the
                // ones recorded in instances.
                NavMesh.RemoveAllNavMeshData();
                instances.Clear();
            }
        }

        #region direct queries
        protected bool TrySampleTerrain(Vector3 position, float searchRadius, int navMask, out Vector3 hitPos)
        {
            // Fails when no navmesh of the mask lies within searchRadius. The out position is then
            // Vector3.zero, not the input point.
            bool hadSucess = NavMesh.SamplePosition(position._XZ(), out NavMeshHit hit, searchRadius, navMask);
            hitPos = hadSucess ? hit.position : Vector3.zero;
            return hadSucess;
        }

        protected Vector3 GetPosition(Vector3 point, float searchRadius, eNavQueryType queryType)
        {
            if (!TryGetPosition(point, out Vector3 alignedPos, searchRadius, queryType))
                throw new System.Exception($"Failed NavMesh Query at {point} in {searchRadius}m radius of {queryType.ToString()}");
            return alignedPos;
        }

        public bool TryGetPosition(Vector3 point, out Vector3 alignedPos, float searchRadius, eNavQueryType queryType)
        {
            bool success = false;
            alignedPos = Vector3.zero;

            switch (queryType)
            {
                case eNavQueryType.Any:
                    success = TrySampleTerrain(point, searchRadius, (int)eNavMaskPatterns.Any, out alignedPos);
                    break;
                case eNavQueryType.Land:
                    success = TrySampleTerrain(point, searchRadius, (int)eNavMaskPatterns.Land, out alignedPos);
                    break;
                // PreferOpen tries the open mask first and falls back to the wider land mask only
                // if nothing open lies within the radius.
                case eNavQueryType.PreferOpen:
                    success = TrySampleTerrain(point, searchRadius, (int)eNavMaskPatterns.Open, out alignedPos);
                    if (!success)
                        success = TrySampleTerrain(point, searchRadius, (int)eNavMaskPatterns.Land, out alignedPos);
                    break;
                case eNavQueryType.OnlyOpen:
                    success = TrySampleTerrain(point, searchRadius, (int)eNavMaskPatterns.Open, out alignedPos);
                    break;
            }

            // A query type outside the four cases leaves success false and alignedPos at zero.
            return success;
        }

        /// <summary>
        /// Takes the input list of points and aligns them according to nav values. This means paths will end up respecting boundaries much better.
        /// </summary>
        public List<Vector3> AlignPath(List<Vector3> path, float searchRadius, eNavQueryType queryType)
        {
            // Each point is snapped on its own through GetPosition. The output has the same count
            // as the input, and one unsnappable point throws, so no partial path is returned.
            List<Vector3> alignedPath = new();
            for (int ii = 0; ii < path.Count; ii++)
                alignedPath.Add(GetPosition(path[ii], searchRadius, queryType));
            return alignedPath;
        }
        #endregion
    }
}
