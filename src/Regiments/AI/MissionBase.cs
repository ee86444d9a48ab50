using System;

using meldefen.Regiments.AI.Roach;
using UnityEngine;

namespace meldefen.Regiments.AI
{
    /// <summary>
    /// Holds the shared lifecycle of swarm missions. A subclass's ApplyTo sets taskedSwarm and
    /// calls SetBehaviours, which asks MakeBehaviour for one behaviour per roach and installs it.
    /// Both OnAbort and OnCompletion reset every roach's behaviour, then raise OnMissionFinished
    /// with the tasked swarm, which the planners use to drop it from their zone records.
    /// </summary>
    public abstract class MissionBase
    {
        public event System.Action<AI.Swarm.SwarmAI> OnMissionFinished;

        public AI.Swarm.SwarmAI taskedSwarm { get; protected set; }

        /// <summary>
        /// Gives a single roach this mission's behaviour without touching the rest of the swarm.
        /// </summary>
        public virtual void ApplyTo(RoachAI roach)
        {
            SetRoachBehaviour(roach);
        }

        protected virtual void SetRoachBehaviour(RoachAI roach)
        {
            var newBehaviour = MakeBehaviour(roach);
            roach.logic.SetBehaviour(newBehaviour);
        }

        protected virtual void SetBehaviours()
        {
            // taskedSwarm must already be set; subclasses assign it before calling this.
            foreach (var roach in taskedSwarm.roachLister.roaches)
            {
                SetRoachBehaviour(roach);
            }
        }

        protected virtual void ResetBehaviours ()
        {
            foreach (var roach in taskedSwarm.roachLister.roaches)
            {
                roach.logic.ResetBehaviour ();
            }
        }

        protected abstract RoachBehaviour MakeBehaviour(RoachAI roach);

        public virtual void OnAbort()
        {
            ResetBehaviours();
            OnMissionFinished?.Invoke(taskedSwarm);
        }

        public virtual void OnCompletion()
        {
            ResetBehaviours();
            OnMissionFinished?.Invoke(taskedSwarm);
        }
    }
}
