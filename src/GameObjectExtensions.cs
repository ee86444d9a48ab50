/*
 * GameObject helpers: guarded activation, layer and tag setting across a hierarchy, component
 * lookups that throw when nothing is found, and lookups that search self, children and parents in
 * turn, optionally caching into a ref field.
 */
using meldefen;
using UnityEngine;

using PP = UnityEngine.Rendering.PostProcessing;
using UIE = UnityEngine.EventSystems;

public static class GameObjectExtensions {
    #region SETTERS_GETTERS
    public static void SetActiveLazy(this GameObject obj, bool state) {
        // activeSelf ignores parents, so an object under an inactive parent still counts as active
        // here.
        if (state == obj.activeSelf) return;
        
        obj.SetActive(state);
    }

    public static void SetLayer(this GameObject obj, int layer, bool includeChildren = true) {
        if (includeChildren) {
            // Passing true includes inactive descendants, and the result contains obj's own
            // Transform, so obj gets the layer too.
            var children = obj.GetComponentsInChildren<Transform>(true);
            foreach (var child in children) {
                child.gameObject.layer = layer;
            }

            return;
        }

        obj.layer = layer;
    }

    public static void SetTag(this GameObject obj, string tag, bool includeChildren = true) {
        if (includeChildren) {
            var children = obj.GetComponentsInChildren<Transform>(true);
            foreach (var child in children) {
                // Unity throws if the tag is not defined in the project's tag list.
                child.gameObject.tag = tag;
            }

            return;
        }

        obj.tag = tag;
    }

    public static bool IsSelected(this GameObject target) {
        return false;
    }
    #endregion

    #region AQUICIRE_COMPONENTS
    #region STRICT
    public static T StrictGetComponent<T>(this GameObject target) where T : class {
        var component = target.GetComponent<T>();
        // Throws rather than returning null, so callers can use the result without a check.
        if (component == null)
            throw new UnityException("Component of type" + typeof(T) + " not found on GameObject " + target.name);

        return component;
    }

    public static T StrictGetComponentInChildren<T>(this GameObject target) where T : class {
        // GetComponentInChildren checks target itself first, and this overload skips inactive
        // children.
        var component = target.GetComponentInChildren<T>();
        if (component == null)
            throw new UnityException("Component of type" + typeof(T) + " not found on children of GameObject " + target.name);

        return component;
    }

    public static T StrictGetComponentInParent<T>(this GameObject target) where T : class {
        var component = target.GetComponentInParent<T>();
        if (component == null)
            throw new UnityException("Component of type" + typeof(T) + " not found on parents of GameObject " + target.name);

        return component;
    }
    #endregion

    #region FULL_RECURSIVE
    public static T GetComponentFull<T>(this GameObject target) where T : class {
        TryGetComponentFull<T>(target, out T component);
        return component;
    }

    public static bool TryGetComponentFull<T>(this GameObject target, out T component) where T : class {
        // Order decides which match wins: target first, then its children, then its parents; the
        // first non-null result stops the search.
        component = target.GetComponent<T>();
        if (component.IsNotNull()) return true;

        component = target.GetComponentInChildren<T>();
        if (component.IsNotNull()) return true;
            
        component = target.GetComponentInParent<T>();
        if (component.IsNotNull()) return true;

        return false;
    }

    public static void LazyGetComponentFull<T>(this GameObject target, ref T component) where T : class {
        // Searches only while the cached reference is empty; a failed search leaves it empty, so
        // the next call searches again.
        if (component.IsNotNull()) return;

        TryGetComponentFull(target, out component);
    }
    #endregion

    #region LAZY
    public static void LazyGetComponentInParent<T>(this GameObject target, ref T component) where T : class {
        if (component.IsNotNull()) return;

        // Unlike LazyGetComponentFull, this checks only target and its parents.
        component = target.GetComponentInParent<T>();
    }
    #endregion
    #endregion
}
