using UnityEngine;

namespace meldefen.Regiments
{
    /// <summary>
    /// Spring-style offset: shakes push the offset out and a restoring pulse pulls it back to
    /// equilibrium, then decays.
    /// </summary>
    public class SpringSim
    {
        /// <summary>
        /// Used to give the object a 'suspended' feeling, but also corrects
        /// back to its equilibrium position
        /// </summary>
        public float maxRestoreSpeed = 20f;
        public float restoreDistDiv = .5f;
        public float decay = 15f;
        public Vector3 equilibrium = Vector3.zero;

        protected Vector3 shakePulse;
        protected Vector3 restorePulse;
        protected float shakeTransmissionTime = .05f;

        public Vector3 offset { get; protected set; }

        public SpringSim(float maxRestoreSpeed = 20f, float restoreDistDiv = .5f, float decay = 15f)
        {
            this.maxRestoreSpeed = maxRestoreSpeed;
            this.restoreDistDiv = restoreDistDiv;
            this.decay = decay;
        }

        /// <summary>
        /// Supply some kind of force around for the object to accelerate into
        /// </summary>
        /// <param name="shakePower">increases shakeAmount by moving the object a fixed amount in a random
        /// direction near the offset. Shake power is the measure of maximum distance that the spring will 
        /// travel from the origin position</param>
        /// <param name="transmTime">transmission time defines shake transmission in seconds from small pulses</param>
        public void AddShake(float shakePower, float transmTime = .1f)
        {
            // Random direction on the circle, normalized so shakePower alone sets the length.
            AddShake( Vector3.zero.RandomizeCircular(1f).normalized, shakePower, transmTime);
        }

        public void AddShake(Vector3 dir, float shakePower, float transmTime = .1f)
        {
            shakeTransmissionTime = transmTime;
            // A new shake replaces any pulse still being transmitted rather than adding to it.
            shakePulse = dir.normalized * shakePower;
        }

        public void Reset()
        {
            offset = Vector3.zero;
            shakePulse = Vector3.zero;
            restorePulse = Vector3.zero;
        }

        public void Update(float deltaTime)
        {
            if (shakePulse.magnitude > 0)
            {
                // The pulse is fed in over roughly transmTime; a frame longer than transmTime
                // passes it on in full.
                float transmission = Mathf.Min(1, deltaTime / shakeTransmissionTime);
                offset += shakePulse * transmission;
                shakePulse = Vector3.MoveTowards(shakePulse, Vector3.zero, transmission);
            }

            // Restoring force grows with distance and is capped at maxRestoreSpeed once the
            // distance reaches restoreDistDiv: 0.25 away with div 0.5 gives 10 of 20.
            float restoreForce = Mathf.Lerp(0f, maxRestoreSpeed, offset.DistTo(equilibrium) / restoreDistDiv);
            restorePulse += (equilibrium - offset).normalized * restoreForce * deltaTime;

            if (restorePulse.magnitude > 0)
            {
                offset += restorePulse * deltaTime;
                // Decay drains the restoring pulse so the offset settles instead of bouncing
                // forever.
                restorePulse = Vector3.MoveTowards(restorePulse, Vector3.zero, deltaTime * decay);
            }
        }
    }
}
