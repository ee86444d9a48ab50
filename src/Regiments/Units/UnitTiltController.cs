/*
 * Samples the ground under a unit and smooths the resulting height and surface normal into a tilt
 * rotation that movement controllers read. A coroutine recasts every frame, using precise raycasts
 * for visible, high level of detail platoons and coarse height queries otherwise. UpdateValues,
 * called by the owner each frame, eases height and normal toward the last sample, or snaps to it
 * when forced.
 */
using System.Collections;
using UnityEngine;
using meldefen.Regiments.Platoons;
namespace meldefen.Regiments.Units
{
    public class UnitTiltController : MonoBehaviour
    {
        protected RaycastHit _hit;
        protected Vector3 hitNormal;
        protected float hitHeight;

        public Quaternion tilt { get; protected set; }
        public Vector3 curNormal { get; protected set; }
        public float curHeight { get; protected set; }

        UnitCore unit;
        PlatoonCore platoon;


        /// <summary>
        /// True while the platoon is visible and at high level of detail; coarse casts are used
        /// when it is false.
        /// </summary>
        bool isHighPrecision;

        public void Init(UnitCore unit)
        {
            this.unit = unit;
            platoon = unit.platoon;

            curNormal = Vector3.up;
            // A forced precise cast followed by a forced update makes the first values match the
            // ground exactly.
            Recast(unit.position, true);
            UpdateValues(unit.position, true);

            StartCoroutine(CastUpdate());
        }


        public void UpdateValues(Vector3 pos, bool forceRecast)
        {
            if (forceRecast)
            {
                Recast(pos, true);
            }

            UpdateTilt(forceRecast);
        }

        private void UpdateTilt(bool forceRecast)
        {
            // Height moves at up to 5 units per second, and the normal closes 4 × deltaTime of the
            // gap each frame.
            curHeight = forceRecast ? hitHeight : Mathf.MoveTowards(curHeight, hitHeight, Time.deltaTime * 5);
            curNormal = forceRecast ? hitNormal : Vector3.Lerp(curNormal, hitNormal, 4 * Time.deltaTime);

            // Rotates world up onto the smoothed normal; on flat ground this is identity.
            tilt = Quaternion.FromToRotation(Vector3.up, curNormal);
        }

        IEnumerator CastUpdate()
        {
            while (true)
            {
                bool isHighLOD = platoon.IsVisibleToPlr() && platoon.isHighLOD;
                // True only on the frame precision switches on, so values snap instead of easing
                // from a stale normal.
                bool changed = !isHighPrecision && isHighLOD;
                isHighPrecision = isHighLOD;
                Recast(unit.position);
                if (changed)
                    UpdateTilt(true);
                yield return null;
            }
        }

        void Recast(Vector3 pos, bool forcePrecise = false)
        {
            if (forcePrecise || isHighPrecision)
            {
                MapHeightQueries.GetAlignedPosition(pos, out _hit);
                hitNormal = _hit.normal;
                hitHeight = _hit.point.y;
            }
            else
            {
                // A coarse cast updates only the height; hitNormal keeps the last precise normal.
                hitHeight = MapHeightQueries.GetCoarseAlignedPosition(pos, false).y;
            }
        }
    }
}
