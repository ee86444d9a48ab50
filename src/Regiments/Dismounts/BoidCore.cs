/*
 * Holds the per-figure state of a dismounted soldier and runs its frame logic. Update copies unit,
 * platoon and target information into the BoidUpdateData and adds a slow random drift along the
 * unit's forward axis. It then sets the trench height offset and runs, in order: height sampling,
 * target expiry, mount progress and the visibility check. Last, it updates the anims and draw
 * parts, which read this frame's shouldRender. eBoidState tracks Active, Mounted and Dead.
 * eMovState tracks mounting, which Mount and Dismount drive. The figure also serves as an
 * individual target, reporting its data position and zero velocity.
 */
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Units;
using meldefen.Regiments.Units.WeaponSystems;
using System.Collections.Generic;
using Unity.Jobs;
using Unity.Mathematics;
using UnityEngine;

namespace meldefen.Regiments.Dismounts
{
    public class BoidCore : BoidBase, IIndividualTarget
    {
        //////-------------------------------  INTERNAL PARAMETERS
        public enum eBoidState
        {
            Active, Mounted, Dead
        }
        public enum eMovState
        {
            Inactive, Mounting, Dismounted
        }

        public BoidSquad squad = null;
        public int index;
        public eBoidState state;
        public eMovState movState;

        public eBoidWpnAnimType animType;

        /// <summary>
        /// These weapons are filled by BoidConstructor.AddWeapons and released in OnDestroy.
        /// </summary>
        public List<BoidWeapon> weapons;
        public UnitBoidParameters parameters;

        public ITargetable target;
        public Vector3 velocity => Vector3.zero;
        public bool isValidAsIndividual => state == eBoidState.Active;
        public eIndivTargetSubtype subtype => eIndivTargetSubtype.Soft;
        /// <summary>
        /// The explicit interface member reports the simulated data position.
        /// </summary>
        Vector3 IIndividualTarget.position => data.position;

        public BoidUpdateData data;

        /// <summary>
        /// RenderCheck writes this near the end of each Update. The anims and draw parts read it in
        /// the same pass, and the trench offset step reads it on the next Update.
        /// </summary>
        public bool shouldRender = false;
        public bool isCloseToCam;

        //---------//
        float alignmentTimeLeft;
        /// <summary>
        /// The 0.1 value is the height refresh interval. UpdateMouting also reuses it as the
        /// distance threshold that counts the figure as moving.
        /// </summary>
        const float alignmentTimePeriod = 0.1f;

        /// <summary>
        /// A target is dropped 5 s after the last SetFaceTarget.
        /// </summary>
        float targetClearTimeLeft;
        const float targetClearPeriod = 5f;

        /// <summary>
        /// A Mounting figure becomes Mounted once distToMovePos is at most 2.5.
        /// </summary>
        const float mountDistance = 2.5f;

        //---------//
        const float moveNoiseMin = -1.5f;
        /// <summary>
        /// The noise is a random multiple of the unit's forward vector between -1.5 and 1.5.
        /// </summary>
        const float moveNoiseMax = 1.5f;
        const float fluctPeriod = 5f;
        /// <summary>
        /// This value eases toward targetMoveNoise while the platoon moves faster than 1.
        /// </summary>
        Vector3 curMoveNoise;
        Vector3 targetMoveNoise;
        float fluctTimeRemaining;

        //---------//
        int updCounter;

        //---------//
        protected static readonly Unity.Profiling.ProfilerMarker marker1 = new Unity.Profiling.ProfilerMarker("BoidCore.DataUpdates");
        protected static readonly Unity.Profiling.ProfilerMarker marker2 = new Unity.Profiling.ProfilerMarker("BoidCore.CoreUpdates");
        protected static readonly Unity.Profiling.ProfilerMarker marker3 = new Unity.Profiling.ProfilerMarker("BoidCore.ShouldRender");
        protected static readonly Unity.Profiling.ProfilerMarker marker4 = new Unity.Profiling.ProfilerMarker("BoidCore.Anims");
        protected static readonly Unity.Profiling.ProfilerMarker marker5 = new Unity.Profiling.ProfilerMarker("BoidCore.Draw");
        Camera mainCam;

        //---------//
        public int updateManagerID = -1;

        //-------------------------------- INIT
        ReversibleStdMover pltMover;
        PlatoonTrench pltTrench;

        bool isVehicleless;

        /// <summary>
        /// The caller must set platoon and unit beforehand. formPositions must already contain
        /// index, so MakeFormation has to run first. A random start on the fluctuation timer keeps
        /// figures from picking new noise in the same frame. The ModeChanged subscription is
        /// removed in OnDestroy.
        /// </summary>
        public void Init(BoidSquad squad, UnitBoidParameters parameters, eBoidWpnAnimType animType, int index)
        {
            this.parameters = parameters;
            this.isVehicleless = squad.unit.platoon.parameters.isOnlyDismounts;

            this.data = new BoidUpdateData();
            this.squad = squad;
            this.index = index;
            this.data.inSquadPos = squad.formPositions[index];            
            fluctTimeRemaining = UnityEngine.Random.Range(0f, fluctPeriod);
            this.data.moveNoise = 0;
            this.data.maxSpeed = platoon.parameters.unitParameters.movementRig.maxSpeed;
            this.animType = animType;
            mainCam = CameraMarkerManager.GetCamera(eCameraMarkers.Main);
            
            platoon.events.ModeChanged += OnModeChange;
            InitCachedPositions();
                        
            // InitCachedPositions ran while data.height was still 0, so deployPos had y = 0 when
            // the coarse height was sampled there.
            this.data.height = this.data.targetHeight = MapHeightQueries.GetCoarseHeightAt(this.data.deployPos);
            targetClearTimeLeft = targetClearPeriod;

            pltMover = platoon.movement.mover;
            pltTrench = platoon.trench;
        }

        public void Init_ForBatchUpdates(GameObject model)
        {
            // Taking the ID modulo 5 spreads the every-fifth-update target refresh across figures.
            // Example: ID 7 gives a counter of 2, then Update steps it to 3, 4 and 0, so the first
            // refresh happens on the third Update.
            BoidUpdateManager.active.Register(this, model, out updateManagerID);
            updCounter = updateManagerID % 5;
        }

        /// <summary>
        /// The figure unhooks from events and the update manager first, then releases its weapons,
        /// then tears down its parts.
        /// </summary>
        public void OnDestroy()
        {
            platoon.events.ModeChanged -= OnModeChange;
            BoidUpdateManager.active.Unregister(updateManagerID);
            for (int i = 0; i < weapons.Count; i++)
            {
                weapons[i].Release();
            }
            anims.OnDestroy();
            animator.ClearDrawController();
            draw.OnDestroy();
            trench.OnDestroy();
        }

        /// <summary>
        /// A corpse is spawned only for a non-silent death of an Active figure, so a Mounted or
        /// already dead figure leaves none. The state becomes Dead in every case. A non-silent
        /// death also snaps the figure to the unit's pose and refreshes its drawing.
        /// </summary>
        public void OnDeath(bool isSilent)
        {
            if (!isSilent && state == eBoidState.Active)
            {
                DeadBoidController.SpawnDeadBoid(this);
            }
            this.state = eBoidState.Dead;
            this.trench.OnDeactivate();
            if (!isSilent)
            {
                SetPosRot(unit.position, unit.rotation);
                draw.Update();
            }
        }

        //------------------------------- UPDATE
        public void Update()
        {
            data.isDeployed = state == eBoidState.Active;
            data.isMounting = movState == eMovState.Mounting;

            // The target is refreshed only on every fifth Update. In between, data.targetPos keeps
            // its last value.
            updCounter = (updCounter + 1) % 5;
            if (updCounter == 0)
            {
                data.engagingTarget = NullChecks.isNotNull(target);
                data.targetPos = data.engagingTarget ? target.GetPosition() : Vector3.zero;
            }            

            data.trueDirToMoveTarget = pltMover.trueDirToMoveTarget;
            data.unitPos = unit.position;
            data.unitForward = unit.forward;


            // A new noise target is picked only when the timer has expired and the platoon speed
            // is above 1. At speed 1 or below, the noise jumps straight to the target. Otherwise
            // it eases by 0.8 times deltaTime per call; for example, with dt = 0.02 it closes 1.6%
            // of the gap.
            fluctTimeRemaining = Mathf.Max(0, fluctTimeRemaining - Time.deltaTime);
            float pltSpeed = platoon.movement.mover.actualSpeed;
            if (fluctTimeRemaining <= 0 && pltSpeed > 1f)
            {
                fluctTimeRemaining = UnityEngine.Random.Range(1f, fluctPeriod);
                targetMoveNoise = unit.forward * UnityEngine.Random.Range(moveNoiseMin, moveNoiseMax);
            }
            if (pltSpeed <= 1f)
            {
                this.curMoveNoise = targetMoveNoise;
            }
            else
            {
                this.curMoveNoise = Vector3.Lerp(curMoveNoise, targetMoveNoise, 0.8f * Time.deltaTime);
            }                        
            this.data.moveNoise = curMoveNoise;

            // This step uses shouldRender from the previous Update, because RenderCheck runs
            // later. The offset becomes -0.8 only when the platoon's trench is prepared, the
            // figure is within 0.33 of its move position, and anims has not disabled the offset.
            // An unrendered figure keeps its last offset.
            if (core.shouldRender)
            {
                if (pltTrench.state == eTrenchState.Prepared && core.data.distToMovePos < 0.33f && !anims.disableTrenchOffset)
                {
                    data.targetHeightOffset = -0.8f;
                }
                else
                {
                    data.targetHeightOffset = 0f;
                }                
            }


            // UpdateMouting sets isMoving before anims.Update reads it. RenderCheck runs before
            // the anims and draw parts, so they use this frame's visibility.
            UpdateHeight();
            UpdateTargetClear();
            UpdateMouting();
            RenderCheck(out shouldRender, out isCloseToCam);

            anims.Update();
            draw.Update();
        }
    

        //--------------- UPDATE HELPERS
        private void RenderCheck(out bool shouldRender, out bool isCloseToCam)
        {
            shouldRender = false;
            isCloseToCam = false;
            // Platoons made only of dismounts get a 1.5 times wider range. With LODMult = 1, the
            // cutoffs become a camera height of 600 and a distance of 525.
            float lodMult = GLOBALS.LODMult * (isVehicleless ? 1.5f : 1f);

            if (state != eBoidState.Active)
            {
                shouldRender = false;
                return;
            }
            Vector3 camPos = mainCam.transform.position;

            // The cutoff compares the camera's absolute world y, not its height above the terrain.
            if (camPos.y > 400f * lodMult)
            {
                shouldRender = false;
                return;
            }
            float camDist = camPos.DistTo(data.position);
            if (camDist > 350f * lodMult)
            {
                shouldRender = false;
                return;
            }
            if (camDist < 100)
            {
                // This flag is set before the presentation and identification checks, so it can be
                // true while shouldRender is false.
                isCloseToCam = true;
            }


            if (!platoon.presentation.shouldRender)
            {
                shouldRender = false;
                return;
            }

            // A platoon that has not been identified stays hidden unless the global override makes
            // all presentations visible.
            if (!platoon.isIdentified && !GLOBALOVERRIDES.ALL_PRESENTATIONS_VISIBLE)
            {
                shouldRender = false;
                return;
            }

            shouldRender = true;
        }

 
        //--------------------------- FUNCTIONAL
        public void InitCachedPositions()
        {
            // The offset inSquadPos is added in world axes, unrotated by the unit's rotation, and
            // y is set to the current data.height. loadPos lies 2 units behind the unit along its
            // forward axis.
            if (NullChecks.isNull(unit))
            {
                return;
            }
            data.deployPos = (unit.position + (Vector3)data.inSquadPos).CopySetY(data.height);
            data.loadPos = (unit.position - unit.forward * 2f);
        }

        /// <summary>
        /// The call is ignored unless the figure is Active or force is set. Setting distToMovePos
        /// to 5 puts the figure beyond mountDistance (2.5), so it cannot become Mounted until that
        /// distance is updated again.
        /// </summary>
        public void Mount(bool force = false)
        {
            if (!force && state != eBoidState.Active)
            {
                return;
            }
            movState = eMovState.Mounting;
            data.distToMovePos = 5f;
        }

        /// <summary>
        /// The call is ignored unless the figure is Mounted or force is set. Height is resampled at
        /// the current data position, and an instant height update is requested.
        /// </summary>
        public void Dismount(bool force = false)
        {
            if (!force && state != eBoidState.Mounted)
            {
                return;
            }
            core.state = eBoidState.Active;
            movState = eMovState.Dismounted;
            this.data.height = this.data.targetHeight = MapHeightQueries.GetCoarseHeightAt(data.position);
            data.needInstantHeightUpdate = true;
        }

        /// <summary>
        /// Position and target position are set together. Note that Update overwrites targetPos
        /// with the target's position, or zero, on every fifth call.
        /// </summary>
        public void SetPosRot(Vector3 pos, Quaternion rot)
        {
            this.data.targetPos = pos;
            this.data.position = pos;
            this.data.rotation = rot;
        }

        /// <summary>
        /// A null target is accepted. Either way, the 5 s clear timer restarts.
        /// </summary>
        public void SetFaceTarget(ITargetable target)
        {
            this.target = target;
            targetClearTimeLeft = targetClearPeriod;
        }
        /// <summary>
        /// The timer runs on scaled time. When it expires, the target is cleared and the timer
        /// restarts, even if no target was set.
        /// </summary>
        private void UpdateTargetClear()
        {
            if (targetClearTimeLeft > 0f)
            {
                targetClearTimeLeft -= Time.deltaTime;
                return;
            }
            targetClearTimeLeft = targetClearPeriod;
            target = null;
        }
        /// <summary>
        /// A figure that is not Active is forced to Inactive and not moving. A figure counts as
        /// moving when it is more than 0.1 from its move position or the platoon speed is above
        /// 0.2.
        /// </summary>
        private void UpdateMouting()
        {
            if (state != eBoidState.Active)
            {
                movState = eMovState.Inactive;
                this.data.isMoving = false;
                return;
            }
            this.data.isMoving = this.data.distToMovePos > alignmentTimePeriod || pltMover.actualSpeed > 0.2f;
            if (movState == eMovState.Mounting && this.data.distToMovePos <= mountDistance)
            {
                core.state = eBoidState.Mounted;
            }
        }
        /// <summary>
        /// Unscaled time keeps the sampling going while the game is paused. The ±0.025 jitter makes
        /// each interval 0.075 to 0.125 s. The precise height query is used only for a figure that
        /// is rendered and close to the camera; all others use the coarse query.
        /// </summary>
        private void UpdateHeight()
        {
            if (core.state != eBoidState.Active)
            {
                return;
            }
            if (alignmentTimeLeft > 0)
            {
                alignmentTimeLeft -= Time.unscaledDeltaTime;
                return;
            }
            alignmentTimeLeft = alignmentTimePeriod + UnityEngine.Random.Range(-0.025f, 0.025f);
            if (shouldRender && isCloseToCam)
            {
                this.data.targetHeight = MapHeightQueries.GetHeightAt(this.data.position);
            }
            else
            {
                this.data.targetHeight = MapHeightQueries.GetCoarseHeightAt(this.data.position);
            }
        }


        //-------------- EVENT LISTENERS
        protected void OnModeChange(ePltMode mode)
        {
            InitCachedPositions();
            Update();
            alignmentTimeLeft = 0f;
        }

    }
}
