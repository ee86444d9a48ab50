/*
 * Abstract base for a unit's movement controller. Subclasses report velocity and whether the unit
 * is moving, accept path and stop calls, and write the unit transform in UpdateTransform. The
 * forceRecast flag lets callers ask for the ground to be sampled again right away.
 */
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.Units
{
    public abstract class UnitMovementController : UnitBaseClass
    {
        public Vector3 velocity { get; protected set; }
        public bool isMoving { get; protected set; }

        public abstract void SetPath(List<Vector3> pltPath, Quaternion formationRot, Quaternion endRotation);
        public abstract void HardStop();
        public abstract void EndMovement();

        public abstract void UpdateTransform(bool forceRecast);
    }
}
