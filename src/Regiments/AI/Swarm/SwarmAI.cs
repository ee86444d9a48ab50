/*
 * Top-level swarm controller that holds the active mission, tracks a combat flag with a cooldown,
 * and forwards position and rotation queries to the formation manager. A new mission aborts the
 * old one before being applied, and a completed mission is finalised and cleared in Update.
 * Dissolve aborts the mission, notifies DissolveEvent listeners once, then destroys the object.
 */
using meldefen.Regiments.AI.Skitter;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.AI.Swarm
{
    public class SwarmAI : SwarmBase
    {
        public eSwarmType swarmType;
        public SkitterAI skitter;
        public IAIMission mission { get; protected set; }

        public bool hasMission => mission != null;

        /// <summary>
        /// Base aggro ranges; the public properties scale them by GLOBALOVERRIDES.RANGE_MOD, so a
        /// mod of 1.5 gives 600 calm and 1050 in combat.
        /// </summary>
        protected float _calmAggroRange = 400;
        protected float _inCombatAggroRange = 700;

        private float combatCooldown = 0;

        public List<SwarmAI> followSwarms;

        public event Action<SwarmAI> DissolveEvent;

        public Vector3 position => formations.position;
        public Vector3 forward => formations.forward;
        public Quaternion rotation => formations.rotation;
        public Vector3 centerOfMass => formations.centerOfMass;

        public float calmAggroRange => _calmAggroRange * GLOBALOVERRIDES.RANGE_MOD;
        public float inCombatAggroRange => _inCombatAggroRange * GLOBALOVERRIDES.RANGE_MOD;

        public bool isInCombat { get; protected set; }

        public int roachCount => roachLister.roachCount;
        #region LifeCycle

        protected void Awake()
        {
            followSwarms = new List<SwarmAI>(12);
        }

        protected void Update()
        {
            if (hasMission && mission.isCompleted)
            {
                mission.OnCompletion();
                mission = null;
            }
            // Combat state lapses only after 120 seconds without another SetCombatActive call,
            // since each call resets the cooldown.
            combatCooldown = Mathf.Max(0, combatCooldown - Time.deltaTime);
            if (combatCooldown == 0)
                isInCombat = false;
        }

        #endregion
        public void SetMission(IAIMission mission)
        {
            if (hasMission)
            {
                this.mission.OnAbort();
                this.mission = null;
            }

            this.mission = mission;
            mission.ApplyTo(this);
        }

        /// <summary>
        /// Called when the last unit leaves a squad
        /// </summary>
        public void Dissolve()
        {
            if (hasMission)
            {
                mission.OnAbort();
                mission = null;
            }

            // Clearing the event after invoking stops listeners from firing again and drops
            // references to them before the object is destroyed.
            DissolveEvent?.Invoke(this);
            DissolveEvent = null;
            //All units have left. Dissolve this Squad
            Destroy(gameObject);
        }

        public void SetCombatActive()
        {
            isInCombat = true;
            combatCooldown = 120f;
        }

        public float GetObjProxMod()
        {
            if (!hasMission) return 1f;
            if (mission is not IMoveTargetAIMission moveMission) return 1f;
            float dist = moveMission.distToTargetPos;
            // Lerp clamps its factor, so the modifier runs from 0.4 at the target to 1 at 500
            // units or more; 250 units gives 0.7.
            return Mathf.Lerp(0.4f, 1f, dist / 500);
        }

        public void RegisterFollower(SwarmAI follower)
        {
            followSwarms.ExclAdd(follower);
        }

        public void UnregisterFollower(SwarmAI follower)
        {
            followSwarms.ExplRemove(follower);
        }

        protected void OnDrawGizmos()
        {
            string text = hasMission ? mission.debugName : "---";
            GizmoText.DrawText("Mission: " + text, position, new Color(0.2f, 1f, 0.6f));
        }
    }
}
