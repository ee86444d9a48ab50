using System.Linq;
using UnityEngine;

namespace meldefen.Meshing
{
    /// <summary>
    /// Helpers over meshes and their vertex arrays.
    /// </summary>
    public static partial class MeshUtilities
    {
        /// <summary>
        /// The same mesh, or two meshes with equal vertices, triangles and sub-mesh count.
        /// </summary>
        public static bool MeshesEqual(this Mesh mesh, Mesh other)
        {
            if (ReferenceEquals(mesh, other)) return true;
            if (mesh == null || other == null) return false;
            return mesh.subMeshCount == other.subMeshCount
                && mesh.vertices.SequenceEqual(other.vertices)
                && mesh.triangles.SequenceEqual(other.triangles);
        }
    }
}
