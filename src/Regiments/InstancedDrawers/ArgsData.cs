/*
 * Caches a submesh's index count, first index and base vertex, which GPUCuller copies into its
 * indirect-draw argument buffer.
 */
using UnityEngine;

namespace meldefen.Regiments.InstancedDrawers
{

    public class ArgsData
    {
        public uint indexCount;
        public uint indexStart;
        public uint baseVertex;

        public ArgsData( Mesh mesh, int subMeshIndex )
        {
            indexCount = mesh.GetIndexCount(subMeshIndex);
            indexStart = mesh.GetIndexStart(subMeshIndex);
            baseVertex = mesh.GetBaseVertex(subMeshIndex);
        }


    }
}
