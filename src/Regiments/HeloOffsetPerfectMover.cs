/*
 * Places a unit at its formation slot plus a drifting offset from HeloSphericalOffset, limited by
 * maxOffset. The rotation and the slot come from PerfectUnitMover. OnUpdate runs the base update
 * first, so position uses the offset from before this frame's sphericOffset.Update.
 */
using meldefen.Regiments.Platoons;
using UnityEngine;

namespace meldefen.Regiments
{
    public class HeloOffsetPerfectMover : PerfectUnitMover, IMover
    {
        public const float maxOffset = 7f;

        public HeloSphericalOffset sphericOffset { get; protected set; }

        public Vector3 cleanPos { get { return anchor.GetFormationPoint(index).position; } }
        public Vector3 offset { get { return sphericOffset.offset; } }

        public HeloOffsetPerfectMover(StandardMover guide, PlatoonAnchors anchor, int index) : base(guide, anchor, index)
        {
            sphericOffset = new HeloSphericalOffset(maxOffset, 0.75f, 4f);
            sphericOffset.accelRate = 1.0f;
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            sphericOffset.Update(Time.deltaTime);
        }

        protected override void MoveUpdate()
        {
            // Overwrites position every update, so a teleported position lasts only until the next
            // update.
            position = cleanPos + sphericOffset.offset;
        }

        public override void Teleport(Vector3 pos)
        {
            base.Teleport(pos);
            sphericOffset.Reset();
        }

        public override void Teleport(Vector3 pos, Quaternion rot)
        {
            base.Teleport(pos, rot);
            sphericOffset.Reset();
        }

        /// <summary>
        /// Draws the offset text, a forward ray and the offset point at the slot, plus a grey
        /// circle with radius sphericOffset.maxOffset.
        /// </summary>
        public void OnGizmos()
        {
            GizmoText.DrawText($"{sphericOffset.offset}", cleanPos, Color.green, 12, 14f);
            Visualizer.primitives(eVisType.Gizmo).Ray(cleanPos, forward * 2f, Color.green);
            Visualizer.primitives(eVisType.Gizmo).Point(cleanPos + sphericOffset.offset, Color.cyan, 1f);
            Visualizer.primitives(eVisType.Gizmo).Circle(cleanPos, Color.grey, sphericOffset.maxOffset);
        }
    }
}
