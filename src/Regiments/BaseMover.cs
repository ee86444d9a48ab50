/*
 * Holds shared mover state: pose, current target and values derived from that target each frame.
 * OnUpdate recomputes forward from rotation, then the direction, rotation, horizontal distance and
 * angle to the target, in that order, because the rotation and angle read the freshly computed
 * direction. Subclasses override the Get methods to change these values and extend OnUpdate for
 * motion. SubscribeToGlobalUpdates and OnDestroy add and remove OnUpdate on MBUpdateManager.
 */
namespace meldefen.Regiments
{
    using UnityEngine;

    public abstract class BaseMover
    {
        public Vector3 position;
        public Vector3 forward;
        public Quaternion rotation;
        public MoverTarget moveTarget;

        public Vector3 dirToMoveTarget;
        public Quaternion rotToMoveTarget;
        public float distanceToMoveTarget;
        public float angleToMoveTarget;

        #region Lazy Getter Funcs For Animation
        public Vector3 GetPosition()
        {
            return position;
        }
        public Quaternion GetRotation()
        {
            return rotation;
        }
        public Vector3 GetForward()
        {
            return forward;
        }
        #endregion

        /// <summary>
        /// Starts at identity, so forward begins as Vector3.forward.
        /// </summary>
        protected BaseMover()
        {
            rotation = Quaternion.identity;
            forward = rotation * Vector3.forward;
        }

        #region MoveTarget

        public virtual void SetMoverTarget(MoverTarget moveTarget)
        {
            this.moveTarget = moveTarget;
        }

        public virtual void Stop()
        {
            // Empty clears both hasPoint and hasRot, so later updates use the forward fallback and
            // a zero distance.
            moveTarget = MoverTarget.Empty;
        }

        #endregion

        #region "Target Based" Private Property Calcuations

        protected virtual Vector3 GetDirectionToMoveTarget()
        {
            // Without a point the direction falls back to forward._XZ().
            if (!moveTarget.hasPoint)
            {
                return forward._XZ();
            }
            // When the target sits at the same horizontal spot, normalizing the zero vector gives
            // zero.
            return (moveTarget.point._XZ() - position._XZ()).normalized;
        }

        protected virtual Quaternion GetRotationToMoveTarget()
        {
            return dirToMoveTarget.LookRotation();
        }

        protected virtual float GetDistanceToMoveTarget()
        {
            if (!moveTarget.hasPoint)
            {
                return 0;
            }
            return moveTarget.point.HorizontalDistance(position);
        }

        protected virtual float GetAngleToMoveTarget()
        {
            // Reads dirToMoveTarget, so it must run after GetDirectionToMoveTarget in OnUpdate.
            return forward.HorizontalAngle(dirToMoveTarget);
        }

        #endregion

        #region MBUpdate

        public virtual void OnStart()
        {
        }

        public virtual void SubscribeToGlobalUpdates()
        {
            MBUpdateManager.active.Subscribe(OnUpdate);
        }

        public virtual void OnUpdate()
        {
            //USED BY ALL
            forward = rotation * Vector3.forward;
            dirToMoveTarget = GetDirectionToMoveTarget();
            rotToMoveTarget = GetRotationToMoveTarget();
            distanceToMoveTarget = GetDistanceToMoveTarget();
            angleToMoveTarget = GetAngleToMoveTarget();
        }

        public virtual void OnDestroy()
        {
            MBUpdateManager.active.Unsubscribe(OnUpdate);
        }

        #endregion

        #region Gizmos

        public virtual void OnDrawGizmos()
        {
            Visualizer.primitives(eVisType.Gizmo).Ray(position, forward * 5, Color.green);
            Visualizer.primitives(eVisType.Gizmo).Circle(position, Color.green, 1f);

            if (moveTarget.hasPoint)
            {
                Visualizer.primitives(eVisType.Gizmo).Point(moveTarget.point, Color.magenta, 2f);
            }

            if (moveTarget.hasRot)
            {
                // The target-rotation ray starts at the target point when one exists, otherwise at
                // the mover.
                Visualizer.primitives(eVisType.Gizmo).Ray(moveTarget.hasPoint ? moveTarget.point : position, moveTarget.rot * (Vector3.forward * 5), Color.magenta);
            }
        }
        #endregion

        #region Teleportation

        public virtual void Teleport(Vector3 pos)
        {
            // Position passes through MapHeightQueries.GetAlignedPosition rather than being taken
            // as given; the rotation overload also keeps only rotation._Y().
            position = MapHeightQueries.GetAlignedPosition(pos, false);
        }

        public virtual void Teleport(Vector3 pos, Quaternion rotation)
        {
            position = MapHeightQueries.GetAlignedPosition(pos, false);
            this.rotation = rotation._Y();
        }

        #endregion
    }
}
