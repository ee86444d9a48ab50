/*
 * Common base for the AI's sibling components. Each accessor passes its private backing field by
 * reference, together with this gameObject, to LazyInit.GetControllerLink. Any subclass can
 * therefore reach the AI, its commander, the roach and swarm listers, the mission emitter,
 * tactical aids and the swarm organizer in the same way. The accessors are virtual, so a subclass
 * can supply a link differently.
 */
using meldefen.Regiments.Commanders;
using UnityEngine;

namespace meldefen.Regiments.AI.Skitter
{
    public abstract class SkitterBase : SceneBehaviour
    {
        SkitterAI _skitter;
        SkitterCommander _commander;

        SkitterRoachLister _roachLister;
        SkitterMissionEmitter _missionEmitter;
        SkitterTacAids _tacAids;
        SkitterSwarmLister _swarmLister;
        SkitterSwarmOrganizer _swarmOrganizer;



        public virtual SkitterAI skitter
        {
            get { return LazyInit.GetControllerLink(ref _skitter, gameObject); }
        }

        /// <summary>
        /// side is read through commander, so it depends on the commander link resolving.
        /// </summary>
        public eSides side { get { return commander.side; } }

        public virtual SkitterCommander commander
        {
            get { return LazyInit.GetControllerLink(ref _commander, gameObject); }
        }

        public virtual SkitterRoachLister roachLister
        {
            get { return LazyInit.GetControllerLink(ref _roachLister, gameObject); }
        }

        public virtual SkitterMissionEmitter missionEmitter
        {
            get { return LazyInit.GetControllerLink(ref _missionEmitter, gameObject); }
        }

        public virtual SkitterTacAids tacAids
        {
            get { return LazyInit.GetControllerLink(ref _tacAids, gameObject); }
        }

        public virtual SkitterSwarmLister swarmLister
        {
            get { return LazyInit.GetControllerLink(ref _swarmLister, gameObject); }
        }

        public virtual SkitterSwarmOrganizer swarmOrganizer
        {
            get { return LazyInit.GetControllerLink(ref _swarmOrganizer, gameObject); }
        }
    }
}
