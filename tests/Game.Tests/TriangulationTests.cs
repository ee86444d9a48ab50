/*
 * Triangulates a 10×10 square with a 4×4 hole. It checks that the triangles cover exactly the
 * remaining area and leave the hole empty.
 */
using System.Collections.Generic;
using System.Linq;
using meldefen.Math3d;
using UnityEngine;
using Xunit;

namespace meldefen.Tests
{
    public class TriangulationTests
    {
        [Fact]
        public void AShapeWithAHoleIsCoveredExactlyByItsMesh()
        {
            var outer = new MPath(Construct.MakeRectangleByCorner(Vector3.zero, 10, 10), true);
            var hole = new MPath(Construct.MakeRectangleByCorner(new Vector3(3, 0, 3), 4, 4), true);
            var shape = new MShape(outer, new List<MPath> { hole });

            List<Mesh> meshes = TriangleNETGeometry.MakeMeshes(new List<MShape> { shape });

            float area = 0f;
            foreach (var mesh in meshes)
            {
                var v = mesh.vertices;
                var t = mesh.triangles;
                // Each triangle's area is half the length of the cross product of two of its
                // edges. The sum must be 100 − 16.
                for (int i = 0; i < t.Length; i += 3)
                    area += Vector3.Cross(v[t[i + 1]] - v[t[i]], v[t[i + 2]] - v[t[i]]).magnitude / 2f;
            }
            Assert.Equal(84f, area, 2);
            // The 0.01 margin allows vertices on the hole's border but none inside the hole.
            Assert.DoesNotContain(meshes.SelectMany(m => m.vertices), p => p.x > 3.01f && p.x < 6.99f && p.z > 3.01f && p.z < 6.99f);
        }
    }
}
