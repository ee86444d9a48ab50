/*
 * Seed point for tracing. Equality and hashing use only pos, so an original seed and a derived
 * seed at the same spot count as equal.
 */
using UnityEngine;

namespace meldefen.Mapping.Markup.TensorShapes
{
    public struct Seed
    {
        public bool     isOriginal;
        public Vector3  pos;

        public Seed(Vector3 pos, bool isOriginal)
        {
            this.isOriginal = isOriginal;
            this.pos = pos;
        }

        public override bool Equals(object obj)
        {
            if (this.GetType() != obj.GetType())
                return false;

            return this.pos.Equals(((Seed)obj).pos);
        }

        public override int GetHashCode()
        {
            return this.pos.GetHashCode();
        }
    }
}
