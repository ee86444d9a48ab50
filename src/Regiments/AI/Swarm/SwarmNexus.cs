/*
 * Hub holding references to one swarm's five components, through which SwarmBase subclasses find
 * each other.
 */
using UnityEngine;
namespace meldefen.Regiments.AI.Swarm
{
    public class SwarmNexus : MonoBehaviour
    {
        [HideInInspector]
        public SwarmAI swarm;

        [HideInInspector]
        public SwarmThreats threats;

        [HideInInspector]
        public SwarmBehaviour behaviour;

        [HideInInspector]
        public SwarmRoachLister roachLister;

        [HideInInspector]
        public SwarmFormationManager formations;
    }
}
