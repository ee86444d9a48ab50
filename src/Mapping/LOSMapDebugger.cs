/*
 * Shows the line-of-sight map as one combined mesh. Every cell with a nonzero type becomes a
 * colored quad of cell size, raised by its height level. The per-cell quads are then merged and
 * destroyed. RebuildMesh either installs that mesh and enables the renderer, or clears both.
 */
using System;
using meldefen.Meshing;
using UnityEngine;
using UnityEngine.Rendering;
using static meldefen.Mapping.LOSMap;

namespace meldefen.Mapping
{
    public class LOSMapDebugger : MonoBehaviour
    {
        public MeshFilter mf;
        public MeshRenderer mr;

        public bool makeMesh = true;

        public Color hedgeColor;
        public Color forestColor;
        public Color shrubColor;
        public Color urbanColor;
        public Color noColor;

        public static LOSMapDebugger active
        {
            get { return instance_LOSMapDebugger.instance; }
        }

        private static SceneSingletonAccessor<LOSMapDebugger> instance_LOSMapDebugger = new SceneSingletonAccessor<LOSMapDebugger>(false);

        public void RebuildMesh()
        {
            if (makeMesh)
            {
                // Reads the active LOSMap's bytes, so it must follow a Recache that has filled
                // them.
                mf.sharedMesh = MakeMesh(LOSMap.active.map);
                mr.enabled = true;
            }
            else
            {
                mf.sharedMesh = null;
                mr.enabled = false;
            }
        }

        private Mesh MakeMesh(byte[] losMap)
        {
            Mesh mesh = new Mesh();
            mesh.name = "LOSMapDebugMesh";
            // Uses 32-bit indices, since at four vertices per quad the 16-bit limit is passed
            // beyond 16384 filled cells.
            mesh.indexFormat = IndexFormat.UInt32;

            // Room for one slot per cell; quads are packed from the start and the array is trimmed
            // to the filled count.
            CombineInstance[] combineInstances = new CombineInstance[losMap.Length];
            int count = 0;
            LOSCell celly = new LOSCell();

            for (int i = 0; i < losMap.Length; i++)
            {
                celly.ApplyByte(losMap[i]);
                if (celly.cellType != 0)
                {
                    var position = LOSMap.active.GetPos(i);
                    Color color = GetColor(celly);

                    //create mesh here
                    Mesh cubeMesh = MeshGenerator.MakeQuadXZMesh(step, step);
                    cubeMesh.colors = new Color[] { color, color, color, color };

                    // Each quad sits 5 units above the cell's grid position, plus one LevelHeight
                    // per height level.
                    Matrix4x4 matrix = Matrix4x4.TRS(position + Vector3.up * (5 + celly.heightLevel * LOSCell.LevelHeight), Quaternion.identity, Vector3.one);
                    var combineInstance = MeshUtilities.MakeCombineInstance(cubeMesh, matrix, -1);

                    combineInstances[count++] = combineInstance;
                }
            }

            Array.Resize(ref combineInstances, count);

            // Merges everything into a single submesh with each instance's matrix applied, and
            // without lightmap data.
            mesh.CombineMeshes(combineInstances, true, true, false);
            foreach (var combineInstance in combineInstances)
            {
                // The temporary quads are destroyed once their data has been merged into the
                // combined mesh.
                DestroyImmediate(combineInstance.mesh);
            }
            return mesh;
        }

        private Color GetColor(LOSCell cell)
        {
            // Type codes match those the generator assigns: 1 forest, 2 shrub, 3 hedge, 4 urban.
            // Any other value gets noColor.
            if (cell.cellType == 3)
                return this.hedgeColor;
            else if (cell.cellType == 1)
                return this.forestColor;
            else if (cell.cellType == 2)
                return this.shrubColor;
            else if (cell.cellType == 4)
                return this.urbanColor;
            else
                return this.noColor;
        }
    }
}
