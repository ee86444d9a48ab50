/*
 * On Start, advances the particle system by simTime seconds, optionally restarting it first, then
 * plays it so it starts mid-effect.
 */
using UnityEngine;

namespace meldefen
{
    /// <summary>Simulate a particle system at start</summary>
    public class ParticleSystemPresim : MonoBehaviour
    {
        public float simTime = 10;
        public bool withChildren = true;
        public bool restart = true;

        void Start() {
            var ps = gameObject.GetComponent<ParticleSystem>();
            ps.Simulate(simTime, withChildren, restart);
            ps.Play();
        }
    }
}
