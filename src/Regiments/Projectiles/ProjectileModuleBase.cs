/*
 * Connects each projectile module to the core's lifecycle events and exposes them as virtual no-op
 * handlers for subclasses to override.
 */
namespace meldefen.Regiments.Projectiles
{
    public class ProjectileModuleBase : ProjectileBaseClass
    {
        protected override void Awake()
        {
            base.Awake();

            // Reads core in Awake, so core must already be set (for example through InitByNexus)
            // before this runs. Otherwise the subscriptions throw.
            core.EarlyPlaced += OnEarlyPlaced;
            core.Placed += OnPlaced;
            core.BurstStarted += OnBurstStart;
            core.HitRolled += OnHitRoll;
            core.TargetReached += OnTargetReached;
            core.TargetLost += OnTargetLost;
        }

        protected virtual void OnDestroy()
        {
            // Unsubscribes the same six handlers, so the core does not keep calling a destroyed
            // module.
            core.EarlyPlaced -= OnEarlyPlaced;
            core.Placed -= OnPlaced;
            core.BurstStarted -= OnBurstStart;
            core.HitRolled -= OnHitRoll;
            core.TargetReached -= OnTargetReached;
            core.TargetLost -= OnTargetLost;
        }

        public virtual void OnEarlyPlaced() { }
        public virtual void OnPlaced(bool isTargetValid) { }
        public virtual void OnBurstStart() { }
        /// <summary>
        /// Receives the hit result and the second value from HitRolled. Movers use it to move the
        /// aim point.
        /// </summary>
        public virtual void OnHitRoll(bool result, float mos) { }
        public virtual void OnTargetReached() { }
        public virtual void OnTargetLost() { }
    }
}
