/*
 * Closes a point list by appending its first point, and tests closure by comparing first and last
 * points.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class PathExtensions {
    public static void Loop(this List<Vector3> path) {
        if (path.Count < 3) {
            Debug.LogWarning("Supplied a path of 2 or less points - it won't be looped");
            return;
        }
        
        if (!path.IsClosed()) {
            path.Add(path[0]);
        }
    }
    
    public static bool IsClosed(this List<Vector3> path) {
        if (path.Count < 2) {
            return false;
        }
        
        // Vector3 == is approximate, so endpoints a tiny distance apart count as closed.
        return path[0] == path.Last();
    }
}
