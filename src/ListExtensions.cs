/*
 * List and array helpers: index checks, single-item wrapping, add and remove that throw on
 * duplicates or misses, flattening, splitting into fixed-size or random groups, in-place shuffle,
 * growing managed and native arrays, and element-by-element comparison of Unity object lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Unity.Collections;
using UnityEngine;

using Random = UnityEngine.Random;

public static class ListExtensions {
    public static bool ContainsID<T>(this IList<T> list, int id) {
        // Checks that id is a valid index, not that an element with that id exists.
        return (id >= 0 && id < list.Count);
    }

    public static List<T> AsList<T>(this T obj) {
        return new List<T> { obj };
    }
    
    public static T[] AsArray<T>(this T obj) {
        return new T[] { obj };
    }
    
    
    
    public static void ExclAdd<T>(this IList<T> enumerable, T item, bool silentFail = false) {
        // Contains uses the element's equality, so a duplicate by Equals is refused; silentFail
        // turns the throw into a no-op.
        if (!enumerable.Contains(item)) {
            enumerable.Add(item);
        } else if (!silentFail) {
            throw new Exception("Register Exception: Trying to add item that already exists in the list");
        }
    }

    public static void ExplRemove<T>(this IList<T> enumerable, T item, bool silentFail = false) {
        if (enumerable.Contains(item)) {
            enumerable.Remove(item);
        } else if (!silentFail) {
            throw new Exception("Unregister Exception: Trying to remove item that doesn't exist in the list");
        }
    }

    
    public static List<T> Flatten<T>(this List<IEnumerable<T>> source) {
        List<T> flatList = new List<T>();
        // The outer ForEach is List's own method; the inner ForEach on each sequence is the
        // IEnumerable extension, and element order is kept.
        source.ForEach(l => l.ForEach(e => flatList.Add(e)));
        return flatList;
    }
    
    public static List<T> Flatten<T>(this List<T[]> source) {
        List<T> flatList = new List<T>();
        source.ForEach(l => l.ForEach(e => flatList.Add(e)));
        return flatList;
    }
    
    public static List<T> Flatten<T>(this List<List<T>> source) {
        List<T> flatList = new List<T>();
        source.ForEach(l => l.ForEach(e => flatList.Add(e)));
        return flatList;
    }
    
    public static List<T> ToFlatList<T>(this IEnumerable<IEnumerable<T>> source) {
        // ToList gives a List<IEnumerable<T>>, which picks the first Flatten overload.
        return source.ToList().Flatten();
    }

    public static List<List<T>> Split<T>(this List<T> source, int countPerList)
    {
        if (countPerList <= 0)
        {
            throw new ArgumentException("Invalid count per list");
        }

        List<List<T>> dividedList = new List<List<T>>();
        int index = 0;

        while (index < source.Count)
        {
            // The last chunk takes what is left: 7 items at 3 per list give chunks of 3, 3 and 1;
            // an empty source gives an empty result.
            int listSize = Mathf.Min(countPerList, source.Count - index);
            List<T> subList = source.GetRange(index, listSize);

            dividedList.Add(subList);
            index += listSize;
        }

        return dividedList;
    }

    public static List<List<T>> SplitRandomly<T>(this List<T> source, int count)
    {
        if (count <= 0)
        {
            throw new ArgumentException("Invalid count of lists");
        }

        List<List<T>> dividedList = new List<List<T>>();
        for (int i = 0; i < count; i++)
        {
            dividedList.Add(new List<T>());
        }

        for (int i = 0; i < source.Count; i++)
        {
            // Each item picks a list independently, so sizes vary and some of the count lists can
            // stay empty.
            int rnd = Random.Range(0, count);
            dividedList[rnd].Add(source[i]);
        }

        return dividedList;
    }


    /// <summary>
    /// Shuffle an IList of the specific type. 
    /// Based on http://stackoverflow.com/questions/273313/randomize-a-listt-in-c-sharp
    /// </summary>
    public static void Shuffle<T>(this IList<T> list) {
        int n = list.Count;
        while (n > 1) {
            n--;
            // Swaps position n with a random index in 0..n inclusive, since the int Range upper
            // bound is exclusive; walking n down from Count-1 to 1 gives a Fisher–Yates shuffle.
            int k = Random.Range(0, n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }

    public static T[] GetExpanded<T>(this T[] array, int newCapacity) {
        // Equal capacity passes the check and yields a same-size copy.
        if (array.Length > newCapacity)
            throw new ArgumentException("Expand Array Exception: New capacity must be larger than old");
            
        return array.LazyExpand(newCapacity);
    }
        
    public static T[] LazyExpand<T>(this T[] array, int newCapacity) {
        // Returns the same array when it is already longer than newCapacity; otherwise returns a
        // new array with the old items first and default values after.
        if (array.Length > newCapacity) return array;
            
        var newArray = new T[newCapacity];
        Array.Copy(array, 0, newArray, 0, array.Length);

        return newArray;
    }


    public static NativeArray<T> GetExpanded<T>(this NativeArray<T> array, int newCapacity) where T : struct {
        if (array.Length > newCapacity)
            throw new ArgumentException("Expand Array Exception: New capacity must be larger than old");
            
        return array.LazyExpand(newCapacity);
    }
        
    public static NativeArray<T> LazyExpand<T>(this NativeArray<T> array, int newCapacity) where T : struct {
        if (array.Length > newCapacity) return array;
            
        // The new array is always Persistent, whatever allocator the old one had.
        var newArray = new NativeArray<T>(newCapacity, Allocator.Persistent);
        NativeArray<T>.Copy(array, 0, newArray, 0, array.Length);
        // The old array is disposed here, so only the returned one may be used; when the early
        // return is taken, the same array comes back undisposed.
        array.Dispose();

        return newArray;
    }

    public static bool HasSameContent<T>(this IList<T> list, IList<T> otherList) where T : UnityEngine.Object {
        if (list.Count != otherList.Count) return false;

        for (int i = 0; i < list.Count; i++) {
            // Compares position by position with UnityEngine.Object's operator, so the same
            // objects in another order count as different.
            if (list[i] != otherList[i]) return false;
        }

        return true;
    }
}
