/*
 * Owns the platoon's list of boid squads, sums their alive and total boid counts, and adds or
 * removes single boids by scanning the squads in list order. Start subscribes to unit removal, and
 * the handler drops the removed unit's squad from the list. OnDisable unsubscribes and calls
 * OnDestroy(true) on every squad still in the list.
 */
using meldefen.Regiments.Dismounts;
using meldefen.Regiments.Units;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace meldefen.Regiments.Platoons
{
    public class PlatoonBoidSquads : PlatoonBaseClass
    {
        public List<BoidSquad> squads { get; protected set; } //list contains alive AND dead squads

        public int aliveBoidCount
        {
            get
            {
                // Recomputed on every read by walking all squads, including dead ones, each of
                // which adds its own alive count.
                int aliveCount = 0;
                for (int i = 0; i < squads.Count; i++)
                {
                    aliveCount += squads[i].aliveBoidCount;
                }
                return aliveCount;
            }
        }

        public int totalBoidCount
        {
            get 
            {
                int totalCount = 0;
                for (int i = 0; i < squads.Count; i++)
                {
                    totalCount += squads[i].boidCount;
                }
                return totalCount; 
            }
        }

        protected override void Awake()
        {
            base.Awake();
            squads = new List<BoidSquad>();
        }

        private void Start()
        {
            PlatoonEvents.UnitRemoved += UnitRemovedHandler;
        }

        private void OnDisable()
        {
            PlatoonEvents.UnitRemoved -= UnitRemovedHandler;

            for (int i = 0; i < squads.Count; i++)
            {
                squads[i].OnDestroy(true);
            }
        }

        /// <summary>
        /// Executed on every unit removed from the scene
        /// </summary>
        private void UnitRemovedHandler(UnitCore unit, UnitDeathEventData uded)
        {
            if (!IsEventApplicable(unit.platoon)) { return; }
            
            // The flag is true when the removal came with no death data and false for a kill that
            // carries data.
            unit.squad.OnDestroy(uded == null);

            // A squad missing from the list throws, after that squad's OnDestroy has already run.
            if(!squads.Remove(unit.squad)) { throw new UnityException("Unit Squad Exception: Could not find the squad to remove"); }
        }

        public bool TryAddBoid()
        {
            // Healing goes to the first squad in list order that has fewer alive boids than its
            // size; if that squad's add fails, later squads are not tried.
            for (int i=0; i < squads.Count; i++)
            {
                BoidSquad squad = squads[i];
                if(squad.aliveBoidCount < squad.boidCount) { return squad.TryAddBoid(); }
            }
            return false;
        }

        public bool TryRemoveBoid(BoidCore boid)
        {
            for (int i = 0; i < squads.Count; i++)
            {
                // A specific boid is offered to each squad in turn until one accepts it.
                if(squads[i].TryRemoveBoid(boid, false)) { return true; }
            }
            return false;
        }

        public bool TryRemoveBoid()
        {
            // Removes from the first squad that has any alive boid, so untargeted damage drains
            // squads from the front of the list.
            for(int i = 0; i < squads.Count; i++)
            {
                BoidSquad squad = squads[i];
                if(squad.aliveBoidCount > 0) { return squad.TryRemoveBoid(false); }
            }
            return false;
        }

        private void OnDrawGizmos()
        {
            foreach(BoidSquad squad in squads) 
            {
                foreach (BoidCore boid in squad.boids)
                {
                    // Cyan marks each boid's current position and green its move target.
                    Visualizer.primitives(eVisType.Gizmo).Point(boid.data.position, Color.cyan, 0.5f);
                    Visualizer.primitives(eVisType.Gizmo).Point(boid.data.movePos, Color.green, 0.5f);
                }
            }
        }
    }
}
