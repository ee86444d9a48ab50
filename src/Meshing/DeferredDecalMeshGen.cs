/*
 * Component holding a MeshFilter and an output mesh, with no methods.
 */
using UnityEngine;

namespace meldefen.Meshing
{
    public class DeferredDecalMeshGen : MonoBehaviour
    {
        public MeshFilter mf;
        public Mesh outputMesh;
    }
}
