/*
 * Holds delegates in a fixed array of slots, so they can be added and removed in constant time and
 * invoked without allocation. A dictionary maps each item to its slot, a stack hands out free slot
 * indices, and each slot records whether it is occupied. The + and - operators change and return
 * the same instance, so += and -= work. The Invoke extensions walk every slot from the highest
 * index down and call only the occupied ones.
 */
using System;
using System.Collections.Generic;

namespace meldefen {

	/// <summary>
	/// Lightweight and fast event collection with O(1) add and remove.
	/// Avoid making locks of EventLists because this class is not thread safe.
	/// </summary>
	/// <typeparam name="T">Usually type of Action delegates</typeparam>
	public class EventList<T> where T : class {

		// members
		public Dictionary<T, int> dict;
		public ArrElement[] array;
		public Stack<int> freeIndices;

		public int capacity { get; protected set; }
		public int occupied { get; protected set; }

		/// <summary>
		/// Count is the slot capacity, not the number of items, so the Invoke loops cover every
		/// slot.
		/// </summary>
		public int Count { get { return this.capacity; } }


		public EventList(int capacity) {
			this.capacity = capacity;
			this.dict = new Dictionary<T, int>(capacity);

			this.array = new ArrElement[capacity];
			for(int i = 0; i < capacity; i++) {
				this.array[i] = new ArrElement();
			}

			this.freeIndices = new Stack<int>(capacity);
			for(int i = 0; i < capacity; i++) {
				// Indices are pushed in ascending order, so the first item lands in the last slot.
				// Because Invoke runs downward, items are called in the order they were added
				// until removals or growth hand out other slots.
				this.freeIndices.Push(i);
			}
		}

		public EventList() : this(50) { }

		protected void Add(T item) {
			this.occupied++;

			/// handle if capacity is reached
			if(this.occupied >= this.capacity) {

				int prevCapacity = this.capacity;
				this.capacity *= 2;

				var newArr = (ArrElement[])this.array.Clone();
				this.array = new ArrElement[this.capacity];
				// The existing ArrElement objects carry over, so occupied slots keep their indices
				// and the dictionary stays valid.
				newArr.CopyTo(this.array, 0);

				/// allocate new ArrElements
				for(int i = prevCapacity; i < this.capacity; i++) {
					this.array[i] = new ArrElement();
				}

				/// push indices
				for(int i = prevCapacity; i < this.capacity; i++) {
					this.freeIndices.Push(i);
				}
			}

			/// get index in array
			int index = this.freeIndices.Pop();

			/// add to dict 
			this.dict.Add(item, index);

			/// set value then inject into array
			this.array[index].item = item;
			this.array[index].isOccupied = true;
		}


		protected void Remove(T item) {
			int index;
			// Removing an item that is not present does nothing.
			if(this.dict.TryGetValue(item, out index)) {
				this.occupied--;
				this.freeIndices.Push(index);
				this.array[index].item = null;
				this.array[index].isOccupied = false;
				this.dict.Remove(item);
			}
		}


		/// <summary>
		/// Capacity stays as grown, and every slot is freed and handed out again from the stack.
		/// </summary>
		public void Clear() {
			this.occupied = 0;
			this.dict.Clear();
			this.freeIndices.Clear();

			for(int i = 0; i < this.capacity; i++) {
				this.freeIndices.Push(i);
			}

			for(int i = 0; i < this.capacity; i++) {
				this.array[i].isOccupied = false;
				this.array[i].item = null;
			}
		}


		public static EventList<T> operator +(EventList<T> collection, T b) {
			collection.Add(b);
			return collection;
		}

		public static EventList<T> operator -(EventList<T> list, T b) {
			list.Remove(b);
			return list;
		}


		// data store
		public class ArrElement {
			public bool isOccupied;
			public T item;

			public ArrElement() {
				this.isOccupied = false;
				this.item = null;
			}
		}
	}


	public static class EventListExtensions {

		public static void Invoke(this EventList<Action> list) {
			for(int i = list.Count - 1; i >= 0; i--) {
				if(list.array[i].isOccupied) list.array[i].item.Invoke();
			}
		}

		public static void Invoke<T1>(this EventList<Action<T1>> list, T1 arg1) {
			for(int i = list.Count - 1; i >= 0; i--) {
				if(list.array[i].isOccupied) list.array[i].item.Invoke(arg1);
			}
		}

		public static void Invoke<T1, T2>(this EventList<Action<T1, T2>> list, T1 arg1, T2 arg2) {
			for(int i = list.Count - 1; i >= 0; i--) {
				if(list.array[i].isOccupied) list.array[i].item.Invoke(arg1, arg2);
			}
		}

		public static void Invoke<T1, T2, T3>(this EventList<Action<T1, T2, T3>> list, T1 arg1, T2 arg2, T3 arg3) {
			for(int i = list.Count - 1; i >= 0; i--) {
				if(list.array[i].isOccupied) list.array[i].item.Invoke(arg1, arg2, arg3);
			}
		}

		public static void Invoke<T1, T2, T3, T4>(this EventList<Action<T1, T2, T3, T4>> list, T1 arg1, T2 arg2, T3 arg3, T4 arg4) {
			for(int i = list.Count - 1; i >= 0; i--) {
				if(list.array[i].isOccupied) list.array[i].item.Invoke(arg1, arg2, arg3, arg4);
			}
		}
	}
}
