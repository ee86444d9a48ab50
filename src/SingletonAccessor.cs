/*
 * Gives lazy, cached access to the one object of type T in the loaded scenes. Reading instance
 * runs a search only while nothing is cached. The scene-bound subclass clears that cache on Unity
 * scene loads and unloads and on map-loader unloads, and searches again when the map loader
 * activates a scene.
 */
using meldefen;
using meldefen.Regiments.SceneManagement;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class SceneSingletonAccessor<T> : SingletonAccessor<T>, ISingleton where T : UnityEngine.Object {
    public SceneSingletonAccessor(bool allowInactive = false) : base(allowInactive) {
        MapInfo.sceneSingletonRefs.Add(new WeakReference(this));
        MapLoadingController.PrepareStuff();
        MapLoadingController.SceneActivated += SceneActivatedHandler;
        MapLoadingController.SceneUnloaded += SceneUnloadingHandler;

        SceneManager.sceneLoaded += UnitySceneLoadedHandler;
        SceneManager.sceneUnloaded += UnitySceneUnloadedHandler;
    }
    void SceneActivatedHandler() {
        this.Recache();
    }
    void SceneUnloadingHandler() {
        this.Clear();
    }
    void UnitySceneLoadedHandler(Scene sceneA, LoadSceneMode mode) {
        this.Clear();
    }
    void UnitySceneUnloadedHandler(Scene sceneA) {
        this.Clear();
    }
}

public class SingletonAccessor<T> : ISingleton where T : UnityEngine.Object {
    protected T _active = default(T);
    protected bool cached;
    protected bool allowInactive;
    public SingletonAccessor(bool allowInactive = false) {
        this.allowInactive = allowInactive;
    }

    public T instance {
        get {
            if (!cached) this.Recache();
            return _active;
        }
    }
    public void Clear() {
        this.cached = false;
        this._active = null;
    }
    public void Recache() {
        // When allowInactive is true, disabled objects also count as matches.
        T[] objs = GameObject.FindObjectsOfType<T>(allowInactive);
        // With no match, cached stays false, so a later read of instance retries once the object
        // exists.
        if (objs.Length == 0) {
            _active = null;
            return;
        } else if (objs.Length > 1) {
            // Two or more matches throw rather than pick one, leaving the earlier cache state
            // untouched.
            throw new UnityException("Multiple instances of object of type " + typeof(T) + " was found");
        } else {
            this._active = objs[0];
            this.cached = true;
        }
    }
}
