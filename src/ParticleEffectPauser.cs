using UnityEngine;

namespace meldefen
{
    /// <summary>Restart a particle system at a fixed moment whenever the game object is enabled</summary>
    public class ParticleEffectPauser : MonoBehaviour
    {
        public float playMoment = 5f;

        private void OnEnable() {
            // Simulate restarts and pauses, so each enable freezes the effect at playMoment
            // seconds.
            GetComponent<ParticleSystem>().Simulate(playMoment, withChildren: true);
        }
    }
}
