using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using meldefen.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace meldefen.Player
{
    /// <summary>
    /// What loading a scene does to the serialized fields that it leaves unset: Unity's serializer
    /// never leaves a string, list, array, event or serializable class null, and a scene's
    /// objects hold their own engine components (texts, images, sliders ...) and assets (blank
    /// placeholders here: missing art). Fields of the game's own component types and prefab
    /// fields stay as the scene class sets them.
    /// </summary>
    public static class SceneFields
    {
        public static void Fill(GameObject root)
        {
            foreach (var component in root.GetComponentsInChildren<Component>(true).ToList())
                FillObject(component, component.gameObject, 0);
            // A component's dropdown is the one that its dropdown translator translates.
            foreach (var component in root.GetComponentsInChildren<MonoBehaviour>(true))
            {
                var fields = component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                var dropdown = fields.FirstOrDefault(f => f.FieldType == typeof(TMP_Dropdown))?.GetValue(component);
                var translator = fields.FirstOrDefault(f => f.FieldType == typeof(L10NDropdownReplacer))?.GetValue(component);
                if (dropdown != null && translator != null)
                    typeof(L10NDropdownReplacer).GetField("dropdown", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(translator, dropdown);
            }
        }

        /// <summary>A blank sprite placeholder: a sprite always has its texture.</summary>
        public static Sprite BlankSprite() => Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);

        /// <summary>What loading an asset does to its fields (no engine components: an asset has no object).</summary>
        public static T Fill<T>(T asset) where T : ScriptableObject
        {
            FillObject(asset, null, 0);
            return asset;
        }

        public static void Fill(Component component) => FillObject(component, component.gameObject, 0);

        static void FillObject(object target, GameObject owner, int depth)
        {
            for (var type = target.GetType(); type != null && type != typeof(MonoBehaviour) && type != typeof(object); type = type.BaseType)
            {
                if (type.Assembly == typeof(GameObject).Assembly) break;
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(field) || field.GetValue(target) != null) continue;
                    // A field hidden from the inspector is wired by no scene: its object stays unset.
                    if (typeof(Component).IsAssignableFrom(field.FieldType) && field.IsDefined(typeof(HideInInspector), true)) continue;
                    var value = Make(field.FieldType, field.Name, owner, depth);
                    if (value != null) field.SetValue(target, value);
                }
            }
        }

        static IEnumerable<Type> SiblingTypes(Type type)
        {
            for (; type != null && type.Assembly != typeof(GameObject).Assembly; type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!IsSerialized(field) && typeof(Component).IsAssignableFrom(field.FieldType)
                        && field.FieldType.Assembly == typeof(GameObject).Assembly && !field.FieldType.IsAbstract
                        && !typeof(Transform).IsAssignableFrom(field.FieldType))
                        yield return field.FieldType;
        }

        static bool IsSerialized(FieldInfo field)
        {
            if (field.IsInitOnly || field.IsLiteral || field.IsNotSerialized) return false;
            if (field.Name.Contains("k__BackingField")) return false;
            return field.IsPublic || field.IsDefined(typeof(SerializeField), true);
        }

        static object Make(Type type, string name, GameObject owner, int depth)
        {
            if (type == typeof(string)) return "";
            if (type.IsArray) return type.GetElementType().IsArray ? null : Array.CreateInstance(type.GetElementType(), 0);
            if (typeof(UnityEventBase).IsAssignableFrom(type) || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
                return Activator.CreateInstance(type);
            if (type.IsAbstract || type.IsInterface || type.ContainsGenericParameters) return null;

            bool engineType = type.Assembly == typeof(GameObject).Assembly;
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (owner == null) return null;
                if (depth > (engineType ? 1 : 0) || type == typeof(Transform) || type == typeof(RectTransform)) return null;
                var child = new GameObject(name, typeof(RectTransform));
                child.transform.SetParent(owner.transform, false);
                // A game component's unserialized engine-component fields are the siblings that it
                // fetches with GetComponent: the scene's object holds them.
                if (!engineType)
                    foreach (var sibling in SiblingTypes(type))
                        if (child.GetComponent(sibling) == null) child.AddComponent(sibling);
                var component = child.AddComponent(type);
                if (!engineType) FillObject(component, child, depth + 1);
                return component;
            }
            if (type == typeof(Sprite)) return BlankSprite();
            if (type == typeof(Material)) return new Material((Shader)null);
            if (type == typeof(Texture2D)) return new Texture2D(1, 1);
            if (typeof(ScriptableObject).IsAssignableFrom(type))
                return engineType ? ScriptableObject.CreateInstance(type) : null;
            if (typeof(UnityEngine.Object).IsAssignableFrom(type))
                return engineType && type != typeof(GameObject) && type.GetConstructor(Type.EmptyTypes) != null
                    ? Activator.CreateInstance(type) : null;
            if (!type.IsValueType && type.IsDefined(typeof(SerializableAttribute), false)
                && type.GetConstructor(Type.EmptyTypes) != null && depth < 3)
            {
                var value = Activator.CreateInstance(type);
                FillObject(value, owner, depth + 1);
                return value;
            }
            return null;
        }
    }
}
