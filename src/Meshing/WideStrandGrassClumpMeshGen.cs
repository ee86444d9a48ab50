/*
 * Component that only stores settings: an optionsCount, strand points with a width and height, an
 * overall height, a placement step, strand counts along X and Z, a name, and an output mesh and
 * MeshFilter.
 */
using System.Collections.Generic;
using UnityEngine;
using meldefen.Math3d;

namespace meldefen.Meshing
{
    public class WideStrandGrassClumpMeshGen : MonoBehaviour
    {
        public MeshFilter mf;
        public Mesh outputMesh;

        public List<StrandPoint> points;
        [System.Serializable]
        public class StrandPoint
        {
            public float width = 0.1f;
            public float height = 0.5f;
        }

        public int optionsCount = 4;

        [Space(5)]
        public float height = 1f;
        public float placementStep = 1.0f;
        [Space(3)]
        public int strandXCount = 5;
        public int strandZCount = 5;

        public string grassName = "GrassClump";
    }
}
