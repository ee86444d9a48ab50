using System;
using System.Collections.Generic;
using System.Linq;
using meldefen.Math3d;
using UnityEngine;

namespace meldefen.Meshing
{
    /// <summary> Common tools to combine multiple meshes.
    /// </summary>
    public static class MeshCombiner
    {
        /// <summary> Combine a list of meshes into a single mesh </summary>
        public static Mesh CombineMeshes(this IList<Mesh> meshes)
        {
            PrepareStructures(meshes, out Mesh combinedMesh, out var combines);

            for (int i = 0; i < meshes.Count; i++)
            {
                combines[i].mesh = meshes[i];
                combines[i].transform = Matrix4x4.identity;
            }
            // The arguments are: merge submeshes into one, apply each transform, and no lightmap
            // data.
            combinedMesh.CombineMeshes(combines, true, true, false);

            combinedMesh.Optimize();

            return combinedMesh;
        }

        /// <summary> Combine a list of combines (transform and mesh) into a single mesh </summary>
        public static Mesh CombineMeshes(IList<Mesh> meshes, IList<Matrix4x4> transforms)
        {
            PrepareStructures(meshes, out Mesh combinedMesh, out var combines);

            for (int i = 0; i < meshes.Count; i++)
            {
                combines[i].mesh = meshes[i];
                combines[i].transform = transforms[i];
            }
            combinedMesh.CombineMeshes(combines, true, true, false);

            combinedMesh.Optimize();

            return combinedMesh;
        }

        /// <summary> Take A Mesh And Copy it in place according to a Matrix Array (copies) </summary>
        public static Mesh CombineCopyMesh(Mesh mesh, IList<Matrix4x4> transforms)
        {
            // Linq Count on an IList uses its Count property, so this does not enumerate.
            int count = transforms.Count();

            // Vertex space is sized as the vertex count of one mesh times the number of copies.
            // For example, 1,000 vertices times 70 copies gives 70,000, which is over 65,000 and
            // switches to 32-bit indices.
            PrepareStructures(mesh.vertexCount * count, count, out Mesh combinedMesh, out var combines);

            for (int i = 0; i < count; i++)
            {
                combines[i].mesh = mesh;
                combines[i].transform = transforms[i];
            }
            combinedMesh.CombineMeshes(combines, true, true, false);

            combinedMesh.Optimize();

            return combinedMesh;
        }

        /// <summary> Combine a list of meshes into a single mesh  </summary>
        public static Mesh CombineMesh(CombineInstance[] combines, bool doOptimize = true)
        {
            Mesh combinedMesh = new Mesh();
            combinedMesh.name = "MeshCombinerMesh";

            // 16-bit indices address at most 65,535 vertices, so larger totals need UInt32. The
            // 65,000 threshold leaves a small margin.
            if (combines.Sum((c) => c.mesh.vertexCount) > 65000)
            {
                combinedMesh.indexFormat = UnityEngine.Rendering.IndexFormat.UInt32;
            }

            combinedMesh.CombineMeshes(combines, true, true, false);

            if (doOptimize)
                combinedMesh.Optimize();

            return combinedMesh;
        }

        /// <summary> Handles boilerplate stuff to prepare to combine meshes. Allocates enough vertex space for the index count. </summary>
        static void PrepareStructures(IList<Mesh> meshes, out Mesh combinedMesh, out CombineInstance[] combines)
        {
            PrepareStructures(meshes.Sum(m => m.vertexCount), meshes.Count(), out combinedMesh, out combines);
        }

        /// <summary> Handles boilerplate stuff to prepare to combine meshes.</summary>
        static void PrepareStructures(int vertexCount, int meshCount, out Mesh combinedMesh, out CombineInstance[] combines)
        {
            combinedMesh = new Mesh();
            combinedMesh.name = "MeshCombinerMesh";

            if (vertexCount > 65000)
            {
                combinedMesh.indexFormat = UnityEngine.Rendering.IndexFormat.UInt32;
            }

            // One slot per mesh; callers must fill every slot before calling CombineMeshes.
            combines = new CombineInstance[meshCount];
        }
    }
}
