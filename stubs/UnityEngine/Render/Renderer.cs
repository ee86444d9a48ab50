// Stand-in for UnityEngine.Renderer, MeshRenderer, SkinnedMeshRenderer, MeshFilter, LineRenderer
// and TrailRenderer: keep their materials, flags and positions; nothing is drawn.
using UnityEngine.Rendering;

namespace UnityEngine
{
    public enum LineTextureMode { Stretch, Tile, DistributePerSegment, RepeatPerSegment }
    public enum LineAlignment { View, TransformZ }

    public partial class Renderer : Component
    {
        Material m_shared, m_instance;
        MaterialPropertyBlock m_block;

        public bool enabled { get; set; } = true;
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        public Material sharedMaterial { get => m_shared; set { m_shared = value; m_instance = null; } }
        // Reading material gives this renderer its own copy, as the engine does.
        public Material material
        {
            get => m_instance ?? (m_shared == null ? null : m_instance = new Material(m_shared) { name = m_shared.name + " (Instance)" });
            set => sharedMaterial = value;
        }
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        public void SetPropertyBlock(MaterialPropertyBlock properties) => m_block = properties;
    }

    public partial class MeshRenderer : Renderer
    {
        public override Bounds bounds
        {
            get { var f = GetComponent<MeshFilter>(); return f != null && f.sharedMesh != null ? Collider.WorldBox(transform.localToWorldMatrix, f.sharedMesh.bounds) : base.bounds; }
        }
    }

    public partial class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public override Bounds bounds => sharedMesh != null ? Collider.WorldBox(transform.localToWorldMatrix, sharedMesh.bounds) : base.bounds;
    }

    public partial class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
        public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
    }

    public partial class LineRenderer : Renderer
    {
        Vector3[] m_positions = new Vector3[0];

        public int positionCount { get => m_positions.Length; set => System.Array.Resize(ref m_positions, value); }
        public void SetPosition(int index, Vector3 position) => m_positions[index] = position;
        public void SetPositions(Vector3[] positions) => System.Array.Copy(positions, m_positions, System.Math.Min(positions.Length, m_positions.Length));
        public int GetPositions(Vector3[] positions)
        {
            int n = System.Math.Min(positions.Length, m_positions.Length);
            System.Array.Copy(m_positions, positions, n);
            return n;
        }

        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public Gradient colorGradient { get; set; } = new Gradient();
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public float widthMultiplier { get; set; } = 1f;
        public AnimationCurve widthCurve { get; set; } = new AnimationCurve();
        public bool loop { get; set; }
        public bool useWorldSpace { get; set; } = true;
        public LineTextureMode textureMode { get; set; }
        public LineAlignment alignment { get; set; }
        public int numCornerVertices { get; set; }
        public int numCapVertices { get; set; }
    }

    public partial class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public Gradient colorGradient { get; set; } = new Gradient();
        public float widthMultiplier { get; set; } = 1f;
        public bool emitting { get; set; } = true;
        public void Clear() { }
    }
}
