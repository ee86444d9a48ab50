/*
 * Keeps the swarm's reference position, heading and centre of mass, taking them from the leader
 * roach, and drives a single SwarmFormation whose origin trails those values each frame. Init must
 * run before the first Update, because Update uses the formation it creates. Adding or removing a
 * roach updates the formation and immediately refreshes the positional data.
 */
using meldefen.Formations;
using meldefen.Math3d;
using meldefen.Regiments.AI.Roach;
using meldefen.Regiments.Navigation;
using System;
using System.Linq;
using UnityEngine;

namespace meldefen.Regiments.AI.Swarm
{
    public class SwarmFormationManager : SwarmBase
    {
        public float formWidth { get; protected set; }
        public Vector3 position { get; protected set; }
        public Vector3 forward { get; protected set; }
        public Quaternion rotation { get; protected set; }
        public Vector3 centerOfMass { get; protected set; }

        private SwarmFormation mainBody;

        public void Init(SwarmAI swarm, int capacity)
        {
            // Random.Range with ints excludes the upper bound, so width per slot is 95 to 139; a
            // capacity of 4 gives 380 to 556.
            formWidth = UnityEngine.Random.Range(95, 140) * capacity;
            mainBody = new SwarmFormation(swarm, capacity, formWidth, eNavQueryType.Land);
            UpdatePositionalData();

            leftSkewed = UnityEngine.Random.value > 0.5f;
        }

        private bool leftSkewed;

        public const float forwardOffset = 25f;

        private void Update()
        {
            UpdatePositionalData();
            // The origin sits 25 units ahead of the leader and is shifted 65 units against
            // NormOrtoLeft or NormOrtoRight, the side fixed once at Init by leftSkewed.
            var origin = (position + forward * forwardOffset) - ((leftSkewed) ? forward.NormOrtoLeft() : forward.NormOrtoRight()) * 65f;
            mainBody.UpdateOrigin(origin, rotation);
        }

        private void OnDrawGizmos()
        {
            mainBody.OnDrawGizmos();
        }

        private void UpdatePositionalData()
        {
            var leader = roachLister.leaderRoach;
            if (leader != null)
            {
                position = leader.position;
                rotation = leader.platoon.rotationY;
                forward = leader.platoon.forwardXZ;
            }
            else
            {
                // Without a leader, position and forward keep their last values and only rotation
                // is reset.
                rotation = Quaternion.identity;
            }

            centerOfMass = Queries.GetCenterOfMass(roachLister.roaches.Select(r => r.position));
        }
        #region Public Interface

        public void AddRoach(RoachAI newRoach)
        {
            mainBody.AddRoach(newRoach);
            UpdatePositionalData();
        }

        public void RemoveRoach(RoachAI roach)
        {
            mainBody.RemoveRoach(roach);
            UpdatePositionalData();
        }

        public Vector3 GetPosition(RoachAI roach)
        {
            return mainBody.GetPosition(roach);
        }

        public Vector3 GetPosition(RoachAI roach, Matrix4x4 customMatrix)
        {
            return mainBody.GetPosition(roach, customMatrix);
        }
        #endregion
    }
}
