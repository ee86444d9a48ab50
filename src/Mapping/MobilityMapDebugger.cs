/*
 * Draws the active MobilityMap as coloured quads for inspection. For each cell it reads the packed
 * mobility and cover and adds a quad at height step when mobility is not Normal, plus another at
 * twice step when cover is not None. All quads are then merged into one mesh. RebuildMesh either
 * shows that mesh or clears and hides the renderer, depending on makeMesh.
 */
using meldefen.Meshing;
using meldefen.Regiments;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

namespace meldefen.Mapping
{
    public class MobilityMapDebugger : MonoBehaviour
    {
        public MeshFilter mf;
        public MeshRenderer mr;
        public Color diffColor;
        public Color roadOverrideColor;
        public Color negCoverColor;
        public Color coverColor;
        public bool makeMesh = true;

        public static MobilityMapDebugger active { get { return _instance.instance; } }
        static SceneSingletonAccessor<MobilityMapDebugger> _instance = new SceneSingletonAccessor<MobilityMapDebugger>(false);


        public void RebuildMesh()
        {
            if (makeMesh)
            {
                mf.sharedMesh = MakeMesh(MobilityMap.active.map);
                mr.enabled = true;
            }
            else
            {
                mf.sharedMesh = null;
                mr.enabled = false;
            }
        }
        private Mesh MakeMesh(byte[] map)
        {
            var mesh = new Mesh();
            mesh.name = "MobilityMapDebugMesh";
            // Each quad carries four vertices, so more than 16384 quads would pass the 16-bit
            // index limit; 32-bit indices avoid that.
            mesh.indexFormat = IndexFormat.UInt32;

            var combines = new List<CombineInstance>(4096);
            for (var ii = 0; ii < map.Length; ii++)
            {
                // Each cell is read by turning its index into a world position and passing that to
                // GetData, rather than reading map[ii] directly.
                var pos = MobilityMap.active.GetPos(ii);

                eMobility cellMobility;
                eCover cellCover;
                MobilityMap.active.GetData(pos, out cellMobility, out cellCover);

                if (cellMobility != eMobility.Normal)
                {
                    var quadMesh = MeshGenerator.MakeQuadXZMesh(MobilityMap.step, MobilityMap.step);
                    var mobilityColors = new Color[4];
                    mobilityColors[0] = mobilityColors[1] = mobilityColors[2] = mobilityColors[3] = GetMobilityColor(cellMobility);
                    quadMesh.colors = mobilityColors;

                    // The two layers sit at step and 2 * step above y 0, so mobility and cover
                    // quads in the same cell do not overlap.
                    var quadMatrix = Matrix4x4.TRS(pos + Vector3.up * MobilityMap.step, Quaternion.identity, Vector3.one);

                    combines.Add(quadMesh.MakeCombineInstance(quadMatrix, -1));
                }
                if (cellCover != eCover.None)
                {
                    var quadMesh = MeshGenerator.MakeQuadXZMesh(MobilityMap.step, MobilityMap.step);
                    var coverColors = new Color[4];
                    coverColors[0] = coverColors[1] = coverColors[2] = coverColors[3] = GetCoverColor(cellCover);
                    quadMesh.colors = coverColors;

                    var quadMatrix = Matrix4x4.TRS(pos + Vector3.up * MobilityMap.step * 2, Quaternion.identity, Vector3.one);

                    combines.Add(quadMesh.MakeCombineInstance(quadMatrix, -1));
                }
            }

            // Merges everything into one submesh and applies each instance's matrix; lightmap data
            // is not used.
            mesh.CombineMeshes(combines.ToArray(), true, true, false);
            foreach (var combine in combines)
            {
                // The per-cell quads only serve as sources for the merge and are destroyed right
                // after it.
                DestroyImmediate(combine.mesh);
            }

            return mesh;
        }

        Color GetCoverColor(eCover cellCover)
        {
            // None maps to fully transparent; every cover value other than Negative and None uses
            // coverColor.
            return cellCover == eCover.Negative ? negCoverColor : cellCover == eCover.None ? new Color(0, 0, 0, 0) : coverColor;
        }

        Color GetMobilityColor(eMobility cellMobility)
        {
            return cellMobility == eMobility.Difficult ? diffColor : cellMobility == eMobility.RoadOverride ? roadOverrideColor : new Color(0, 0, 0, 0);
        }

    }
}
