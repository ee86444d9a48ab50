/*
 * Stores reference items in an array where each slot's state marks it as occupied (HasItemID, -1)
 * or free, so items are addressed by the index Add returns. Add reuses the lowest free slot and
 * doubles the array when none is left, and Remove frees a slot by index. The Invoke extensions
 * call the delegate in every occupied slot in index order, except the three-argument overload,
 * which runs from the highest index down.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace meldefen {
    [System.Serializable]
    public class FastAccessArray<T> where T : class {

        // members
        public T[] items;
		/// <summary>
		/// A free slot holds its own index when it comes from the constructor or Remove, while
		/// slots added by Expand hold 0. Only a comparison with HasItemID is meaningful.
		/// </summary>
		public int[] state;

		public const int HasItemID = -1;

        public int Count { get { return items.Length; } }


		public FastAccessArray(int capacity) {
            items = new T[capacity];
			state = new int[capacity];
			for(int i = 0; i < capacity; i++) state[i] = i;
		}


        /// <summary>
        /// The indexer does not touch state, so a value set here is only invoked if Add has taken
        /// its slot.
        /// </summary>
        public T this[int index] {
            get { return items[index]; }
            set { items[index] = value; }
        }


		public void Add(T b, out int index) {
			index = -1;
			for(int i = 0; i < state.Length; i++) {
				if(state[i] != HasItemID) {
					index = i;
					state[i] = HasItemID;
					items[i] = b;
					break;
				}
			}
			if(index == -1) {
				index = this.Count;
				// When every slot is taken, the item goes at the old Count after doubling. A full
				// array of 2 places it at index 2 and grows to 4, and an empty array grows to 1.
				Expand(Math.Max(this.Count * 2, 1));
				state[index] = HasItemID;
				items[index] = b;
			}
		}


		public void Remove(int index) {
			state[index] = index; // store index in array
			items[index] = null; // free memory if it's not value type
		}


		public void Clear() {
			for(int i = 0; i < state.Length; i++) {
				Remove(i);
			}
		}


		public void Expand(int newCapacity) {
			T[] newItems = new T[newCapacity];
			items.CopyTo(newItems, 0);
			int[] newState = new int[newCapacity];
			state.CopyTo(newState, 0);
			items = newItems;
			state = newState;
		}
	}


	public static class FastAccessArrayExtensions {

		public const int HasItemID = -1;
		
		public static void Invoke(this FastAccessArray<Action> list) {
            for(int i = 0; i < list.Count; i++) {
                if(list.state[i] == HasItemID) list[i].Invoke();
            }
        }

        public static void Invoke<T1>(this FastAccessArray<Action<T1>> list, T1 arg1) {
            for(int i = 0; i < list.Count; i++) {
                if(list.state[i] == HasItemID) list[i].Invoke(arg1);
            }
        }

        public static void Invoke<T1, T2>(this FastAccessArray<Action<T1, T2>> list, T1 arg1, T2 arg2) {
            for(int i = 0; i < list.Count; i++) {
                if(list.state[i] == HasItemID) list[i].Invoke(arg1, arg2);
            }
        }

        public static void Invoke<T1, T2, T3>(this FastAccessArray<Action<T1, T2, T3>> list, T1 arg1, T2 arg2, T3 arg3) {
            for(int i = list.Count - 1; i >= 0; i--) {
                if(list.state[i] == HasItemID) list[i].Invoke(arg1, arg2, arg3);
            }
        }

        public static void Invoke<T1, T2, T3, T4>(this FastAccessArray<Action<T1, T2, T3, T4>> list, T1 arg1, T2 arg2, T3 arg3, T4 arg4) {
            for(int i = 0; i < list.Count; i++) {
                if(list.state[i] == HasItemID) list[i].Invoke(arg1, arg2, arg3, arg4);
            }
        }
    }
}
