/*
 * An immutable pairing of a position and a rotation. forward is the rotation applied to the +z
 * axis.
 */
using UnityEngine;

namespace meldefen.Formations
{
    public struct FormationPoint
    {
        public Vector3 position { get; private set; }
        public Quaternion rotation { get; private set; }

        public Vector3 forward => rotation * Vector3.forward;

        public FormationPoint(Vector3 position, Quaternion rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }
    }
}
