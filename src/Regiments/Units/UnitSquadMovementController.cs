/*
 * Places infantry squad units each frame from a per-unit mover that follows the platoon's shared
 * mover and anchor. Height comes from a coarse map height query. Rotation is yaw only, with no
 * ground tilt.
 */
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.Units
{
    public class UnitSquadMovementController : UnitMovementController
    {
        public PerfectUnitMover mover { get; protected set; }

        public override void Init()
        {
            base.Init();
            // Built from the platoon mover and this unit's index in the platoon, then placed at
            // the current pose so the first update does not jump.
            mover = new PerfectUnitMover(platoon.movement.mover, platoon.anchor, unit.indexInPlt);
            mover.Teleport(position, rotation);
        }

        protected void Update()
        {
            UpdateTransform();
            // Copies the platoon mover's velocity, so all units in the platoon report the same
            // value.
            velocity = platoon.movement.mover.velocity;
        }

        /// <summary>
        /// The forceRecast flag is ignored here, because height is queried again every call.
        /// </summary>
        public override void UpdateTransform(bool forceRecast = false)
        {
            mover.OnUpdate();
            float height;
            height = MapHeightQueries.GetCoarseHeightAt(mover.position,false);

            isMoving = !mover.IsDone;

            mainTransform.position = new Vector3(mover.position.x, height, mover.position.z);
            mainTransform.rotation = QuaternionExtensions._Y(mover.rotation);
        }

        //not used
        public override void SetPath(List<Vector3> pltPath, Quaternion formationRot, Quaternion endRotation)
        {

        }

        public override void HardStop()
        {
        }
        public override void EndMovement()
        {
        }
    }
}
