/*
 * Component that only stores settings: a seed, a placement step, strand counts along X and Z, a
 * name, input meshes each with a scale, and an output mesh and MeshFilter.
 */
using meldefen.Math3d;
using UnityEngine;

namespace meldefen.Meshing
{
    public class GrassClumpCopier : MonoBehaviour
    {
        public int seed = 1377;

        [Space(5)]
        public float placementStep = 4.0f;
        [Space(3)]
        public int strandXCount = 5;
        public int strandZCount = 5;

        public string grassName = "GrassClump_Flowers";

        [System.Serializable]
        public class InputRecord
        {
            public Mesh mesh;
            public float scale = 1.0f;
        }

        public System.Collections.Generic.List<InputRecord> inputMeshes;
        public Mesh outputMesh;
        public MeshFilter mf;
    }
}
