/*
 * Constant-speed mover. Each update first refreshes the base target values, then snaps rotation to
 * the target rotation or else the direction rotation. It then steps toward the target point at
 * maxSpeed scaled by the smallest speed modifier.
 */
namespace meldefen.Regiments
{
    using System.Collections.Generic;
    using UnityEngine;
    using System.Linq;

    /// <summary>
    /// Basic mover which performs a constant move speed
    /// extends BaseMover and implements IMover
    /// </summary>
    public class SimpleMover : BaseMover, IMover
    {
        // slower speedMod takes priority over faster
        public List<SpeedMod> speedMods;
        public float maxSpeedMod { get { return speedMods.Count > 0 ? speedMods.Max(sm => sm.value) : 1f; } }
        /// <summary>
        /// With no modifiers both bounds are 1.
        /// </summary>
        public float minSpeedMod { get { return speedMods.Count > 0 ? speedMods.Min(sm => sm.value) : 1f; } }

        /// <summary>
        /// Mods 0.5 and 1.2 with maxSpeed 10 give 10 × 0.5 = 5.
        /// </summary>
        public virtual float modMaxSpeed { get { return maxSpeed * minSpeedMod; } }
        public float maxSpeed { get; protected set; }

        public SimpleMover(float speed)
        {
            maxSpeed = speed;
            speedMods = new List<SpeedMod>();
        }

        #region Convience

        /// <summary>
        /// Done when the full 3D distance is within one frame's step, so the next MoveUpdate would
        /// reach the point.
        /// </summary>
        public virtual bool IsDone { get { return Vector3.Distance(position, moveTarget.point) <= modMaxSpeed * Time.deltaTime; } }

        #endregion

        #region Movement Calculations

        public override void OnUpdate()
        {
            base.OnUpdate();            
            RotationUpdate();
            MoveUpdate();
        }

        protected virtual void MoveUpdate()
        {
            // Without a point the position stays put.
            if (moveTarget.hasPoint)
            {                
                position = Vector3.MoveTowards(position, moveTarget.point, modMaxSpeed * Time.deltaTime);
            }
        }

        protected virtual void RotationUpdate()
        {
            if (moveTarget.hasRot)
            {
                rotation = moveTarget.rot;
                return;
            }
            rotation = rotToMoveTarget;
        }

        #endregion
    }
}
