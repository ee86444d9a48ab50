/*
 * Declares a pooled item that wraps a UnityEngine.Object instance, its id and a settable claimed
 * flag.
 */
using UnityEngine;
namespace meldefen.Pools
{
    public interface IPoolItem<T> where T : Object
    {
        T instance { get; }
        int instanceID { get; }
        bool isClaimed { get; set; }
    }
}
