/*
 * Records why traces stopped, keyed by position; the multi-dictionary allows several reasons at
 * one position.
 */
using System;
using UnityEngine;
using meldefen.Math3d;

namespace meldefen.Mapping.Markup.TensorShapes
{
    [Serializable]
    public class StreamlineTraceTerminations
    {
        public MultiDictionary<Vector3, string> dictionary;
        public StreamlineTraceTerminations()
        {
            this.dictionary = new MultiDictionary<Vector3, string>();
        }

        public void Add(Vector3 pos, string reason)
        {
            this.dictionary.Add(pos, reason);
        }
    }
}
