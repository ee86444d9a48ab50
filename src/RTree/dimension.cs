/*
 * Holds a float max/min pair; as struct fields, both default to 0.
 */
using UnityEngine;

namespace RTree
{
    public struct dimension
    {
        public float max;
        public float min;
    }
}
