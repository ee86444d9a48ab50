/*
 * Adds a lead to guided flight: each frame the target's velocity is multiplied by an estimated
 * time to reach it and by PNMult, and moveTarget adds this lead to the guided aim point.
 */
using UnityEngine;
using meldefen.Regiments.Platoons;

namespace meldefen.Regiments.Projectiles
{
    public class ProjectileMover_Guided_Proportional : ProjectileMover_Guided
    {
        protected Vector3 PNOffset;

        public float PNMult = 1f;

        protected override Vector3 moveTarget
        {
            get { return core.lastTargetPosition + pointOffset + PNOffset; }
        }

        public override void OnPlaced(bool isTargetValid)
        {
            base.OnPlaced(isTargetValid);

            PNOffset = Vector3.zero;
        }


        protected override void Update()
        {
            base.Update();

            if (canMove)
            {
                Vector3 targetVelocity = core.assignment.individualTarget.isNull() ? Vector3.zero : core.assignment.individualTarget.velocity;

                // Time to target at full speed, padded by 10%. For example, 330 units at maxSpeed
                // 300 gives 1.21 s, so a target moving 10 units per second is led by 12.1 units.
                float t = position.DistTo(core.lastTargetPosition) / maxSpeed * 1.1f;
                PNOffset = targetVelocity * t * PNMult;
            }
        }
    }
}
