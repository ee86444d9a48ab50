/*
 * Owns the swarm's membership list of roaches and their platoons, with the first registered roach
 * acting as leader. Registering adds a roach to both lists and the formation, binds it to this
 * swarm and applies any current mission; unregistering undoes these steps and resets its
 * behaviour. When the swarm dissolves, every remaining roach is unregistered.
 */
using meldefen.Regiments.AI.Roach;
using meldefen.Regiments.Platoons;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.AI.Swarm
{
    public class SwarmRoachLister : SwarmBase
    {
        public List<RoachAI> roaches { get; protected set; }

        public List<PlatoonCore> platoons { get; protected set; }

        public int roachCount => roaches.Count;

        public RoachAI leaderRoach
        {
            get
            {
                // There is no leader when the list is empty; otherwise the earliest remaining
                // roach leads, so removing the leader promotes the next one.
                if (roachCount <= 0) return null;
                return roaches[0];
            }
        }

        private void Awake()
        {
            roaches = new List<RoachAI>();
            platoons = new List<PlatoonCore>();
        }

        private void Start()
        {
            swarm.DissolveEvent += DissolveEventHandler;
        }

        private void DissolveEventHandler(SwarmAI swarm)
        {
            // Walks backwards because each UnregisterRoach call removes the current entry from
            // roaches.
            for (int i = roaches.Count - 1; i >= 0; i--)
            {
                UnregisterRoach(roaches[i]);
            }
        }
        #region Roach Collection Interface

        public virtual void RegisterRoach(RoachAI roach)
        {
            if (roaches.Contains(roach))
                throw new Exception("Registering roach that is already present in a swarm");

            roaches.Add(roach);
            platoons.Add(roach.platoon);
            formations.AddRoach(roach);
            roach.SwarmInit(swarm);
            // A roach joining mid-mission receives the same mission the swarm already has.
            if (swarm.hasMission)
            {
                swarm.mission.ApplyTo(roach);
            }
        }

        public virtual void UnregisterRoach(RoachAI roach)
        {
            if (!roaches.Contains(roach))
                throw new Exception("Unregistering roach that is not present in a swarm");

            roaches.Remove(roach);
            platoons.Remove(roach.platoon);
            formations.RemoveRoach(roach);
            roach.SwarmInit(null);
            roach.logic.ResetBehaviour();
        }
        #endregion

        protected void OnDrawGizmos()
        {
            if (roaches == null || roaches.Count == 0) return;

            for (int i = 1; i < roaches.Count; i++)
            {
                // Draws a line from the leader to each other member.
                Visualizer.primitives(eVisType.Gizmo).Line(roaches[0].position, roaches[i].position, new Color(0.1f, 1, 0.1f));
            }
        }
    }
}
