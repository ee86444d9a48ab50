/*
 * On start, clears any points already recorded by this object's TrailRenderer, or logs a warning
 * if it has none.
 */
using UnityEngine;

public class TrailOnStartClearer : MonoBehaviour
{
    void Start()
    {
        TrailRenderer trail = GetComponent<TrailRenderer>();
        if (trail != null)
            trail.Clear();
        else
            Debug.LogWarning("TrailCleaner on object with no TrailRenderer");
    }
}
