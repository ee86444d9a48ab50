using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// In-place quicksort of points, ordered by a comparison taken relative to a center point.
/// </summary>
public static class QuickSort {
    /// <summary>
    /// Sorts list[lo..hi] in place so that compare(center, a, b) &lt; 0 puts a before b.
    /// </summary>
    public static void Sort(IList<Vector3> list, Func<Vector3, Vector3, Vector3, int> compare, Vector3 center, int lo, int hi) {
        while (lo < hi) {
            Vector3 pivot = list[lo + (hi - lo) / 2];
            int i = lo, j = hi;
            while (i <= j) {
                while (compare(center, list[i], pivot) < 0) i++;
                while (compare(center, list[j], pivot) > 0) j--;
                if (i <= j) {
                    Vector3 tmp = list[i];
                    list[i] = list[j];
                    list[j] = tmp;
                    i++;
                    j--;
                }
            }
            // Recurses into the smaller side and loops over the larger one.
            if (j - lo < hi - i) {
                Sort(list, compare, center, lo, j);
                lo = i;
            } else {
                Sort(list, compare, center, i, hi);
                hi = j;
            }
        }
    }
}
