using meldefen.Regiments;
using System.Collections.Generic;
using System.Linq;
namespace meldefen.Regiments
{
    /// <summary>
    /// Artillery strike: holds position and tracks fire requests instead of closing in on the
    /// target.
    /// </summary>
    public class ArtilleryAttackCommand : AttackCommand, ITargetedCommand
    {
        private List<AttackRequest> requests;
        private ArtyTarget artilleryTarget;
        public ArtilleryAttackCommand(ArtyTarget artilleryTarget) : base(artilleryTarget)
        {
            this.artilleryTarget = artilleryTarget;
            // The list is passed by ref to AddSpecificRequests, so it must exist before
            // EngageTarget runs.
            this.requests = new List<AttackRequest>(6);
        }

        protected override void FollowTarget()
        {
            base.FollowTarget();
            // Priority targets and melee requests are cleared so that only the gunnery module
            // handles engagement.
            platoon.ai.SetPriorityTarget(null); // prevent target priority overriding in slave modules / aiming controller at the city we're trying to reduce
            platoon.attack.AbortRequests(); // don't try to charge the target (relevant when gun crews), gunnery module is taking care of this
        }

        protected override void EngageTarget()
        {
            // One request is issued per unit in the platoon.
            platoon.attack.AddSpecificRequests(target, platoon.unitCount, ref this.requests);
            platoon.movement.Stop(true); // stop near target vicinity after issuing the immobilized state
        }
        public override bool IsExecuted()
        {
            if (base.IsExecuted())
                return true; // hit interruption point 

            // Before any requests are issued, the command can finish only through the base check.
            if (requests.Count > 0) // are requests valid?
            {
                // Done only when every request exists and is finished; a null request keeps the
                // command open.
                if (requests.All( (r) => NullChecks.isNotNull(r) && r.isDone))
                {
                    return true;
                }
            }
            return false; // if the request didn't go through or we can still safely predict a succesful request, go on
        }


        public override void OnAbortExecution()
        {
            base.OnAbortExecution();
            platoon.ai.SetPriorityTarget(null);
            platoon.attack.AbortRequests();
        }

        public override string Info()
        {
            return "Artillery Strike: " + target.GetPosition().ToString();
        }
    }
}
