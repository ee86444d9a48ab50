/*
 * Holds a fixed distribution size given at construction and always reports a random scale of 1.
 */
using UnityEngine;

namespace meldefen.Mapping.PropAreaConstruction
{
    public class BasicDistributable : IDistributable
    {
        public Vector3 distribSize { get; }
        public float randomScale => 1;

        public BasicDistributable(Vector3 distribSize)
        {
            this.distribSize = distribSize;
        }
    }
}
