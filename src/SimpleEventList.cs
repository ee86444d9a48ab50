/*
 * Gives a List of delegates event-like syntax. The + and - operators add or remove an item in
 * place and return the same list, so list += handler works, and the extension methods call every
 * entry with the given arguments.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using System;

namespace meldefen
{
    public class SimpleEventList<T> : List<T>
    {
        public SimpleEventList(int capacity) : base(capacity) { }
        public SimpleEventList() : base() { }

        public static SimpleEventList<T> operator +(SimpleEventList<T> list, T b) { list.Add(b); return list; }
        /// <summary>
        /// Only the first matching entry is removed, and an entry that is not in the list is
        /// ignored.
        /// </summary>
        public static SimpleEventList<T> operator -(SimpleEventList<T> list, T b) { list.Remove(b); return list; }

        public void Add(T item, out int fakeVal)
        {
            // The out value is always 0.
            fakeVal = 0;
            this.Add(item);
        }
    }

    public static class SimpleEventListExtensions
    {
        #region Action-based SimpleEventLists

        public static void Invoke(this SimpleEventList<Action> list)
        {
            // Iteration runs from the last entry to the first, so later subscribers run first. A
            // handler that removes itself does not cause the next one to be skipped, and handlers
            // added during the call are not reached in this pass.
            for (int a = list.Count - 1; a >= 0; a--)
            {
                list[a]();
            }
        }

        public static void Invoke<T1>(this SimpleEventList<Action<T1>> list, T1 arg1)
        {
            for (int a = list.Count - 1; a >= 0; a--)
            {
                list[a](arg1);
            }
        }

        public static void Invoke<T1,T2>(this SimpleEventList<Action<T1, T2>> list, T1 arg1, T2 arg2)
        {
            for (int a = list.Count - 1; a >= 0; a--)
            {
                list[a](arg1, arg2);
            }
        }
        
        public static void Invoke<T1,T2,T3>(this SimpleEventList<Action<T1, T2, T3>> list, T1 arg1, T2 arg2, T3 arg3)
        {
            for (int a = list.Count - 1; a >= 0; a--)
            {
                list[a](arg1, arg2, arg3);
            }
        }
        public static void Invoke<T1,T2,T3,T4>(this SimpleEventList<Action<T1, T2, T3, T4>> list, T1 arg1, T2 arg2, T3 arg3, T4 arg4)
        {
            for (int a = list.Count - 1; a >= 0; a--)
            {
                list[a](arg1, arg2, arg3, arg4);
            }
        }

        #endregion
    }
}
