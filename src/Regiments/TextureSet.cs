using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace meldefen.Regiments
{
    /// Set of textures (albedo, normal, mask) that are used together
    /// ---------------------------
    [System.Serializable]
    public class TextureSet
    {
        public Texture2D albedo;
        public Texture2D normal;
        /// <summary>
        /// The fields may be null until assigned; check isSet before use.
        /// </summary>
        public Texture2D mask;

        // Whether all textures of the set are assigned
        public bool isSet => albedo != null && normal != null && mask != null;
    }

    /// Set of addressable references to textures (albedo, normal, mask), loadable as a TextureSet
    /// ---------------------------
    [System.Serializable]
    public class TextureAssRefSet
    {
        public AssetReference albedoRef;
        public AssetReference normalRef;
        public AssetReference maskRef;

        // Whether the set is currently loaded
        private bool isLoaded;

        // The load handles (used for releasing)
        public AsyncOperationHandle<Texture2D> handleAlbedo { get; protected set; }
        public AsyncOperationHandle<Texture2D> handleNormal { get; protected set; }
        public AsyncOperationHandle<Texture2D> handleMask { get; protected set; }

        // Whether all references of the set are assigned and valid
        public bool isSet => albedoRef != null && normalRef != null && maskRef != null
            && albedoRef.RuntimeKeyIsValid() && normalRef.RuntimeKeyIsValid() && maskRef.RuntimeKeyIsValid();

        /// <summary>
        /// Load all the textures of the set (blocking) and return them as a TextureSet
        /// </summary>
        public TextureSet LoadTextureSet()
        {
            // Loading twice without Release throws, which keeps one set of handles per load.
            if (isLoaded) { throw new UnityException("TextureSet Exception: Trying to load an already-loaded set"); }

            TextureSet set = new TextureSet();

            //Start loading all textures
            handleAlbedo = albedoRef.LoadAssetAsync<Texture2D>();
            // All three loads start before waiting, so they can run in parallel.
            handleNormal = normalRef.LoadAssetAsync<Texture2D>();
            handleMask = maskRef.LoadAssetAsync<Texture2D>();

            //Wait for all of them to finish
            handleAlbedo.WaitForCompletion();
            handleNormal.WaitForCompletion();
            handleMask.WaitForCompletion();

            set.albedo = handleAlbedo.Result;
            set.normal = handleNormal.Result;
            set.mask = handleMask.Result;

            isLoaded = true;
            return set;
        }

        /// <summary>
        /// Release all loaded textures of the set
        /// </summary>
        public void Release()
        {
            // Does nothing when not loaded, so calling it twice is harmless.
            if (!isLoaded) { return; }

            // Each handle is checked for validity before it is released.
            if (handleAlbedo.IsValid()) { Addressables.Release<Texture2D>(handleAlbedo); }
            if (handleNormal.IsValid()) { Addressables.Release<Texture2D>(handleNormal); }
            if (handleMask.IsValid()) { Addressables.Release<Texture2D>(handleMask); }

            isLoaded = false;
        }
    }
}
