// Stand-in for UnityEngine.Material: keeps its shader, properties (by name or id), keywords and
// render queue; draws nothing.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public partial class Material : Object
    {
        internal Dictionary<int, object> m_props = new Dictionary<int, object>();
        HashSet<string> m_keywords = new HashSet<string>();
        int m_renderQueue = -1;

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            CopyPropertiesFromMaterial(source);
        }

        public Shader shader { get; set; }
        public int renderQueue { get => m_renderQueue >= 0 ? m_renderQueue : shader != null ? shader.renderQueue : 2000; set => m_renderQueue = value; }
        public bool enableInstancing { get; set; }
        public bool doubleSidedGI { get; set; }
        public MaterialGlobalIlluminationFlags globalIlluminationFlags { get; set; }
        public int passCount => 1;
        public bool SetPass(int pass) => true;

        public string[] shaderKeywords { get => m_keywords.ToArray(); set => m_keywords = new HashSet<string>(value ?? new string[0]); }
        public void EnableKeyword(string keyword) => m_keywords.Add(keyword);
        public void DisableKeyword(string keyword) => m_keywords.Remove(keyword);
        public bool IsKeywordEnabled(string keyword) => m_keywords.Contains(keyword);

        public void CopyPropertiesFromMaterial(Material mat)
        {
            m_props = new Dictionary<int, object>(mat.m_props);
            m_keywords = new HashSet<string>(mat.m_keywords);
            m_renderQueue = mat.m_renderQueue;
        }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
        public Vector2 mainTextureScale { get => GetTextureScale("_MainTex"); set => SetTextureScale("_MainTex", value); }

        // Without shader code the properties a material has are the ones it was given.
        public bool HasProperty(string name) => m_props.ContainsKey(Shader.PropertyToID(name));
        public bool HasProperty(int id) => m_props.ContainsKey(id);

        public void SetFloat(string name, float value) => m_props[Shader.PropertyToID(name)] = value;
        public void SetFloat(int id, float value) => m_props[id] = value;
        public void SetInt(string name, int value) => m_props[Shader.PropertyToID(name)] = (float)value;
        public void SetInt(int id, int value) => m_props[id] = (float)value;
        public void SetColor(string name, Color value) => m_props[Shader.PropertyToID(name)] = value;
        public void SetColor(int id, Color value) => m_props[id] = value;
        public void SetVector(string name, Vector4 value) => m_props[Shader.PropertyToID(name)] = value;
        public void SetVector(int id, Vector4 value) => m_props[id] = value;
        public void SetMatrix(string name, Matrix4x4 value) => m_props[Shader.PropertyToID(name)] = value;
        public void SetMatrix(int id, Matrix4x4 value) => m_props[id] = value;
        public void SetTexture(string name, Texture value) => m_props[Shader.PropertyToID(name)] = value;
        public void SetTexture(int id, Texture value) => m_props[id] = value;
        public void SetBuffer(string name, ComputeBuffer value) => m_props[Shader.PropertyToID(name)] = value;
        public void SetBuffer(int id, ComputeBuffer value) => m_props[id] = value;
        public void SetFloatArray(string name, float[] values) => m_props[Shader.PropertyToID(name)] = values;
        public void SetFloatArray(int id, float[] values) => m_props[id] = values;
        public void SetVectorArray(string name, Vector4[] values) => m_props[Shader.PropertyToID(name)] = values;
        public void SetVectorArray(int id, Vector4[] values) => m_props[id] = values;
        public void SetTextureOffset(string name, Vector2 value) => m_props[Shader.PropertyToID(name + "_ST.offset")] = value;
        public void SetTextureScale(string name, Vector2 value) => m_props[Shader.PropertyToID(name + "_ST.scale")] = value;

        public float GetFloat(string name) => Shader.Get<float>(m_props, Shader.PropertyToID(name));
        public float GetFloat(int id) => Shader.Get<float>(m_props, id);
        public int GetInt(string name) => (int)GetFloat(name);
        public int GetInt(int id) => (int)GetFloat(id);
        public Color GetColor(string name) => Shader.Get<Color>(m_props, Shader.PropertyToID(name));
        public Color GetColor(int id) => Shader.Get<Color>(m_props, id);
        public Vector4 GetVector(string name) => Shader.Get<Vector4>(m_props, Shader.PropertyToID(name));
        public Vector4 GetVector(int id) => Shader.Get<Vector4>(m_props, id);
        public Matrix4x4 GetMatrix(string name) => Shader.Get<Matrix4x4>(m_props, Shader.PropertyToID(name));
        public Texture GetTexture(string name) => Shader.Get<Texture>(m_props, Shader.PropertyToID(name));
        public Texture GetTexture(int id) => Shader.Get<Texture>(m_props, id);
        public float[] GetFloatArray(string name) => Shader.Get<float[]>(m_props, Shader.PropertyToID(name));
        public Vector4[] GetVectorArray(string name) => Shader.Get<Vector4[]>(m_props, Shader.PropertyToID(name));
        public Vector2 GetTextureOffset(string name) => Shader.Get<Vector2>(m_props, Shader.PropertyToID(name + "_ST.offset"));
        public Vector2 GetTextureScale(string name) => m_props.TryGetValue(Shader.PropertyToID(name + "_ST.scale"), out var v) ? (Vector2)v : Vector2.one;
    }

    [System.Flags] public enum MaterialGlobalIlluminationFlags { None = 0, RealtimeEmissive = 1, BakedEmissive = 2, EmissiveIsBlack = 4, AnyEmissive = 3 }

    // Stand-in for UnityEngine.MaterialPropertyBlock: per-renderer property overrides, kept.
    public partial class MaterialPropertyBlock
    {
        internal readonly Dictionary<int, object> m_props = new Dictionary<int, object>();

        public bool isEmpty => m_props.Count == 0;
        public void Clear() => m_props.Clear();
        public void SetFloat(string name, float value) => m_props[Shader.PropertyToID(name)] = value;
        public void SetFloat(int id, float value) => m_props[id] = value;
        public void SetInt(string name, int value) => m_props[Shader.PropertyToID(name)] = (float)value;
        public void SetInt(int id, int value) => m_props[id] = (float)value;
        public void SetColor(string name, Color value) => m_props[Shader.PropertyToID(name)] = value;
        public void SetColor(int id, Color value) => m_props[id] = value;
        public void SetVector(string name, Vector4 value) => m_props[Shader.PropertyToID(name)] = value;
        public void SetVector(int id, Vector4 value) => m_props[id] = value;
        public void SetMatrix(string name, Matrix4x4 value) => m_props[Shader.PropertyToID(name)] = value;
        public void SetMatrix(int id, Matrix4x4 value) => m_props[id] = value;
        public void SetTexture(string name, Texture value) => m_props[Shader.PropertyToID(name)] = value;
        public void SetTexture(int id, Texture value) => m_props[id] = value;
        public void SetBuffer(string name, ComputeBuffer value) => m_props[Shader.PropertyToID(name)] = value;
        public void SetBuffer(int id, ComputeBuffer value) => m_props[id] = value;
        public void SetFloatArray(string name, float[] values) => m_props[Shader.PropertyToID(name)] = values;
        public void SetFloatArray(int id, float[] values) => m_props[id] = values;
        public void SetVectorArray(string name, Vector4[] values) => m_props[Shader.PropertyToID(name)] = values;
        public void SetVectorArray(int id, Vector4[] values) => m_props[id] = values;
        public void SetVectorArray(string name, List<Vector4> values) => m_props[Shader.PropertyToID(name)] = values.ToArray();
        public void SetVectorArray(int id, List<Vector4> values) => m_props[id] = values.ToArray();
        public void SetMatrixArray(string name, Matrix4x4[] values) => m_props[Shader.PropertyToID(name)] = values;
        public void SetMatrixArray(int id, Matrix4x4[] values) => m_props[id] = values;
        public float GetFloat(string name) => Shader.Get<float>(m_props, Shader.PropertyToID(name));
        public float GetFloat(int id) => Shader.Get<float>(m_props, id);
        public Color GetColor(string name) => Shader.Get<Color>(m_props, Shader.PropertyToID(name));
        public Vector4 GetVector(string name) => Shader.Get<Vector4>(m_props, Shader.PropertyToID(name));
        public Vector4 GetVector(int id) => Shader.Get<Vector4>(m_props, id);
        public Texture GetTexture(string name) => Shader.Get<Texture>(m_props, Shader.PropertyToID(name));
    }
}
