/*
 * Moves a helicopter unit each frame. The horizontal position comes from a per-unit offset mover
 * that follows the platoon's mover. The altitude approaches a terrain-relative target height with
 * limited vertical speed and acceleration, and the target height depends on whether the platoon is
 * dropping off carried troops or supplies. While the platoon is visible to the player, a coroutine
 * keeps applying map damage under the helo.
 */
using System.Collections;
using System.Collections.Generic;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Platoons.Modules;
using UnityEngine;

namespace meldefen.Regiments.Units {
    public class UnitHeloMovementController : UnitMovementController {
        #region HelperClasses
        // Mostly to gather all the cached values together
        public HeloOffsetPerfectMover mover { get; protected set; }
        #endregion
        
        #region Fields
        private MapDamageData mapDmgData;
        
        /// <summary>
        /// altitude is the current height in world units, and altChangeVel is its vertical speed,
        /// which DoAccelMove updates through its ref parameter.
        /// </summary>
        private float altitude, altChangeVel;
        private const float altChangeAcc = 5f;
        private const float maxVel = 15f;

        private PlatoonCarryModule carryModule;
        private PlatoonSupplyModule supplyModule;
        /// <summary>
        /// These flags are set once in Init, so UpdateTransform can test a bool each frame instead
        /// of comparing module references.
        /// </summary>
        private bool hasSupplyModule;
        private bool hasCarryModule;
        
        #endregion

        public override void Init()
        {
            base.Init();

            // The unit's index in the platoon selects its own offset from the platoon's mover.
            // Teleport aligns the mover with the pose the unit was spawned at.
            mover = new HeloOffsetPerfectMover(platoon.movement.mover, platoon.anchor, unit.indexInPlt);
            mover.Teleport(position, rotation);
            
            carryModule = platoon.GetComponent<PlatoonCarryModule>();
            hasCarryModule = carryModule != null;
            supplyModule = platoon.GetComponent<PlatoonSupplyModule>();
            hasSupplyModule = supplyModule != null;
            
            // Helo altitude is 8m above terrain
            altitude = MapHeightQueries.GetCoarseHeightAt(position) + 8f;
            
            mapDmgData = new MapDamageData(
                new MapDamageValues(0, 0, 0, 0.7f), 
                75,
                false, false,
                false, false);
            mapDmgData.useFlatValue = false;
            
            // Started once here, and it only ends when Unity stops coroutines on this component.
            StartCoroutine(MapDmgCoroutine());
        }
        
        #region Update stuff
        protected virtual void Update()
        {
            // Velocity is taken from the platoon mover's speed and direction, not from this unit's
            // own displacement.
            velocity = platoon.movement.mover.actualSpeed * platoon.movement.mover.dirToMoveTarget;
            
            UpdateTransform();
        }

        public override void UpdateTransform(bool forceRecast = false)
        {
            mover.OnUpdate();

            // The unit counts as moving until its offset mover reports done.
            isMoving = !mover.IsDone;
			
            float terrainHeight = MapHeightQueries.GetCoarseHeightAt(mover.cleanPos);
            
            // Dropoff means a carrier platoon is unloading, or a supply platoon is in any state
            // other than Mobile.
            bool prtCarrierDropoff = hasCarryModule && carryModule.state == PlatoonCarryModule.eState.Unloading;
            bool supplyHeloDropoff = hasSupplyModule && (supplyModule.state != PlatoonSupplyModule.eState.Mobile);

            // Dropping off flies at 3 above the terrain, and otherwise refit-capable platoons fly
            // at 8. All other platoons fly at treetop level.
            float intendedHeight = (prtCarrierDropoff || platoon.refit.isRefitCapable) | supplyHeloDropoff
                ? (prtCarrierDropoff | supplyHeloDropoff ? 3f : 8f)
                : GLOBALS.TREETOP_FLY_LEVEL;
            
            float targetHeight = terrainHeight + intendedHeight;

            // During dropoff, both the vertical speed limit and the vertical acceleration are
            // multiplied by 12, so the helo drops quickly to its low dropoff height.
            float currMaxVel = maxVel * (prtCarrierDropoff | supplyHeloDropoff ? 12f : 1f);
            float currAcc = altChangeAcc * (prtCarrierDropoff | supplyHeloDropoff ? 12f : 1f);
            
            altitude = WPUtils.DoAccelMove(altitude, targetHeight, currMaxVel, ref altChangeVel, currAcc);
            // The spread of the formation offset shrinks with flight height: Lerp clamps its
            // parameter, so at treetop level the ratio is about 1.67 and is clamped to 1, giving
            // 7. At a height near zero it gives 7 × 0.15 = 1.05.
            mover.sphericOffset.maxOffset = 7f * Mathf.Lerp(0.15f, 1f, intendedHeight/(GLOBALS.TREETOP_FLY_LEVEL*0.6f));
            
            // The horizontal position comes from the mover and the height from the smoothed
            // altitude, plus the formation offset. The root is kept at identity rotation.
            mainTransform.position = mover.cleanPos._XZ() + altitude * Vector3.up + mover.offset;
            mainTransform.rotation = Quaternion.identity;
        }
        #endregion
        
        IEnumerator MapDmgCoroutine() {
            var wfs = new WaitForSeconds(0.033f);
            while(true) {
                // Damage is applied about 30 times a second, and only while the platoon is visible
                // to the player.
                if(platoon.IsVisibleToPlr()) {
                    MapDamageManager.active.ApplyMapDamage(position, mapDmgData);
                }

                yield return wfs;
            }
        }

        #region Path & Termination Stuff
        // Not used
        public override void SetPath(List<Vector3> pltPath, Quaternion formationRot, Quaternion endRotation) { }
        /// <summary>
        /// Both are empty because this unit's movement comes entirely from the platoon mover.
        /// </summary>
        public override void HardStop() { }
        public override void EndMovement() { }
        #endregion
    }
}
