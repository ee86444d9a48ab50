/*
 * Gathers a projectile's core, values, warheads and movement components in one place. In the
 * editor only, OnValidate fills any empty reference from the same GameObject. It then passes this
 * nexus to every ProjectileBaseClass component on the object through InitByNexus.
 */
using UnityEngine;
using meldefen.Regiments.Platoons;

namespace meldefen.Regiments.Projectiles
{
    public class ProjectileNexus : MonoBehaviour
    {
        public ProjectileCore core;

        public ProjectileValues values;
        public ProjectileWarheads warheads;

        public ProjectileMover_Basic movement;

        private void OnValidate()
        {
            if (Application.isPlaying)
                return;

            if (core == null)
                core = GetComponent<ProjectileCore>();
            if (values == null)
                values = GetComponent<ProjectileValues>();
            if (warheads == null)
                warheads = GetComponent<ProjectileWarheads>();
            if (movement == null)
                movement = GetComponent<ProjectileMover_Basic>();

            GetComponents<ProjectileBaseClass>().ForEach(p => p.InitByNexus(this));
        }
    }
}
