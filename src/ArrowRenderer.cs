/*
 * Builds a dynamic ribbon mesh of three quads (start cap, middle, end cap) laid along the segment
 * between two points, with per-vertex colors sampled from a gradient. Awake sets the width, color
 * and alpha multipliers to neutral values and calls Init, which creates the mesh and writes its
 * fixed triangles, normals and uv4 data. Draw stores the endpoints and then rewrites the vertices,
 * UVs and colors, so a change to a multiplier or setting shows only after the next Draw or Update
 * call.
 */
using System.Linq;

using UnityEngine;

namespace meldefen
{
    [RequireComponent(typeof(MeshRenderer))]
    [RequireComponent(typeof(MeshFilter))]
    public class ArrowRenderer : MonoBehaviour
    {
        /// <summary>
        /// Each vertex is offset sideways from the center line by width * widthMult along the
        /// perpendicular directions.
        /// </summary>
        public float width = 16;
        public float startCapLength = 10;
        public float endCapLength = 10;
        public Material mat;
        /// <summary>
        /// When set, the middle quad's u coordinate runs past 1, once per repeatStep units of
        /// length, so the material can tile along the arrow.
        /// </summary>
        public bool repeatMiddle;
        public float repeatStep = 10;

        public Gradient gradient;

        public float widthMult { get; set; }
        public Color colorMult { get; set; }
        public float alphaMult { get; set; }

        // ini
        [Space(3)]
        public MeshRenderer mr;
        public MeshFilter mf;
        [SerializeField] Mesh mesh;
        /// <summary>
        /// The 12 vertices are kept as arrays so each update overwrites them in place. Quad k uses
        /// entries 4k to 4k+3, as two edge pairs.
        /// </summary>
        [SerializeField] Vector3[] verts;
        [SerializeField] Color[] colors;
        [SerializeField] Vector2[] uvs;

        /// <summary>
        /// Awake runs before OnEnable, so mr is already assigned by Init when OnEnable enables it.
        /// </summary>
        void Awake()
        {
            widthMult = 1;
            alphaMult = 1;
            colorMult = Color.white;
            Init();
        }

        void OnEnable()
        {
            mr.enabled = true;
        }

        void OnDisable()
        {
            mr.enabled = false;
        }

        void VisualizeInEditor()
        {
            Init();
            alphaMult = 1;
            widthMult = 1;
            colorMult = Color.white;
            // Draws a test arrow 239 units long along world forward from this object's position.
            Draw(transform.position, transform.position + Vector3.forward * 239);
        }

        Vector3 from;
        Vector3 to;

        public void Draw(Vector3 from, Vector3 to)
        {
            this.from = from;
            this.to = to;
            UpdateVertices();
            UpdateColors();
        }

        /// <summary>
        /// Cross-sections 1 and 2 share a position, and so do 3 and 4. They are duplicated so each
        /// quad owns its own four vertices and UV range.
        /// </summary>
        public void UpdateVertices()
        {
            var startEndLength = (startCapLength + endCapLength) * 1.25f;
            var moveLength = from.DistTo(to);
            // Caps shrink together on short arrows. With both caps at 10, startEndLength is 25: a
            // 10-unit arrow gives factor 0.4 and caps of 4, so the middle spans 4 to 6. Any length
            // of 25 or more keeps full caps.
            var capLengthFactor = Mathf.Min(1, moveLength / startEndLength);

            var dirV = (to - from).normalized;
            var ortoRight = Math3d.Queries.GetOrtoRight(dirV);
            var ortoLeft = Math3d.Queries.GetOrtoLeft(dirV);

            UpdateOrto(0, from, to, ortoLeft, ortoRight, 0);
            UpdateOrto(1, from, to, ortoLeft, ortoRight, startCapLength * capLengthFactor);
            UpdateOrto(2, from, to, ortoLeft, ortoRight, startCapLength * capLengthFactor);
            UpdateOrto(3, from, to, ortoLeft, ortoRight, moveLength - (endCapLength * capLengthFactor));
            UpdateOrto(4, from, to, ortoLeft, ortoRight, moveLength - (endCapLength * capLengthFactor));
            UpdateOrto(5, from, to, ortoLeft, ortoRight, moveLength);
            UpdateUVs(0, 1);
            // Example: length 95 with repeatStep 10 gives ceil(9.5) = 10 repeats. A zero length
            // still gives 1.
            UpdateUVs(1, repeatMiddle ? Mathf.Max(1, Mathf.CeilToInt(moveLength / repeatStep)) : 1);
            UpdateUVs(2, 1);
            mesh.vertices = verts;
            mesh.uv = uvs;
            // Bounds are recalculated because the vertices move on every call. Without it the mesh
            // could be culled using its old extent.
            mesh.RecalculateBounds();
        }

        public void UpdateColors()
        {
            var startEndLength = (startCapLength + endCapLength) * 1.25f;
            var moveLength = from.DistTo(to);
            // A zero length would make offset / length a division by zero in UpdateColor, so the
            // previous colors are kept.
            if (moveLength == 0) return;

            var capLengthFactor = Mathf.Min(1, moveLength / startEndLength);
            UpdateColor(0, 0, moveLength);
            UpdateColor(1, startCapLength * capLengthFactor, moveLength);
            UpdateColor(2, startCapLength * capLengthFactor, moveLength);
            UpdateColor(3, moveLength - (endCapLength * capLengthFactor), moveLength);
            UpdateColor(4, moveLength - (endCapLength * capLengthFactor), moveLength);
            UpdateColor(5, moveLength, moveLength);

            mesh.colors = colors;
        }

        /// <summary>
        /// Quad ii spans u from 0 to relLength, with v 0 on the left edge and v 1 on the right
        /// edge.
        /// </summary>
        private void UpdateUVs(int ii, float relLength)
        {
            var iii = ii * 4;
            uvs[iii] = new Vector2(0, 0);
            uvs[iii + 1] = new Vector2(0, 1);
            uvs[iii + 2] = new Vector2(relLength, 0);
            uvs[iii + 3] = new Vector2(relLength, 1);
        }

        private void UpdateOrto(int ii, Vector3 from, Vector3 to, Vector3 ortoLeft, Vector3 ortoRight, float offset)
        {
            // MoveTowards clamps the offset to the segment, so no cross-section is placed past the
            // target point.
            verts[2 * ii] = Vector3.MoveTowards(from, to, offset) + ortoLeft * width * widthMult;
            verts[2 * ii + 1] = Vector3.MoveTowards(from, to, offset) + ortoRight * width * widthMult;
        }

        private void UpdateColor(int ii, float offset, float length)
        {
            // The gradient is sampled at the cross-section's fraction of the arrow's length, from
            // 0 at the tail to 1 at the tip, and then tinted by colorMult.
            Color color = gradient.Evaluate(offset / length) * colorMult;
            color = color._SwitchAlpha(color.a * alphaMult);
            // Both vertices of a cross-section get the same color, so color changes only along the
            // arrow and not across it.
            colors[2 * ii] = colors[2 * ii + 1] = color;
        }

        void Init()
        {
            mr = GetComponent<MeshRenderer>();
            mf = GetComponent<MeshFilter>();
            // Each call creates a new mesh and assigns it to the filter, replacing any mesh
            // assigned before.
            mesh = new Mesh { name = "ArrowRenderer" };
            mesh.MarkDynamic();
            InitMesh();
            mr.sharedMaterial = mat;
            mf.sharedMesh = mesh;
        }

        void InitMesh()
        {
            verts = new Vector3[12];
            uvs = new Vector2[verts.Length];
            var uvs4 = new Vector2[verts.Length];
            var normals = new Vector3[verts.Length];
            colors = new Color[verts.Length];
            var triangles = new int[18];
            for (int ii = 0; ii < 3; ii++)
            {
                var iii = ii * 4;
                // The two triangles per quad are (0,1,2) and (2,1,3) relative to the quad's first
                // vertex.
                triangles[ii * 6] = iii;
                triangles[ii * 6 + 1] = iii + 1;
                triangles[ii * 6 + 2] = iii + 2;
                triangles[ii * 6 + 3] = iii + 2;
                triangles[ii * 6 + 4] = iii + 1;
                triangles[ii * 6 + 5] = iii + 3;
            }
            for (int ii = 0; ii < 3; ii++)
            {
                var iii = ii * 4;
                // uv4 x holds the quad index times 0.2 (0, 0.2, 0.4), constant within a quad. The
                // update methods never rewrite it.
                uvs4[iii] = new Vector2(ii * .2f, 0);
                uvs4[iii + 1] = new Vector2(ii * .2f, 0);
                uvs4[iii + 2] = new Vector2(ii * .2f, 0);
                uvs4[iii + 3] = new Vector2(ii * .2f, 0);
            }
            for (int ii = 0; ii < verts.Length; ii++)
            {
                // All normals point straight up, whatever the arrow's direction.
                normals[ii] = Vector3.up;
            }
            mesh.vertices = verts;
            mesh.colors = colors;
            mesh.normals = normals;
            mesh.uv = uvs;
            mesh.uv4 = uvs4;
            mesh.triangles = triangles;
        }
    }
}
