// Stand-in for UnityEngine.JsonUtility: public and [SerializeField] fields (not properties), through Newtonsoft.Json;
// a reference to an engine object is written as its instance ID, which finds it again in the same launch.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static partial class JsonUtility
    {
        sealed class FieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var members = new List<MemberInfo>();
                for (var t = objectType; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                    members.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => Cloner.IsSerialized(f)));
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                p.ValueProvider = new NoNulls(p.ValueProvider, p.PropertyType);
                var element = p.PropertyType.IsArray ? p.PropertyType.GetElementType()
                    : p.PropertyType.IsGenericType && p.PropertyType.GetGenericTypeDefinition() == typeof(List<>) ? p.PropertyType.GetGenericArguments()[0] : null;
                if (typeof(Object).IsAssignableFrom(p.PropertyType)) p.Converter = InstanceIDs.converter;
                else if (element != null && typeof(Object).IsAssignableFrom(element)) p.ItemConverter = InstanceIDs.converter;
                return p;
            }

            sealed class InstanceIDs : JsonConverter
            {
                public static readonly InstanceIDs converter = new InstanceIDs();
                public override bool CanConvert(Type objectType) => typeof(Object).IsAssignableFrom(objectType);

                public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
                {
                    writer.WriteStartObject();
                    writer.WritePropertyName("instanceID");
                    writer.WriteValue(value is Object o && o ? o.GetInstanceID() : 0);
                    writer.WriteEndObject();
                }

                public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
                {
                    if (reader.TokenType == JsonToken.Null) return null;
                    var id = Newtonsoft.Json.Linq.JObject.Load(reader)["instanceID"];
                    var found = id == null ? null : EngineLoop.Find((int)id);
                    return objectType.IsInstanceOfType(found) ? found : null;
                }
            }

            /// <summary>As Unity writes them, a null string is "", a null list or array is empty and a null
            /// serializable class is a default instance.</summary>
            sealed class NoNulls : IValueProvider
            {
                readonly IValueProvider m_inner;
                readonly Type m_type;
                public NoNulls(IValueProvider inner, Type type) { m_inner = inner; m_type = type; }
                public void SetValue(object target, object value) => m_inner.SetValue(target, value);
                public object GetValue(object target) => m_inner.GetValue(target) ?? Cloner.SerializerDefault(m_type);
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var c = base.CreateObjectContract(objectType);
                // Like Unity, a type without a parameterless constructor is made without running one.
                if (c.DefaultCreator == null && !objectType.IsAbstract)
                    c.DefaultCreator = objectType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                        ? () => Activator.CreateInstance(objectType, true)
                        : () => System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(objectType);
                return c;
            }
        }

        static readonly JsonSerializerSettings s_settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsResolver(),
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        static JsonSerializerSettings Settings(bool pretty)
        {
            s_settings.Formatting = pretty ? Formatting.Indented : Formatting.None;
            return s_settings;
        }

        public static string ToJson(object obj) => ToJson(obj, false);
        /// <summary>
        /// An array passed directly is written as a JSON array by Newtonsoft.Json; Unity's
        /// JsonUtility does not support a top-level array.
        /// </summary>
        public static string ToJson(object obj, bool prettyPrint) => obj == null ? "" : JsonConvert.SerializeObject(obj, Settings(prettyPrint));
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        /// <summary>
        /// A MonoBehaviour or ScriptableObject type is still created here through its contract's
        /// creator; Unity throws an ArgumentException, as such objects can only be filled through
        /// FromJsonOverwrite.
        /// </summary>
        public static object FromJson(string json, Type type) => string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject(json, type, Settings(false));
        public static void FromJsonOverwrite(string json, object objectToOverwrite) => JsonConvert.PopulateObject(json, objectToOverwrite, Settings(false));
    }
}
