/*
 * Base class for map zones that change owner over time depending on which side has more troops
 * inside. On each scene update it adds up a capture value per side, picks the dominant side, and
 * then advances a four-state flag machine. In that machine captureProgress moves between 0 and 1
 * at a rate set only by captureTime. Ownership changes go through SetOwnership, which updates the
 * zone's allegiance and raises ZoneCapturedEvent, while the start of a capture or decapture raises
 * ZoneBeingCapturedEvent. Subclasses can override each step.
 */
using System;
using meldefen.Regiments.Platoons;
using UnityEngine;

namespace meldefen.Regiments.Zones
{
    public abstract class CapturableZone : GameplayZoneBase
    {
        /// <summary>
        /// isSilent is true only for changes made through ForceSetOwnership.
        /// </summary>
        public delegate void ZoneOwnershipChangedCallback(CapturableZone zone, eSides prevSide, eSides curSide, bool isSilent);
        
        public event ZoneOwnershipChangedCallback ZoneCapturedEvent;
        public event ZoneOwnershipChangedCallback ZoneBeingCapturedEvent;
        
        /// <summary>
        /// The time in seconds for captureProgress to travel the full 0 to 1 range. The default of
        /// 45 takes 45 seconds, however large the lead of the dominant side.
        /// </summary>
        public float captureTime = 45f;
        
        public enum eFlagStates
        {
            Neutral,
            Capturing,
            Decapturing,
            Captured
        }

        public eFlagStates state { get; protected set; }
        public eSides currentSide { get; protected set; }
        /// <summary>
        /// Per-side totals from GetCaptureValue, rebuilt on every update and clamped to the range 0
        /// to 3.
        /// </summary>
        protected float blueUnitValue;
        protected float redUnitValue;
        /// <summary>
        /// Holds the larger side's total, or 0 on a tie. In this class it is only written and shown
        /// in gizmos, and it does not change capture speed.
        /// </summary>
        protected float dominance;
        
        /// <summary>
        /// The base version accepts every side.
        /// </summary>
        public virtual bool IsCapturableBy(eSides side)
        {
            return true;
        }
        
        public eSides dominantSide { get; protected set; }
        
        /// <summary>
        /// The order matters: counts feed dominance, and dominance feeds the state step.
        /// </summary>
        protected override void SceneUpdate() {
            UpdateUnitCounts();
            UpdateDominance();
            UpdateState();
        }

        protected float captureSpeed {
            get {
                return 1f / captureTime;
            }
        }

        public float captureProgress { get; protected set; }

        /// <summary>
        /// Platoons that are retreating, and sides other than Blue and Red, add nothing. Each side
        /// is then capped at 3, so four full infantry platoons (4 → 3) tie with two full mechanized
        /// ones (3) and nobody dominates.
        /// </summary>
        protected virtual void UpdateUnitCounts() {
            blueUnitValue = 0f;
            redUnitValue = 0f;
            for (int i = 0; i < core.pltLister.platoons.Count; i++) {
                var plt = core.pltLister.platoons[i];
                if(plt.isRetreating) continue;
                float cv = GetCaptureValue(plt);
                if (plt.side == eSides.Blue)
                    blueUnitValue += cv;
                else if (plt.side == eSides.Red)
                    redUnitValue += cv;
            }

            blueUnitValue = Mathf.Clamp(blueUnitValue, 0, 3f);
            redUnitValue = Mathf.Clamp(redUnitValue, 0, 3f);
        }
        
        protected virtual void UpdateDominance() {
            // This uses exact float equality, so a tie happens only when both sides have the same
            // total, including both at 0 or both at the cap.
            if (blueUnitValue == redUnitValue) {
                dominantSide = eSides.White;
                dominance = 0;
            }
            else if (blueUnitValue > redUnitValue) {
                dominantSide = eSides.Blue;
                dominance = blueUnitValue;
            }
            else if (blueUnitValue < redUnitValue) {
                dominantSide = eSides.Red;
                dominance = redUnitValue;
            }
        }
        
        protected virtual void UpdateState() {
            switch (state) {
                case eFlagStates.Neutral:
                    NeutralStateUpdate();
                    break;
                case eFlagStates.Capturing:
                    CapturingStateUpdate();
                    break;
                case eFlagStates.Captured:
                    CapturedStateUpdate();
                    break;
                case eFlagStates.Decapturing:
                    DecapturingStateUpdate();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        
        /// <summary>
        /// With no one dominant, leftover progress drains back toward 0.
        /// </summary>
        protected virtual void NeutralStateUpdate() {
            captureProgress = Mathf.MoveTowards(captureProgress, 0, captureSpeed * Time.deltaTime);
            // Any dominance at all starts a capture. The event reports White as the previous side,
            // even though the capturer is not stored.
            if (dominantSide != eSides.White) {
                state = eFlagStates.Capturing;
                currentSide = eSides.White;
                ZoneBeingCapturedEvent?.Invoke(this, eSides.White, dominantSide, false);
            }
        }
        
        protected virtual void CapturingStateUpdate() {
            // The capturing side is not recorded, so whichever side dominates on the frame
            // progress reaches 1 becomes the owner.
            captureProgress = Mathf.MoveTowards(captureProgress, 1, captureSpeed * Time.deltaTime);
            if (dominantSide == eSides.White) {
                state = eFlagStates.Neutral;
                currentSide = eSides.White;
            }
            else if (captureProgress == 1f) {
                SetOwnership(dominantSide);
                state = eFlagStates.Captured;
            }
                
        }
        
        protected virtual void CapturedStateUpdate() {
            captureProgress = Mathf.MoveTowards(captureProgress, 1, captureSpeed * Time.deltaTime);
            // Only an enemy side dominating starts decapture, while a tie or the owner dominating
            // keeps the zone held and refills progress.
            if (dominantSide != eSides.White && dominantSide != currentSide) {
                eSides prevSide = currentSide;
                state = eFlagStates.Decapturing;
                ZoneBeingCapturedEvent?.Invoke(this, prevSide, dominantSide, false);
            }
        }

        protected virtual void DecapturingStateUpdate() {
            captureProgress = Mathf.MoveTowards(captureProgress, 0, captureSpeed * Time.deltaTime);
            // If the owner retakes dominance or contact ends, the zone returns to Captured with
            // the progress it has left.
            if (dominantSide == currentSide || dominantSide == eSides.White) {
                state = eFlagStates.Captured;
            }
            else if (captureProgress == 0f) {
                state = eFlagStates.Neutral;
                SetOwnership(eSides.White);
            }
        }
        
        public void ForceSetOwnership(eSides side) {
            // The state is set to match the new owner before SetOwnership runs, so the machine and
            // the allegiance stay consistent.
            state = side == eSides.White ? eFlagStates.Neutral : eFlagStates.Captured;
            SetOwnership(side, true);
        }
        protected void SetOwnership(eSides side, bool isSilent = false) {
            // Progress jumps to the end matching the new owner, 0 for White and 1 for any side.
            captureProgress = side == eSides.White ? 0 : 1;
            eSides prevSide = currentSide;
            currentSide = side;
            this.core.allegiance.SetAllegiance(currentSide);
            ZoneCapturedEvent?.Invoke(this, prevSide, currentSide, isSilent);
        }
        
        /// <summary>
        /// The checks run in order, so a unit flagged as both helicopter and mechanized counts as
        /// 0.
        /// </summary>
        protected float GetCaptureValue(PlatoonCore plt) {
            float captureValue = 0;
            if (plt.parameters.isHelicopter) {
                captureValue = 0f;
            }
            else if (plt.parameters.isMechanized) {
                captureValue = 1.5f;
            }
            else if (plt.parameters.displayType == eDisplayType.Recon) {
                captureValue = 0.5f;
            }
            else {
                captureValue = 1;
            }

            // Lerp clamps unitCount/4 to the range 0 to 1. A mechanized platoon of 2 counts 1.5 ×
            // 0.625 = 0.9375, and 4 or more units count the full value.
            captureValue *= Mathf.Lerp(.25f, 1f, plt.unitCount / 4f);

            return captureValue;
        }
        
        protected virtual void OnDrawGizmos() {
            Color col = Color.green;
            float verticalOffset = 20;
            int fs = 12;
            // Each line raises the offset by 12 before drawing, so the stacked labels start at 32
            // above the zone.
            GizmoText.DrawText($"State: {state.ToString()}", core.position, col, fs, verticalOffset += 12);
            GizmoText.DrawText($"Domin. Side: {dominantSide.ToString()}", core.position, col, fs, verticalOffset += 12);
            GizmoText.DrawText($"Dominance: {dominance}", core.position, col, fs, verticalOffset += 12);
            GizmoText.DrawText($"RedVal: {redUnitValue}", core.position, col, fs, verticalOffset += 12);
            GizmoText.DrawText($"BlueVal: {blueUnitValue}", core.position, col, fs, verticalOffset += 12);
            // Adds a gap before the progress line to set it apart from the counters.
            verticalOffset += 6;
            GizmoText.DrawText($"Cap Progress: {captureProgress.ToString("0.0")}", core.position, col, fs, verticalOffset += 12);
        }

        public bool isTreatedAsAIUncappable;
    }
}
