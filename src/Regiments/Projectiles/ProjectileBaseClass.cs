/*
 * Abstract base for projectile components that gives them shared references to the core, values,
 * warheads and mover, plus shorthand for the transform's pose. InitByNexus copies those references
 * from a ProjectileNexus, and derived modules read them from Awake onwards.
 */
using UnityEngine;

namespace meldefen.Regiments.Projectiles
{
    public abstract class ProjectileBaseClass : MonoBehaviour
    {
        [HideInInspector] public ProjectileCore core;
        [HideInInspector] public ProjectileValues values;
        [HideInInspector] public ProjectileWarheads warheads;
        [HideInInspector] public ProjectileMover_Basic movement;

        public Vector3 position => transform.position;
        public Quaternion rotation => transform.rotation;

        protected virtual void Awake() { }

        /// <summary>
        /// Copies the four shared references; nothing else here fills them in.
        /// </summary>
        public void InitByNexus(ProjectileNexus nexus)
        {
            core = nexus.core;
            values = nexus.values;
            warheads = nexus.warheads;
            movement = nexus.movement;
        }
    }
}
