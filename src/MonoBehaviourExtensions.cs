/*
 * Collects every component of type T under the active scene's root objects; objects in other
 * loaded scenes are not searched.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class MonoBehaviourExtensions {
    public static List<T> Find<T>() {
        var activeScene = SceneManager.GetActiveScene();
        var rootObjs = activeScene.GetRootGameObjects();

        var list = new List<T>();
        
        foreach (var obj in rootObjs) {
            // Without includeInactive, components on inactive objects are skipped.
            var components = obj.GetComponentsInChildren<T>();
            foreach (var c in components) {
                list.Add(c);
            }
        }

        return list;
    }
}
