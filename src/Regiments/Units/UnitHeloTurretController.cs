/*
 * Aims a helicopter's turret and gives the body its flight attitude. A three-state machine chooses
 * the desired rotation: following the movement heading when Free, tracking a live target in
 * SetTarget, and holding on the last seen target position for a fixed period in HighReady before
 * returning to Free. ApplyMoveRotation adds roll while turning and pitch while flying straight.
 * Both scale with the platoon's speed.
 */
using UnityEngine;

namespace meldefen.Regiments.Units {
    public class UnitHeloTurretController : UnitTurretController
    {
        private const float tiltMax = 30f; // The maximum banking angle of the helo
        private const float turnForMaxTilt = 60f; // the turn delta required for max tilt
        private const float pitchMax = 26f; // the maximum pitch angle
        #region Fields
        protected Vector3 lastTargetPos;
        #endregion

        protected override float accelRate => 48f;
        protected override float decelRate => 48f;
        protected override float HighReadyPeriod => 6f;
        
        #region Unity Functions

        protected void Update() {
            // Losing the target in SetTarget starts a 6-second HighReady countdown aimed at the
            // last known position, and when that countdown runs out the state goes back to Free.
            switch (state) {
                case eState.Free:
                    UpdateRotSpeed_Scan();
                    targetRot = ApplyMoveRotation(GetMoveRotation(), 1f);
                    break;
                case eState.HighReady:
                    UpdateRotSpeed_Target();
                    targetRot = GetRotationToTarget();
                    highReadyTime -= Time.deltaTime;
                    if (highReadyTime <= 0f) {
                        state = eState.Free;
                    }
                    break;
                case eState.SetTarget:
                    UpdateRotSpeed_Target();
                    if (target.IsNotNull()) {
                        // The target position is stored each frame so HighReady can keep aiming at
                        // it after the target is gone.
                        lastTargetPos = target.GetPosition();
                        targetRot = GetRotationToTarget();
                    }
                    else {
                        state = eState.HighReady;
                        highReadyTime = HighReadyPeriod;
                    }
                    break;
            }
            UpdateTurretRotation();
        }

        protected override void UpdateRotSpeed_Scan() {
            // Scan speed approaches turretRotationSpeed at accelRate (48) per second.
            currentRotSpeed = Mathf.MoveTowards(currentRotSpeed, turretRotationSpeed, Time.deltaTime * accelRate);
        }
        
        protected override Quaternion GetRotationToTarget() {
            // In HighReady there is no live target, so the stored position is used. Applying the
            // move rotation with 0.7 gives a flatter pitch than the full pitch used when Free.
            Quaternion rotToTgt = state == eState.HighReady ? GetRotationTo(lastTargetPos) : base.GetRotationToTarget(); 
            
            return ApplyMoveRotation(rotToTgt, 0.7f);
        }
        #endregion

        protected Quaternion ApplyMoveRotation(Quaternion targetRot, float pitchMult = 1f) {
            Quaternion unitRotProj = transform.rotation._Y();
            Quaternion moveRotProj = platoon.movement.mover.velocity.LookRotation()._Y();

            // Lerp clamps, so this is the platoon speed divided by 100, limited to 0–1. A speed of
            // 50 gives 0.5, and any speed of 100 or more gives 1.
            float interpParam = Mathf.Lerp(0f, 1f, platoon.movement.cachedActualSpeed / 100f);

            Quaternion targetRotProj = targetRot._Y();
            
            float dAngle = Mathf.DeltaAngle(moveRotProj.eulerAngles.y, unitRotProj.eulerAngles.y);
            float signTurn = Mathf.Sign(dAngle);
            
            // Roll grows with the heading difference, up to 30° at a 60° difference. For example,
            // a 30° difference at speed 50 gives 15° × 0.5 = 7.5°, with the sign set by the turn
            // direction.
            Quaternion tilt = Quaternion.Euler(0, 0, signTurn * Mathf.Lerp(0, tiltMax, Mathf.Abs(dAngle)/turnForMaxTilt) * interpParam);
            // The pitch is scaled by the quaternion dot of the two headings, which is 1 when they
            // match. So flying straight at speed 100 or more with pitchMult 1 gives the full 26°.
            Quaternion pitch = Quaternion.Euler(Quaternion.Dot(moveRotProj, unitRotProj) * pitchMax * pitchMult * interpParam, 0f, 0f);
            
            return targetRotProj * pitch * tilt;
        }

        protected virtual Quaternion GetMoveRotation() {
            return platoon.movement.mover.rotation;
        }
        
        #region Debug Funcs
        void OnDrawGizmos() {
            Quaternion unitRotProj = transform.rotation._Y();
            Quaternion moveRotProj = platoon.movement.mover.velocity.LookRotation()._Y();

            // Draws a 10-unit blue ray for the unit's facing and a red one for the movement
            // heading.
            Visualizer
                .primitives(eVisType.Gizmo)
                .Ray(transform.position, unitRotProj * Vector3.forward * 10, Color.blue);
            Visualizer
                .primitives(eVisType.Gizmo)
                .Ray(transform.position, moveRotProj * Vector3.forward * 10, Color.red);
        }
        #endregion
    }
}
