/*
 * Editor gizmo overlay for this object's mesh. While the object is selected, it draws the enabled
 * features (bounds, triangles, vertices, normals, tangents, binormals, colours) and labels
 * vertices with their indices, UVs, normals or colours. Draw sizes scale with the distance to the
 * current camera. Text from successive label passes is stacked with a growing vertical offset
 * tracked by stringCount, which is reset at the start of each draw. The mesh is looked up once and
 * cached until ClearMeshRef is called.
 */
using System;
using UnityEngine;
namespace meldefen
{
    public class MeshDebugger : MonoBehaviour
    {
        public float vertexCrossSize = 1;
        public float vertexCrossSizeModPer1000m = 5;
		
        [Space(10)]
        public bool displayBounds;
        public bool displayTris;
        public bool displayVertices;
        public bool displayIndices;
        public bool displayNormals;
        public bool displayTangents;
        public bool displayBiNormals;

        [Space(5)]
        public bool displayUVs;
        public bool displayUV4s;
        public bool displayBoneWeigths;
        public bool displayColors;
        public bool displayColorsAsRGB;
        public bool displayNormalsAsText;
        public int textSize = 11;
        public Color textColor = Color.white;
        [Space(10)]
        public Vector3[] vertices;
        public int[] tris;

        /// <summary>
        /// Number of label passes drawn so far in this gizmo call. Each pass offsets its text by
        /// (stringCount + 1) * 2 * textSize.
        /// </summary>
        int stringCount;
        
        protected Mesh _mesh;
        protected virtual Mesh mesh
        {
            get
            {
                // The lookup runs only while the cache is empty. The filter is checked second, so
                // when both components exist the MeshFilter's mesh wins.
                if (_mesh == null)
                {
                    var c = GetComponent<MeshCollider>();
                    if (c != null)
                        _mesh = c.sharedMesh;
                    
                    var f = GetComponent<MeshFilter>();
                    if (f != null)
                        _mesh = f.sharedMesh;
                }
                return _mesh;
            }
        }

        /// <summary>
        /// Empties the cache so the next access looks the mesh up again and picks up a swapped
        /// mesh.
        /// </summary>
        public void ClearMeshRef()
        {
            _mesh = null;
        }
        
        public virtual void PrintMeshInfo()
        {
            Debug.Log("Vertex count:" + mesh.vertexCount);
            // triangles holds three indices per triangle, so this logs the index count: a single
            // quad logs 6.
            Debug.Log("Tris count:" + mesh.triangles.Length);
            Debug.Log("UV count:" + mesh.uv.Length);
            // Copies the arrays into the public fields so they show in the Inspector.
            vertices = mesh.vertices;
            tris = mesh.triangles;
        }
        
        protected virtual void OnDrawGizmosSelected()
        {
            // Example: with the modifier at 5 and the camera 200 units away, 5 * 200 / 1000 = 1,
            // and multiplying by a vertexCrossSize of 1 gives a cross size of 1. At 400 units the
            // cross size doubles to 2.
            float distToCamMod = vertexCrossSizeModPer1000m * WPUtils.GetDistanceToCurrentCamera(transform.position) / 1000f;
            float thisCrossSize = distToCamMod * vertexCrossSize;
            
            if (mesh == null)
                return;
            
            // Reset on each draw so the first text pass always starts at an offset of 2 *
            // textSize.
            stringCount = 0;
            
            if (displayBounds)
                Visualizer.mesh(eVisType.Gizmo, thisCrossSize).MeshBounds(mesh, transform);
            
            if (displayTris)
                Visualizer.mesh(eVisType.Gizmo, thisCrossSize).Triangles(mesh, transform);
            
            if(displayVertices)
                Visualizer.mesh(eVisType.Gizmo, thisCrossSize).Vertices(mesh, transform);
            
            if(displayIndices)
                PrintIndices(mesh, textColor);

            if(displayNormals)
                Visualizer.mesh(eVisType.Gizmo,thisCrossSize).Normals(mesh, transform);

            if(displayColors)
                Visualizer.mesh(eVisType.Gizmo,thisCrossSize).Colors(mesh, transform);

            if(displayTangents)
                Visualizer.mesh(eVisType.Gizmo,thisCrossSize).Tangents(mesh, transform);
			
            if(displayBiNormals)
                Visualizer.mesh(eVisType.Gizmo,thisCrossSize).BiNormals(mesh, transform);

            if(displayUVs)
                PrintInfoString(mesh, Array.ConvertAll(mesh.uv,item => (object)item), textColor, "UV: ");

            if(displayUV4s)
                PrintInfoString(mesh, Array.ConvertAll(mesh.uv4,item => (object)item), textColor, "UV4: ");

            if(displayColorsAsRGB)
                PrintColorString(mesh, mesh.colors, "Col: ");

            if(displayNormalsAsText)
                PrintInfoString(mesh, Array.ConvertAll(mesh.normals,item => (object)item), textColor, "Nrm: ");
        }
        
        protected void PrintInfoString(Mesh mesh, object[] objects, Color color, string hint = "")
        {
            int vC = mesh.vertexCount;
            // Skips the pass unless there is exactly one entry per vertex. For example, a mesh
            // without UV4 data gives an empty array.
            if (vC != objects.Length)
                return;
            Vector3[] vert = mesh.vertices;
            string[] strings = GetStrings(objects);
            
            for (int i = 0; i < vC; i++)
            {
                // With textSize 11, the first pass is offset by 22, the second by 44, and so on.
                GizmoText.DrawText(hint+strings[i], transform.TransformPoint(vert[i]), color, textSize, (stringCount + 1) * 2 * textSize);
            }
            stringCount++;
        }
		
        protected void PrintIndices(Mesh mesh, Color color)
        {
            int vC = mesh.vertexCount;
            Vector3[] vert = mesh.vertices;

            for (int i = 0; i < vC; i++)
            {
                // Labels each vertex with its index at its world position.
                GizmoText.DrawText(""+i, transform.TransformPoint(vert[i]), color, textSize, (stringCount + 1) * 2 * textSize);
            }
            stringCount++;
        }
        
        protected void PrintColorString(Mesh mesh, Color[] meshColors, string hint="")
        {
            int vC = mesh.vertexCount;
            if (vC != meshColors.Length)
                return;
            Vector3[] vert = mesh.vertices;
            
            for (int i = 0; i < vC; i++)
            {
                // Labels are placed at transform.position plus the raw vertex, so rotation and
                // scale are not applied. Each label is drawn in its vertex colour passed through
                // _SwitchAlpha(1f).
                GizmoText.DrawText(hint+meshColors[i].ToShortString(), 
                    transform.position + vert[i], 
                    meshColors[i]._SwitchAlpha(1f), textSize, (stringCount + 1) * 2 * textSize);
            }
            stringCount++;
        }

        protected string[] GetStrings(object[] objects)
        {
            string[] result = new string[objects.Length];
            for (int i = 0; i < objects.Length; i++)
            {
                // Relies on each element's own ToString for the text.
                result[i] = objects[i].ToString();
            }
            return result;
        }
    }
}
