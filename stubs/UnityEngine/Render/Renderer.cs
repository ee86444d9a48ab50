// Stand-in for UnityEngine.Renderer, MeshRenderer, SkinnedMeshRenderer, MeshFilter, LineRenderer
// and TrailRenderer: keep their materials, flags and positions; nothing is drawn.
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public enum LineTextureMode { Stretch, Tile, DistributePerSegment, RepeatPerSegment }
    public enum LineAlignment { View, Local, TransformZ = 1 }

    public partial class Renderer : Component
    {
        Material[] m_shared = new Material[0];
        Material[] m_instances;
        MaterialPropertyBlock m_block;

        public bool enabled { get; set; } = true;
        public bool isVisible => enabled && gameObject.activeInHierarchy;
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        public bool receiveShadows { get; set; } = true;
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
        public string sortingLayerName { get; set; } = "Default";

        public Material sharedMaterial { get => m_shared.Length > 0 ? m_shared[0] : null; set => sharedMaterials = new[] { value }; }
        public Material[] sharedMaterials { get => (Material[])m_shared.Clone(); set { m_shared = (Material[])value.Clone(); m_instances = null; } }

        // Reading material(s) gives this renderer its own copies, as the engine does.
        public Material material { get { var m = materials; return m.Length > 0 ? m[0] : null; } set => sharedMaterial = value; }
        public Material[] materials
        {
            get => (Material[])(m_instances ?? (m_instances = m_shared.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray())).Clone();
            set => sharedMaterials = value;
        }

        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        public void SetPropertyBlock(MaterialPropertyBlock properties) => m_block = properties;
        public void GetPropertyBlock(MaterialPropertyBlock dest)
        {
            dest.Clear();
            if (m_block != null) foreach (var kv in m_block.m_props) dest.m_props[kv.Key] = kv.Value;
        }
        public bool HasPropertyBlock() => m_block != null;

        // World-space box around a local box, through this renderer's transform.
        protected Bounds WorldBounds(Bounds local)
        {
            var m = transform.localToWorldMatrix;
            var b = new Bounds(m.MultiplyPoint3x4(local.center), Vector3.zero);
            var e = local.extents;
            for (int i = 0; i < 8; i++)
                b.Encapsulate(m.MultiplyPoint3x4(local.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
            return b;
        }
    }

    public partial class MeshRenderer : Renderer
    {
        public override Bounds bounds
        {
            get { var f = GetComponent<MeshFilter>(); return f != null && f.sharedMesh != null ? WorldBounds(f.sharedMesh.bounds) : base.bounds; }
        }
    }

    public partial class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
        public Transform rootBone { get; set; }
        public override Bounds bounds => sharedMesh != null ? WorldBounds(sharedMesh.bounds) : base.bounds;
    }

    public partial class MeshFilter : Component
    {
        Mesh m_mesh;
        bool m_own;

        public Mesh sharedMesh { get => m_mesh; set { m_mesh = value; m_own = false; } }
        // Reading mesh gives this filter its own copy of the shared mesh, as the engine does.
        public Mesh mesh
        {
            get
            {
                if (!m_own && m_mesh != null)
                {
                    var copy = new Mesh { name = m_mesh.name + " Instance" };
                    copy.CombineMeshes(Enumerable.Range(0, m_mesh.subMeshCount).Select(i => new CombineInstance { mesh = m_mesh, subMeshIndex = i }).ToArray(), false, false);
                    m_mesh = copy;
                    m_own = true;
                }
                return m_mesh;
            }
            set => sharedMesh = value;
        }
    }

    public partial class LineRenderer : Renderer
    {
        Vector3[] m_positions = new Vector3[0];

        public int positionCount { get => m_positions.Length; set => System.Array.Resize(ref m_positions, value); }
        public void SetPosition(int index, Vector3 position) => m_positions[index] = position;
        public Vector3 GetPosition(int index) => m_positions[index];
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
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public float widthMultiplier { get; set; } = 1f;
        public bool emitting { get; set; } = true;
        public int positionCount => 0;
        public void Clear() { }
    }
}
