/*
 * Moves toward a target at constant horizontal speed while replacing height with a parabolic arc.
 * OnStart caches the start height, horizontal distance and flight time, and solves the launch
 * vertical speed. OnUpdate steps toward the target and asks GetHeight for the y at the current
 * progress. The cached values are refreshed only by OnStart, so it must be rerun after moveTarget
 * changes.
 */
namespace meldefen.Regiments
{
    using UnityEngine;

    /// <summary>
    /// Basic mover which performs a constant move speed while also taking into account trajectory with the y axis
    /// </summary>
    public class BallisticMover : BaseMover
    {
        public float freefallAcceleration;
        public float maxSpeed;

        protected float startingHeight;
        protected float totalFlightTime;
        protected float initialSpeedY;
        protected float distanceToTarget;

        public BallisticMover(float maxSpeed, float freefallAcceleration)
        {
            this.maxSpeed = maxSpeed;
            this.freefallAcceleration = freefallAcceleration;
            OnStart();
            OnUpdate();
        }

        #region Convience

        public override void OnStart()
        {
            base.OnStart();
            startingHeight = position.y;
            distanceToTarget = position.HorizontalDistance(moveTarget.point);
            // Flight time is horizontal distance over speed: 100 units at maxSpeed 20 takes 5 s;
            // zero distance gives zero time and no vertical launch speed.
            totalFlightTime = distanceToTarget / maxSpeed;
            float endHeight = moveTarget.point.y;
            // Solves endHeight = start + vy*T - g*T²/2 for vy: start 0, end 0, g 9.8 and T 5 give
            // vy = 122.5 / 5 = 24.5, which lands back at height 0 at t = 5.
            initialSpeedY = totalFlightTime > 0 ? (endHeight - startingHeight + (freefallAcceleration * totalFlightTime * totalFlightTime / 2)) / totalFlightTime : 0f;
        }

        #endregion

        #region Movement calculations

        public override void OnUpdate()
        {
            base.OnUpdate();

            position = Vector3.MoveTowards(position, moveTarget.point, maxSpeed * UnityEngine.Time.deltaTime);
            // Overwrites the y from the step, so the arc sets height and MoveTowards only sets
            // horizontal progress.
            position = new Vector3(position.x, GetHeight(), position.z);
            Vector3 posDelta = moveTarget.point - position;
            rotation = posDelta.magnitude > 0 ? posDelta.LookRotation() : Quaternion.identity;
        }

        protected virtual float GetHeight()
        {
            float distanceTraveled = position.HorizontalDistance(moveTarget.point);
            // Converts remaining horizontal distance into elapsed time: T 5 and D 100 with 50 left
            // give t = 2.5.
            float flightTime = distanceToTarget > 0 ? (totalFlightTime * (distanceToTarget - distanceTraveled)) / distanceToTarget : 0f;
            return startingHeight + (initialSpeedY * flightTime) - (freefallAcceleration * flightTime * flightTime / 2);
        }

        #endregion
    }
}
