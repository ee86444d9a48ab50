/*
 * Sometimes spawns a ricochet when a projectile ends its flight. OnTargetReached rolls chance
 * first, then requires a displayed projectile, ground-aligned hits, a miss, and a hard individual
 * target if onlyForHardType is set. A pooled ricochetPrefab is then launched from the current
 * position toward a random point ahead, above and to one side of the impact.
 */
using UnityEngine;

namespace meldefen.Regiments.Projectiles
{
    public class ProjectileRicochet : ProjectileModuleBase
    {
        public float chance = 0.1f;
        public GameObject ricochetPrefab;

        public FloatRange speedAfterImpact = new FloatRange(0.2f, 0.7f);
        public FloatRange sideOffsetFrac = new FloatRange(0.05f, 0.5f);

        public bool onlyForHardType = true;

        private ProjectileEffects_Basic effects;

        #region CORE
        protected override void Awake()
        {
            base.Awake();
            // The ricochet check reads effects directly, so a ProjectileEffects_Basic must be on
            // the same GameObject.
            effects = GetComponent<ProjectileEffects_Basic>();
        }

        public override void OnTargetReached()
        {
            base.OnTargetReached();

            // Proceeds with probability chance, so the default 0.1 attempts a ricochet on about
            // one impact in ten.
            if (Random.value >= chance)
                return;

            if (!effects.isProjDisplayed)
                return;

            if (!core.assignment.alignHitsToGround)
                return;


            if (core.isHit)
                return;

            if (onlyForHardType && core.assignment.indivSubtype != eIndivTargetSubtype.Hard)
                return;

            Vector3 forwardBasis = Vector3.Normalize(core.initialTargetPosition - core.spawnPosition);
            float t1 = Random.value;
            float t2 = Random.value;

            // t1 picks the bounce speed within speedAfterImpact as a fraction of current speed,
            // and the same t1 lowers the upward part, so faster bounces leave flatter. With t1 and
            // t2 both 0.5, the rise is about 0.34 of that speed.
            float speed = speedAfterImpact.Lerp(t1) * movement.currentSpeed;

            PointTarget target = new PointTarget(
                position + 
                forwardBasis * speed * Mathf.Lerp(0.3f, 1f, t2) +
                Vector3.up * speed * Mathf.Lerp(1f, 0.05f, t1) * Mathf.Lerp(1f, 0.3f, t2) +
                forwardBasis.NormOrtoRandom() * speed * sideOffsetFrac.Lerp(t2), eTargetType.Land);

            ProjectileCore proj = PoolsManager.active.projectilesPool.Instantiate(ricochetPrefab, position, rotation);
            ProjectileAssignment assignment = new ProjectileAssignment(
                            core.assignment.caller,
                            proj,
                            target,
                            target.ClaimIndividualTarget());
            proj.SetupProjectile(assignment, transform, ricochetPrefab);

            // Applied after setup, so the bounce speed becomes the ricochet's top speed; the
            // ricochet keeps the original caller.
            proj.movement.maxSpeed = speed;
        }
        #endregion

    }
}
