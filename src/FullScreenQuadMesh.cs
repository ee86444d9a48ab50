/*
 * Builds a mesh of four vertices and two triangles whose corners are set in viewport space. Each
 * Update call projects them to world space through the given camera, so the quad sits in front of
 * that camera and covers its view.
 */
using UnityEngine;

namespace meldefen
{
    /// <summary>
    /// A utility for generating a triangle mesh which completely covers the screen
    /// </summary> 
    public class FullScreenQuadMesh
    {
        /// <summary>
        /// Triangle mesh, automatically generated and scaled
        /// </summary>
        public Mesh mesh { get; protected set; }

        
        Vector3[] verts;
        Vector3[] worldVerts;
        Camera mainCam;
        public FullScreenQuadMesh(Camera cam)
        {
            mainCam = cam;
            mesh = new Mesh();
            mesh.name = "FullScreenQuad";
            mesh.MarkDynamic();

            int[] tris = { 2, 1, 0, 3, 2, 0 };

            // Viewport corners from (0,0) to (1,1), placed ten units in front of the camera.
            verts = new Vector3[] { new Vector3(0, 0, 10),
                       new Vector3(1, 0, 10),
                       new Vector3(1, 1, 10),
                       new Vector3(0, 1, 10)};

            mesh.vertices = verts;
            mesh.triangles = tris;
            worldVerts = new Vector3[4];
        }

        public void Update()
        {
            for (int ii = 0; ii < verts.Length; ii++)
            {
                // Writes into one reused buffer, so repeated calls only reassign vertices on the
                // dynamic mesh.
                worldVerts[ii] = mainCam.ViewportToWorldPoint(verts[ii]);
            }
            mesh.vertices = worldVerts;
        }
    }
}
