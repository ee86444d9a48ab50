// Stand-in for UnityEngine.Shader: a shader with no code; property ids, global properties and
// global keywords are kept.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Shader : Object
    {
        static readonly Dictionary<string, int> s_ids = new Dictionary<string, int>();
        static readonly Dictionary<int, object> s_globals = new Dictionary<int, object>();
        static readonly HashSet<string> s_keywords = new HashSet<string>();

        public static int PropertyToID(string name)
        {
            if (name == null) name = "";
            // Ids are counted up from 1 in the order this stub first sees each name, so their
            // values depend on call order and will not match Unity's engine-assigned ids; a name
            // keeps its id for the whole run, so compare ids only with each other.
            if (!s_ids.TryGetValue(name, out int id)) s_ids[name] = id = s_ids.Count + 1;
            return id;
        }

        internal static T Get<T>(Dictionary<int, object> props, int id) => props.TryGetValue(id, out var v) && v is T t ? t : default;

        public static void EnableKeyword(string keyword) => s_keywords.Add(keyword);
        public static void DisableKeyword(string keyword) => s_keywords.Remove(keyword);
        public static bool IsKeywordEnabled(string keyword) => s_keywords.Contains(keyword);

        public static void SetGlobalFloat(string name, float value) => s_globals[PropertyToID(name)] = value;
        public static void SetGlobalFloat(int id, float value) => s_globals[id] = value;
        public static void SetGlobalInt(string name, int value) => s_globals[PropertyToID(name)] = (float)value;
        public static void SetGlobalColor(string name, Color value) => s_globals[PropertyToID(name)] = value;
        public static void SetGlobalVector(string name, Vector4 value) => s_globals[PropertyToID(name)] = value;
        public static void SetGlobalVector(int id, Vector4 value) => s_globals[id] = value;
        public static void SetGlobalTexture(string name, Texture value) => s_globals[PropertyToID(name)] = value;
        public static void SetGlobalTexture(int id, Texture value) => s_globals[id] = value;
        public static void SetGlobalBuffer(int id, ComputeBuffer value) => s_globals[id] = value;
        public static void SetGlobalFloatArray(string name, float[] values) => s_globals[PropertyToID(name)] = values;
        public static void SetGlobalFloatArray(string name, List<float> values) => s_globals[PropertyToID(name)] = values.ToArray();
        public static void SetGlobalVectorArray(string name, List<Vector4> values) => s_globals[PropertyToID(name)] = values.ToArray();

        public static float GetGlobalFloat(string name) => Get<float>(s_globals, PropertyToID(name));
        public static Texture GetGlobalTexture(string name) => Get<Texture>(s_globals, PropertyToID(name));
    }
}
