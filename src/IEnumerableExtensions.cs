/*
 * Sequence helpers: an eager ForEach, random element picks and a null-or-empty test; each counting
 * call walks the whole sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Random=UnityEngine.Random;

public static class IEnumerableExtensions {
    public static void ForEach<T>(this IEnumerable<T> list, Action<T> action) {
        foreach (var item in list) {
            action(item);
        }
    }
    
    #region HELPERS
    public static T GetRandom<T>(this IEnumerable<T> enumerable) {
        if (enumerable == null) throw new Exception("Supplied list is null!");
        
        // Random.Range's int upper bound is exclusive, so the index is 0..Count-1; an empty
        // sequence gives index 0 and ElementAtOrDefault returns default(T).
        var randomIndex = Random.Range(0, enumerable.Count());
        return enumerable.ElementAtOrDefault(randomIndex);
    }

    public static T GetRandomWithSeed<T>(this IEnumerable<T> enumerable, int seed) {
        if (enumerable == null) throw new Exception("Supplied list is null!");
        
        // The index is drawn inside WPUtils.DoWithSeed with the given seed, and the sequence is
        // enumerated again to fetch the element.
        int randomIndex = WPUtils.DoWithSeed(seed, () => Random.Range(0, enumerable.Count()));
        return enumerable.ElementAtOrDefault(randomIndex);
    }

    public static bool IsNullOrEmpty<T>(this IEnumerable<T> enumerable) {
        return enumerable == null || enumerable.Count() == 0;
    }
    #endregion
}
