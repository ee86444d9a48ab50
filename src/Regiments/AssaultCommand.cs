/*
 * Defines an attack command that counts as engageable only when the platoon has a weapon usable
 * against the target and is within a reduced assault range. That range comes from the platoon's
 * weapon queries, falls back to 400 when unbounded, and is divided by the divisor given to the
 * constructor.
 */
namespace meldefen.Regiments
{
    public class AssaultCommand : AttackCommand, ITargetedCommand
    {
        float assaultRangeDiv = 1f;
        public AssaultCommand(ITargetable target, float assaultRangeDiv) : base(target)
        {
            this.assaultRangeDiv = assaultRangeDiv;
        }

        protected override bool IsTargetEngageable()
        {
            var dist = platoon.DistanceTo(target.GetPosition());
            return this.platoon.weaponQueries.IsUsableVsTarget(target, false, false) && dist <= GetDesiredDistance();
        }

        /// <summary>
        /// for assault order
        /// </summary>
        /// <returns></returns>
        protected override float GetDesiredDistance()
        {
            float range = platoon.weaponQueries.GetViableAssaultRange(target, true);
            if (range == float.PositiveInfinity)
            {
                range = 400;
            }
            // Example: a viable range of 400 with a divisor of 2 gives a desired distance of 200.
            range /= assaultRangeDiv;
            return range;
        }
        public override string Info()
        {
            return "AIAttack: " + target.ToString();
        }
    }
}
