/*
 * Holds a swarm in place. Applying the mission gives each roach a static defence behaviour, with
 * retreat allowed unless the constructor is told otherwise. It reports completion only when
 * wasAborted is true, and this class itself never sets that flag.
 */
using meldefen.Regiments.AI.Roach;
using meldefen.Regiments.AI.Swarm;
using meldefen.Regiments.Zones;
using UnityEngine;


namespace meldefen.Regiments.AI
{
    public class StaticDefMission : MissionBase, IAIMission
    {
        string IAIMission.debugName { get { return "StaticDef"; } }

        protected bool wasAborted = false;
        protected bool allowRetreat = true;


        // CONSTRUCTORS
        public StaticDefMission(bool allowRetreat = true) : base()
        {
            this.allowRetreat = allowRetreat;
        }


        // SETTERS
        public virtual void ApplyTo(SwarmAI swarm)
        {
            taskedSwarm = swarm;
            SetBehaviours();
        }



        // STATUS
        public virtual bool isCompleted
        {
            get
            {
                return wasAborted;
            }
        }




        // EXECUTION
        protected override RoachBehaviour MakeBehaviour(RoachAI roach)
        {
            return RoachBehaviourFactory.StaticDefBehaviour(roach, allowRetreat, false);
        }

    }
}
