/*
 * Mesh debugger variant that reads the mesh from the SkinnedMeshRenderer on every access instead
 * of caching it, so ClearMeshRef has no effect here. Drawing is inherited unchanged.
 */
using UnityEngine;
namespace meldefen
{
    public class SkinnedMeshDebugger : MeshDebugger
    {
        protected override Mesh mesh
        {
            get
            {
                return GetComponent<SkinnedMeshRenderer>().sharedMesh;
            } 
        
        }

        public override void PrintMeshInfo()
        {
            Debug.Log("Vertex count:" + mesh.vertexCount);
            Debug.Log("Tris count:" + mesh.triangles.Length);
            Debug.Log("UV count:" + mesh.boneWeights);
            vertices = mesh.vertices;
            tris = mesh.triangles;
        }

    }
    
}
