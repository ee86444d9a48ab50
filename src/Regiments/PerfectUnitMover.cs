/*
 * Mover that places a unit exactly on its formation slot and copies the guide mover's rotation,
 * ignoring move targets. Each update takes the slot from PlatoonAnchors by index and the rotation
 * from the guide, and IsDone follows the guide.
 */
using meldefen.Regiments.Platoons;
using UnityEngine;

namespace meldefen.Regiments
{
    public class PerfectUnitMover : IMover
    {
        public Vector3 position;
        public Vector3 forward;
        public Quaternion rotation;

        protected StandardMover guide;
        protected PlatoonAnchors anchor;
        protected int index;

        #region Lazy Getter Funcs For Animation
        public Vector3 GetPosition() { return position; }
        public Quaternion GetRotation() { return rotation; }
        public Vector3 GetForward() { return forward; }
        #endregion

        public PerfectUnitMover(StandardMover guide, PlatoonAnchors anchor, int index)
        {
            this.guide = guide;
            this.anchor = anchor;
            this.index = index;
            position = anchor.GetFormationPoint(index).position;
            forward = rotation * Vector3.forward;
        }

        public virtual bool IsDone { get { return guide.IsDone; } }

        public virtual void OnUpdate()
        {
            // Forward is computed before RotationUpdate, so it reflects the rotation from the
            // previous update.
            forward = rotation * Vector3.forward;
            RotationUpdate();
            MoveUpdate();
        }

        protected virtual void MoveUpdate()
        {
            position = anchor.GetFormationPoint(index).position;
        }

        protected virtual void RotationUpdate()
        {
            rotation = guide.rotation;
        }

        /// <summary>
        /// Targets are ignored; movement comes only from the anchor and the guide.
        /// </summary>
        public void SetMoverTarget(MoverTarget moveTarget) { }

        public virtual void Teleport(Vector3 pos)
        {
            // MoveUpdate replaces this with the formation point on the next update.
            position = pos;
        }

        public virtual void Teleport(Vector3 pos, Quaternion rot)
        {
            position = pos;
            rotation = rot._Y();
        }

        public void OnDestroy() { }
    }
}
