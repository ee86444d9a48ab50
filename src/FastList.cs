/*
 * Keeps items of reference type in an array of reusable slots, with a dictionary mapping each item
 * to its slot and a stack of free slot indices. Add pops a free index and fills that slot, and
 * Remove clears the slot and pushes the index back, so slots are reused and items never shift
 * position.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using System;

namespace meldefen
{
    [System.Serializable]
    public class FastList<T> where T : class
    {
        public Dictionary<T, int> dict;
        public ArrElement[] array;
        public Stack<int> freeIndices;

        public int capacity;
        public int occupied;


        public FastList(int capacity)
        {
            this.capacity = capacity;
            this.dict = new Dictionary<T, int>(capacity);
            this.array = new ArrElement[capacity];
            for (int a = 0; a < capacity; a++)
            {
                array[a] = new ArrElement();
            }
            this.freeIndices = new Stack<int>(capacity);
            // Indices are pushed in ascending order, so the first Add takes the highest slot.
            for (int i = 0; i < capacity; i++)
            {
                freeIndices.Push(i);
            }
        }

        public FastList() : this(50) { }

        public void Add(T item)
        {
            occupied++;
            // Growth happens when the count reaches capacity, one slot early. With capacity 50,
            // the 50th Add doubles capacity to 100 and pushes 50..99, so that item lands in slot
            // 99.
            if (occupied >= capacity)
            {
                int older_capacity = this.capacity;
                this.capacity *= 2;
                var newarr = this.array.Clone() as ArrElement[];
                this.array = new ArrElement[capacity];
                newarr.CopyTo(this.array, 0);

                for (int a = older_capacity; a < capacity; a++)
                {
                    array[a] = new ArrElement();
                }
                for (int i = older_capacity; i < capacity; i++)
                {
                    freeIndices.Push(i);
                }
            }

            int index = freeIndices.Pop();
            // Adding an item that is already present, or a null item, throws here.
            dict.Add(item, index);
            this.array[index].item = item;
            this.array[index].isOccupied = true;
        }

        public void Remove(T item)
        {
            int idx;
            // Removing an item that is not in the list does nothing.
            if(dict.TryGetValue(item, out idx))
            {
                occupied--;
                freeIndices.Push(idx);
                this.array[idx].item = null;
                this.array[idx].isOccupied = false;

                dict.Remove(item);
            }
        }
        public void Clear()
        {
            occupied = 0;
            
            dict.Clear();
            
            // Clear keeps the grown capacity and the existing slot objects, empties each slot and
            // refills the stack.
            freeIndices.Clear();
            for (int i = 0; i < capacity; i++)
            {
                freeIndices.Push(i);
            }
            for (int i = 0; i < capacity; i++)
            {
                array[i].isOccupied = false;
                array[i].item = null;
            }
        }
        [System.Serializable]
        public class ArrElement
        {
            public bool isOccupied;
            public T item;

            public ArrElement()
            {
                this.isOccupied = false;
                this.item = null;
            }
        }
    }
}
