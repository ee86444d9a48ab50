/*
 * Declares a condition contract with activation and teardown, a generic spatial-object contract
 * with position, bounds and an intersection test, and a two-value visualization enum.
 */
using UnityEngine;

namespace meldefen
{
    public interface ICondition
    {
        bool isMet { get; }
        void Activate();
        void OnDestroy();
    }

    public interface ITreeObject<T>
    {
        T reference { get; }
        Vector3 position { get; }
        Bounds bounds { get; }
        bool IntersectsWith(Bounds bounds);
    }

    public enum eVisType
    {
        DDraw,
        Gizmo,
    }
}
