using meldefen.Regiments;
using meldefen.Regiments.AI.Skitter;
using meldefen.Regiments.AI.Swarm;
using meldefen.Regiments.Navigation;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Zones;
using MoreLinq;
using System.Linq;
using UnityEngine;

namespace meldefen.Regiments.AI.Roach
{
    /// <summary>
    /// Runs once per platoon at the start, moving it off its own spawn zone to a point 0.5 to 1.2
    /// of offsetRange from the zone.
    /// </summary>
    public class RoachMoveFromStartLoop : RoachLoopBase, IRoachLoop
    {
        private float offsetRange;
        private bool didOnce = false;
        private ZoneCore closestZone;
        public string debugName => "HaulAss";

        public RoachMoveFromStartLoop(RoachAI roach) : base()
        {
            this.roach = roach;
            state = eState.Idle;
            offsetRange = UnityEngine.Random.Range(125, 250); //Randomize per platoon for some thickness.
        }

        public virtual bool IsSuitable()
        {
            // didOnce is set on start, so a failed placement is never retried.
            if (didOnce)
                return false;
            if (ZoneManager.active.spawnZones.IsNullOrEmpty())
                return false;
            if (platoon.trench.state != eTrenchState.None)
                return false;

            var potentialFrontlines = ZoneManager.active.spawnZones.Where(s => s.core.allegiance.BelongsTo(roach.side));
            if (potentialFrontlines.IsNullOrEmpty())
                return false;
            closestZone = potentialFrontlines.MinBy(s => Vector3Extensions.XZDistTo(s.core.position, roach.position)).core;
            // Only platoons still within offsetRange of their nearest own spawn zone move.
            if (Vector3Extensions.XZDistTo(closestZone.position, roach.position) < offsetRange)
                return true;

            return false;
        }

        public override bool isComplete => state == eState.Complete;


        public override void OnStart()
        {
            base.OnStart();

            state = eState.Active;
            didOnce = true;

            //Send a command somewhere in the direction of the trench
            //OR - Send a command inside of the trench itself
            if (TryFindPosition(out Vector3 alignedPoint) == false)
            {
                //We can't reach our starting zone, or we somehow got a bad position. Ciao!
                // Cancels on the spot (OnCompletion issues two cancel orders and resets the state to
                // Idle), then marks the loop complete so that it is ended and the next loop can run.
                OnCompletion();
                state = eState.Complete;
                return;
            }

            MoveOrder cmd = new MoveOrder();
            cmd.Init(platoon, alignedPoint);
            // Only the first command returned by Issue is watched; finishing or aborting it ends
            // the loop.
            Command subOrder = cmd.Issue()[0];
            subOrder.FinishedExecution += CommandFinishedHandler;
            subOrder.AbortedExecution += CommandFinishedHandler;
        }
        
        private void CommandFinishedHandler()
        {
            state = eState.Complete;
        }

        public override void OnCompletion()
        {
            base.OnCompletion();
            CancelOrder cmd = new CancelOrder(platoon);
            cmd.Issue();
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
        }

        private bool TryFindPosition(out Vector3 alignedPoint)
        {
            int tries = 0;
            alignedPoint = Vector3.zero;
            while (tries < 10)
            {
                var randPos = Vector3Extensions.RandomizeCircular(closestZone.position, offsetRange * 0.5f, offsetRange * 1.2f);
                // Ten land navmesh samples within 100 units of the random point; if all fail, the
                // loop ends.
                if (UNavMeshManager.active.TryGetPosition(randPos, out alignedPoint, searchRadius: 100, queryType: eNavQueryType.Land) == false)
                    {
                        tries++;
                        continue;
                    }

                return true;
            }
            return false;
        }
    }
}
