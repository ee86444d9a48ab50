/*
 * Moves a land unit along the path of a per-unit mover that follows the platoon's shared mover and
 * anchor. Each frame it advances that mover and sets the unit transform from the mover's ground
 * position and yaw. Height and ground tilt come from an added UnitTiltController. A coroutine also
 * applies trample map damage on a staggered schedule.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.Units
{
    public class UnitLandMovementController : UnitMovementController
    {
        public PerfectUnitMover mover { get; protected set; }
        private UnitTiltController tilt;
        private MapDamageData trampleData;

        /// <summary>
        /// Shared by every instance of this class; each new controller takes the next slot, so the
        /// 10th one gets 9 % 8 = 1.
        /// </summary>
        static int scheduleCounter;
        int scheduleId;
        const int scheduleMax = 8;

        public override void Init()
        {
            base.Init();
            // Staggers trample work across 8 frames so instances do not all hit the map damage
            // manager on the same frame.
            scheduleId = scheduleCounter++ % scheduleMax;

            mover = new PerfectUnitMover(platoon.movement.mover, platoon.anchor, unit.indexInPlt);
            // Starts the per-unit mover at the unit's current pose so the first update does not
            // jump.
            mover.Teleport(position, rotation);

            tilt = gameObject.AddComponent<UnitTiltController>();
            tilt.Init(unit);

            trampleData = new MapDamageData(new MapDamageValues(0, 1, 0, 1), 4, false, false, false, false);

            StartCoroutine(MapDmgCoroutine());
        }

        protected virtual void OnDestroy()
        {

        }
        protected void Update()
        {
            UpdateTransform();

            // Velocity is the platoon mover's, so every unit in the platoon reports the same
            // value.
            velocity = platoon.movement.mover.velocity;
        }

        public override void UpdateTransform(bool forceRecast = false)
        {
            mover.OnUpdate();
            tilt.UpdateValues(mover.position, forceRecast);

            isMoving = !mover.IsDone;

            mainTransform.position = new Vector3(mover.position.x, tilt.curHeight, mover.position.z);
            // Ground tilt is applied on top of the mover's yaw, so the unit faces its path while
            // leaning with the slope.
            mainTransform.rotation = tilt.tilt * QuaternionExtensions._Y(mover.rotation);
        }

        IEnumerator MapDmgCoroutine()
        {
            int curId = 0;
            while (true)
            {
                // A high level of detail platoon tramples every frame; otherwise each unit
                // tramples only on its own slot, once every 8 frames.
                if (curId == scheduleId || platoon.isHighLOD)
                {
                    // Damage is only applied while the player can see the platoon.
                    if (platoon.IsVisibleToPlr())
                        MapDamageManager.active.ApplyMapDamage(position, trampleData);
                }

                curId++;
                curId %= scheduleMax;

                yield return null;
            }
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
