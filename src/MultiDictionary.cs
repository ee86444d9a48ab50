/*
 * Maps each key to a list of values, creating the list on the first Add for a key and appending to
 * it after that. Lookups and enumeration hand out the stored lists themselves, so changing a
 * returned list changes the dictionary's contents. Remove drops a key together with all its
 * values.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

public class MultiDictionary<TKey, TValue> : IEnumerable<KeyValuePair<TKey, List<TValue>>>
{
    protected Dictionary<TKey, List<TValue>> dictionary;

    public MultiDictionary()
    {
        dictionary = new Dictionary<TKey, List<TValue>>();
    }

    public void Add(TKey key, TValue val)
    {
        if (!TryGetValue(key, out List<TValue> list))
        {
            list = new List<TValue>();
            dictionary.Add(key, list);
        }

        list.Add(val);
    }

    public void Clear()
    {
        dictionary.Clear();
    }

    public bool ContainsKey(TKey key)
    {
        return dictionary.ContainsKey(key);
    }

    public IEnumerator<KeyValuePair<TKey, List<TValue>>> GetEnumerator()
    {
        return dictionary.GetEnumerator();


    }

    public bool Remove(TKey key)
    {
        return dictionary.Remove(key);
    }

    public bool TryGetValue(TKey key, out List<TValue> value)
    {
        return dictionary.TryGetValue(key, out value);
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return dictionary.GetEnumerator();
    }
}
