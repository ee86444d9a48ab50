// Stand-in for UnityEngine.Material and MaterialPropertyBlock: keep their shader, properties (by
// name or id), keywords and render queue; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Material : Object
    {
        /// <summary>
        /// Properties live in one dictionary keyed by property id, so a name and its id reach the
        /// same entry. The copy constructor duplicates both that dictionary and the keyword set.
        /// </summary>
        Dictionary<int, object> m_props = new Dictionary<int, object>();
        HashSet<string> m_keywords = new HashSet<string>();

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            renderQueue = source.renderQueue;
            m_props = new Dictionary<int, object>(source.m_props);
            m_keywords = new HashSet<string>(source.m_keywords);
        }

        public Shader shader { get; set; }
        /// <summary>
        /// Starts at 2000 whatever the shader, whereas Unity reports the shader's own queue until
        /// one is set.
        /// </summary>
        public int renderQueue { get; set; } = 2000;

        public void EnableKeyword(string keyword) => m_keywords.Add(keyword);
        public void DisableKeyword(string keyword) => m_keywords.Remove(keyword);
        public bool IsKeywordEnabled(string keyword) => m_keywords.Contains(keyword);

        public void SetFloat(string name, float value) => m_props[Shader.PropertyToID(name)] = value;
        public void SetFloat(int id, float value) => m_props[id] = value;
        public void SetColor(string name, Color value) => m_props[Shader.PropertyToID(name)] = value;
        public void SetVector(string name, Vector4 value) => m_props[Shader.PropertyToID(name)] = value;
        public void SetTexture(string name, Texture value) => m_props[Shader.PropertyToID(name)] = value;
        public void SetTexture(int id, Texture value) => m_props[id] = value;

        public float GetFloat(string name) => Shader.Get<float>(m_props, Shader.PropertyToID(name));
        public float GetFloat(int id) => Shader.Get<float>(m_props, id);
        public Color GetColor(string name) => Shader.Get<Color>(m_props, Shader.PropertyToID(name));
        public Vector4 GetVector(string name) => Shader.Get<Vector4>(m_props, Shader.PropertyToID(name));
        public Texture GetTexture(string name) => Shader.Get<Texture>(m_props, Shader.PropertyToID(name));
        public Texture GetTexture(int id) => Shader.Get<Texture>(m_props, id);
    }

    public partial class MaterialPropertyBlock
    {
        readonly Dictionary<int, object> m_props = new Dictionary<int, object>();

        public void SetFloat(string name, float value) => m_props[Shader.PropertyToID(name)] = value;
        public void SetFloat(int id, float value) => m_props[id] = value;
        public void SetVector(int id, Vector4 value) => m_props[id] = value;
        public void SetMatrix(string name, Matrix4x4 value) => m_props[Shader.PropertyToID(name)] = value;
        public void SetBuffer(int id, ComputeBuffer value) => m_props[id] = value;
        public void SetVectorArray(int id, Vector4[] values) => m_props[id] = values.Clone();
    }
}
