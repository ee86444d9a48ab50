/*
 * Specialises zone capture for an objective zone. The base tracks the objective's core zone and
 * builds the point of interest, while roaches get an objective-taking behaviour for that point and
 * zone. Completion ignores whether the zone was visited: the mission ends on abort, on a missing
 * zone, or once the objective's core belongs to the swarm's side.
 */
using meldefen.Regiments.AI.Roach;
using meldefen.Regiments.AI.Swarm;
using meldefen.Regiments.Zones;
using UnityEngine;


namespace meldefen.Regiments.AI
{
    public class TakeObjectiveMission : TakeZoneMission, IAIMission, IMoveTargetAIMission
    {
        string IAIMission.debugName { get { return "TakeObjective"; } }
        
        public ObjectiveZone objZone { get; protected set; }
        


        // CONSTRUCTORS
        public TakeObjectiveMission(ObjectiveZone objZone) : base(objZone.core)
        {
            this.objZone = objZone;
        }


        // STATUS
        public override bool isCompleted
        {
            get
            {
                if (wasAborted) { return true; }

                if (NullChecks.IsNull(zone)) { return true; }

                return objZone.core.allegiance.BelongsTo(taskedSwarm.skitter.side);
            }
        }




        // EXECUTION
        protected override RoachBehaviour MakeBehaviour(RoachAI roach)
        {
            return RoachBehaviourFactory.TakeObjectiveBehaviour(roach, POI, objZone);
        }

    }
    
}
