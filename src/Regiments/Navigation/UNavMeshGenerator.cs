/*
 * Bakes Unity nav mesh data from the base class's tagged shape lists. Each non-empty list is
 * turned into flat meshes, each mesh becomes a build source that carries the list's tag as its
 * area, and the sources are baked inside the play bounds with fixed agent settings.
 */
using System.Collections.Generic;
using meldefen.Mapping;
using UnityEngine;
using UnityEngine.AI;

namespace meldefen.Regiments.Navigation
{
    public class UNavMeshGenerator : NavMeshGeneratorBase
    {
        protected NavMeshData navMeshData;

        /// <summary>
        /// The result is stored in navMeshData as well as returned.
        /// </summary>
        public virtual NavMeshData Generate()
        {
            NavMeshBuildSettings settings = GetSettings();
            List<NavMeshBuildSource> sources = GetSources();
            Bounds fieldBounds = MapInfo.GetPlayBounds();
            navMeshData = NavMeshBuilder.BuildNavMeshData(settings, sources, fieldBounds, Vector3.zero, Quaternion.identity);

            return navMeshData;
        }

        protected virtual List<Mesh> MakeMeshes(List<MShape> shapes)
        {
            var constructor = new MeshAreaConstructor();
            // Vertices are not aligned to the heightmap, so the nav meshes stay flat.
            constructor.alignVerticesToHeightmap = eAlignMode.None;
            constructor.AddShapes(shapes);
            return constructor.Generate();
        }

        public virtual List<NavMeshBuildSource> GetSources()
        {
            List<NavMeshBuildSource> ret = new List<NavMeshBuildSource>();

            List<NavInput> navInputs = GetNavInputs();

            for (int i = 0; i < navInputs.Count; ++i)
            {
                NavInput navInput = navInputs[i];

                // Empty categories are skipped, so no empty mesh reaches the constructor.
                if (navInput.shapes.Count == 0)
                    continue;

                List<Mesh> meshesToAdd = MakeMeshes(navInput.shapes);

                for (int j = 0; j < meshesToAdd.Count; ++j)
                {
                    NavMeshBuildSource source = MakeSourceForMesh(meshesToAdd[j], navInput.tag);
                    ret.Add(source);
                }
            }

            return ret;
        }

        protected virtual NavMeshBuildSource MakeSourceForMesh(Mesh mesh, int area = 0)
        {
            // The identity transform makes mesh vertices serve directly as world positions.
            // Without a tag, the area defaults to 0.
            return new NavMeshBuildSource
            {
                sourceObject = mesh,
                shape = NavMeshBuildSourceShape.Mesh,
                area = area,
                transform = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one)
            };
        }

        public static NavMeshBuildSettings GetSettings()
        {
            // overrideVoxelSize must be true for voxelSize to apply. At 5/3, an agent radius of 5
            // spans three voxels.
            return new NavMeshBuildSettings
            {
                agentClimb = 10,
                agentHeight = 15,
                agentRadius = 5,
                agentSlope = 60,
                agentTypeID = NavMeshConsts.NAV_AGENT_TYPE,
                minRegionArea = 20,
                overrideVoxelSize = true,
                voxelSize = 5.0f / 3.0f,
            };
        }
    }
}
