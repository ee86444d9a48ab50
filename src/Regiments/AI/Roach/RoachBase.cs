/*
 * Shared base for roach components: each one reads the platoon, its sibling components and the
 * flat XZ position through its RoachNexus, which must be assigned before use.
 */
using meldefen.Regiments.Platoons;
using UnityEngine;

namespace meldefen.Regiments.AI.Roach
{
    public abstract class RoachBase : MonoBehaviour
    {
        [HideInInspector] public RoachNexus nexus;

        public PlatoonCore platoon => this.nexus.platoon;
        public RoachAI roach => this.nexus.roach;
        public RoachLogic logic => this.nexus.logic;
        public RoachDangerometer danger => this.nexus.danger;
        public Vector3 position => this.platoon.positionXZ;
    }
}
