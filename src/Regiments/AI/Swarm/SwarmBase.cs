/*
 * Base for swarm components that reach their siblings through a shared SwarmNexus; nexus must be
 * assigned before any of these properties is read.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace meldefen.Regiments.AI.Swarm
{
    public abstract class SwarmBase : MonoBehaviour
    {
        [HideInInspector]
        public SwarmNexus nexus;

        public SwarmAI swarm => nexus.swarm;

        public SwarmThreats threats => nexus.threats;

        public SwarmBehaviour behaviour => nexus.behaviour;

        public SwarmRoachLister roachLister => nexus.roachLister;

        public SwarmFormationManager formations => nexus.formations;
    }
}
