// Stand-in for Unity's Addressables (UnityEngine.AddressableAssets) and the operation handles of
// UnityEngine.ResourceManagement: every operation completes at once with what can be had - an
// object given as the key itself, or an asset the run registered with Resources under the key
// (an AssetReference's key is its GUID) - and a null result where there is no asset.
using System;
using System.Threading.Tasks;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public enum AsyncOperationStatus { None, Succeeded, Failed }

    public struct AsyncOperationHandle<TObject>
    {
        readonly bool m_valid;

        internal AsyncOperationHandle(TObject result)
        {
            m_valid = true;
            Result = result;
        }

        public TObject Result { get; }
        public bool IsDone => m_valid;
        public float PercentComplete => m_valid ? 1f : 0f;
        public AsyncOperationStatus Status => !m_valid ? AsyncOperationStatus.None : Result != null ? AsyncOperationStatus.Succeeded : AsyncOperationStatus.Failed;
        public Exception OperationException => Status == AsyncOperationStatus.Failed ? new Exception("No asset can be had for this key.") : null;
        public Task<TObject> Task => System.Threading.Tasks.Task.FromResult(Result);
        public bool IsValid() => m_valid;
        public TObject WaitForCompletion() => Result;
        /// <summary>
        /// The handler runs inside the += itself, where Addressables defers a handler added to a
        /// finished operation to a later update; removing a handler here does nothing.
        /// </summary>
        public event Action<AsyncOperationHandle<TObject>> Completed { add => value(this); remove { } }
    }
}

namespace UnityEngine.AddressableAssets
{
    public static partial class Addressables
    {
        internal static TObject Find<TObject>(object key)
        {
            if (key is TObject t) return t;
            if (key != null && typeof(Object).IsAssignableFrom(typeof(TObject)) && Resources.Load(key.ToString(), typeof(TObject)) is TObject found) return found;
            return default;
        }

        public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(object key) => new AsyncOperationHandle<TObject>(Find<TObject>(key));

        public static AsyncOperationHandle<GameObject> InstantiateAsync(object key, Transform parent = null, bool instantiateInWorldSpace = false, bool trackHandle = true)
        {
            var prefab = Find<GameObject>(key);
            return new AsyncOperationHandle<GameObject>(prefab != null ? Object.Instantiate(prefab, parent, instantiateInWorldSpace) : null);
        }

        // Nothing is loaded into memory, so releasing frees nothing.
        public static void Release<TObject>(AsyncOperationHandle<TObject> handle) { }
        public static bool ReleaseInstance(GameObject instance)
        {
            if (instance == null) return false;
            // Any non-null object is destroyed and true is returned, where Addressables returns
            // false and leaves alone an instance it did not make.
            Object.Destroy(instance);
            return true;
        }
    }

    [Serializable]
    public partial class AssetReference
    {
        [SerializeField] string m_AssetGUID = "";

        public AssetReference() { }
        public AssetReference(string guid) { m_AssetGUID = guid; }

        public string AssetGUID => m_AssetGUID;
        public virtual object RuntimeKey => m_AssetGUID;
        public virtual bool RuntimeKeyIsValid() => !string.IsNullOrEmpty(m_AssetGUID);

        public virtual AsyncOperationHandle<TObject> LoadAssetAsync<TObject>() => Addressables.LoadAssetAsync<TObject>(RuntimeKey);
        public virtual AsyncOperationHandle<GameObject> InstantiateAsync(Transform parent = null, bool instantiateInWorldSpace = false)
            => Addressables.InstantiateAsync(RuntimeKey, parent, instantiateInWorldSpace);
        public virtual void ReleaseInstance(GameObject obj) => Addressables.ReleaseInstance(obj);
    }
}
