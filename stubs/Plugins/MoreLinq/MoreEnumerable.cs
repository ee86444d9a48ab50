// Stand-in for MoreLINQ's MoreEnumerable, with MinBy as the callers use it: called as a plain
// static method, it returns the first element with the smallest key. It is not an extension, so it
// doesn't clash with System.Linq's MinBy.
using System;
using System.Collections.Generic;

namespace MoreLinq
{
    public static partial class MoreEnumerable
    {
        public static TSource MinBy<TSource, TKey>(IEnumerable<TSource> source, Func<TSource, TKey> selector)
        {
            var comparer = Comparer<TKey>.Default;
            using (var e = source.GetEnumerator())
            {
                if (!e.MoveNext()) throw new InvalidOperationException("Sequence contains no elements");
                TSource min = e.Current;
                TKey minKey = selector(min);
                while (e.MoveNext())
                {
                    TKey key = selector(e.Current);
                    if (comparer.Compare(key, minKey) < 0) { min = e.Current; minKey = key; }
                }
                return min;
            }
        }
    }
}
