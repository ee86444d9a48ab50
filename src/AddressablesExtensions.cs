/*
 * Turns Addressables asynchronous load and instantiate calls into blocking ones. Each call starts
 * the operation, waits on WaitForCompletion, returns the result, and hands the handle back through
 * out so the caller keeps it.
 */
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace meldefen
{
    public static class AddressablesExtensions
    {
        public static T LoadAssetSync<T>(this AssetReference assRef, out AsyncOperationHandle<T> handle)
        {
            handle = assRef.LoadAssetAsync<T>();
            handle.WaitForCompletion();

            return handle.Result;
        }

        public static GameObject InstantiateSync(this AssetReference assRef, out AsyncOperationHandle<GameObject> handle, Transform transform = null)
        {
            handle = assRef.InstantiateAsync(transform);
            handle.WaitForCompletion();

            return handle.Result;
        }

        public static GameObject InstantiateSync(this GameObject gameObject, Transform transform = null)
        {
            // Gives plain prefabs the same call shape; worldPositionStays is false, so the copy
            // keeps its local values under transform.
            return Object.Instantiate(gameObject, transform, false);
        }
    }
}
