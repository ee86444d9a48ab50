// Part of the engine stand-in: Instantiate. A GameObject hierarchy is copied object by object,
// each component's serialized fields copied by reflection, and references that point inside the
// copied hierarchy remapped to the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly MethodInfo s_memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        public static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = (Object)s_memberwiseClone.Invoke(original, null);
                copy.Reidentify();
                CopyFields(original, copy, new Dictionary<Object, Object>(), 0, true);
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject) { Messages.Call(copy, "Awake"); Messages.Call(copy, "OnEnable"); }
                return copy;
            }

            var map = new Dictionary<Object, Object>();
            var root = CopyStructure(srcGo, map);
            foreach (var pair in map)
                if (pair.Key is Component c && !(c is Transform)) CopyFields(pair.Key, pair.Value, map, 0, false);
            root.name = srcGo.name + "(Clone)";

            var t = root.transform;
            if (parent != null)
            {
                if (position.HasValue)
                {
                    t.SetParentSilently(parent);
                    t.position = position.Value;
                    t.rotation = rotation.Value;
                }
                else if (worldSpace)
                {
                    var src = srcGo.transform;
                    Vector3 p = src.position; Quaternion r = src.rotation;
                    t.SetParentSilently(parent);
                    t.position = p; t.rotation = r;
                }
                else t.SetParentSilently(parent);
            }
            else if (position.HasValue)
            {
                t.position = position.Value;
                t.rotation = rotation.Value;
            }
            EngineLoop.AwakeHierarchy(root);
            return map[original];
        }

        static GameObject CopyStructure(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, src.transform is RectTransform);
            map[src] = go;
            go.m_activeSelf = src.m_activeSelf;
            go.layer = src.layer;
            go.tag = src.tag;
            go.isStatic = src.isStatic;
            var st = src.transform;
            var t = go.transform;
            map[st] = t;
            t.CopyLocalFrom(st);
            foreach (var c in src.m_components)
            {
                if (c is Transform || Object.IsNull(c)) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(go);
                go.m_components.Add(copy);
                map[c] = copy;
                if (c is Behaviour b) ((Behaviour)copy).m_enabled = b.m_enabled;
            }
            foreach (var child in st.m_children)
            {
                var cg = CopyStructure(child.gameObject, map);
                cg.transform.m_parent = t;
                t.m_children.Add(cg.transform);
            }
            return go;
        }

        /// <summary>Whether Unity's serializer writes the field: public or [SerializeField], of a type it can write.</summary>
        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) return false;
            return IsSerializableType(f.FieldType, true);
        }

        // Odin's serialized behaviours and assets also keep the public and [SerializeField] fields
        // that Unity leaves out (dictionaries, interfaces ...).
        static bool IsOdinSerialized(Type t)
        {
            for (; t != null; t = t.BaseType)
                if (t.FullName == "Sirenix.OdinInspector.SerializedMonoBehaviour" || t.FullName == "Sirenix.OdinInspector.SerializedScriptableObject") return true;
            return false;
        }

        static bool IsOdinSerialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(f.FieldType)
            && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));

        static bool IsSerializableType(Type t, bool allowContainer)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return allowContainer && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), false);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return allowContainer && IsSerializableType(t.GetGenericArguments()[0], false);
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            // Any struct outside the System namespaces counts as serializable here, while Unity
            // writes a user-defined struct only when it carries [Serializable] (its own structs
            // such as Vector3 aside).
            if (t.IsValueType || typeof(Events.UnityEventBase).IsAssignableFrom(t)) return true;
            return !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false);
        }

        /// <summary>The copy of a serialized value: Unity objects remapped, containers and serializable classes copied.</summary>
        static bool TryCopy(object value, Type type, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = value;
            if (value == null) return !(type.IsValueType);
            if (value is Object uo) { result = map.TryGetValue(uo, out var m) ? m : uo; return true; }
            var vt = value.GetType();
            if (vt.IsPrimitive || vt.IsEnum || value is string || value is decimal) return true;
            if (depth > 10) return false;
            if (value is Array arr && arr.Rank == 1)
            {
                var et = vt.GetElementType();
                var copy = Array.CreateInstance(et, arr.Length);
                for (int i = 0; i < arr.Length; i++)
                    copy.SetValue(TryCopy(arr.GetValue(i), et, map, depth + 1, out var e) ? e : arr.GetValue(i), i);
                result = copy;
                return true;
            }
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                var et = vt.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(vt);
                foreach (var item in (IList)value)
                    list.Add(TryCopy(item, et, map, depth + 1, out var e) ? e : item);
                result = list;
                return true;
            }
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                var dict = (IDictionary)Activator.CreateInstance(vt);
                foreach (DictionaryEntry e in (IDictionary)value) dict[e.Key] = e.Value;
                result = dict;
                return true;
            }
            if (vt.IsValueType)
            {
                object boxed = s_memberwiseClone.Invoke(value, null);
                for (var t = vt; t != null && t != typeof(ValueType); t = t.BaseType)
                    foreach (var f in t.GetFields(Fields))
                        if (!f.IsStatic && !f.FieldType.IsValueType && TryCopy(f.GetValue(value), f.FieldType, map, depth + 1, out var e))
                            f.SetValue(boxed, e);
                result = boxed;
                return true;
            }
            // The copy keeps the value's runtime type, while Unity's serializer writes a field
            // without [SerializeReference] as its declared type, so there a derived instance comes
            // back as the base class after Instantiate.
            if (vt.IsDefined(typeof(SerializableAttribute), false) && !vt.IsAbstract && vt.GetConstructor(Type.EmptyTypes) != null)
            {
                object copy = Activator.CreateInstance(vt, true);
                CopyFields(value, copy, map, depth + 1, false);
                result = copy;
                return true;
            }
            if (vt.IsDefined(typeof(SerializableAttribute), false))
            {
                object copy = s_memberwiseClone.Invoke(value, null);
                CopyFields(value, copy, map, depth + 1, false);
                result = copy;
                return true;
            }
            return false;
        }

        /// <summary>Copies the serialized fields; the engine's own components (declared in this assembly) keep their
        /// state in plain fields, so theirs are all copied, except the object model's bookkeeping.</summary>
        /// <summary>What Unity's serializer puts in a null serialized field: "" for a string, an empty list or
        /// array, a new event or serializable class.</summary>
        internal static object SerializerDefault(Type t)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
            if (t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t)
                && (t.IsDefined(typeof(SerializableAttribute), false) || typeof(Events.UnityEventBase).IsAssignableFrom(t)))
                // A type without a parameterless constructor is made without running one.
                return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            return null;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth, bool allFields)
        {
            for (var type = src.GetType(); type != null && type != typeof(Object) && type != typeof(object); type = type.BaseType)
            {
                if (type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour)) continue;
                bool all = allFields || type.Assembly == typeof(Object).Assembly;
                bool odin = !all && IsOdinSerialized(src.GetType());
                foreach (var f in type.GetFields(Fields))
                {
                    if (all ? f.IsStatic || f.IsLiteral || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)
                        : !IsSerialized(f) && !(odin && IsOdinSerialized(f))) continue;
                    if (TryCopy(f.GetValue(src), f.FieldType, map, depth, out var v)) f.SetValue(dst, v ?? (all ? null : SerializerDefault(f.FieldType)));
                }
            }
        }
    }
}
