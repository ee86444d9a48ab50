/*
 * Plays one randomly chosen sound at the projectile's position when core raises BurstStarted,
 * using the same cached-list check as the spawn-sound module.
 */
using System.Collections.Generic;
using meldefen.Regiments.Audio;

namespace meldefen.Regiments.Projectiles
{
    public class ProjectileAudio_Burst : ProjectileModuleBase
    {
        public List<SoundParameters> spawnSounds = new List<SoundParameters>();

        bool hasSounds;

        protected override void Awake()
        {
            base.Awake();
            // Cached once in Awake; later edits to spawnSounds do not change it.
            hasSounds = !spawnSounds.IsNullOrEmpty();
        }

        public override void OnBurstStart()
        {
            base.OnBurstStart();

            if (hasSounds)
            {
                SoundParameters s = spawnSounds.GetRandom();
                SoundEffectsManager.active.PlaySound(s, transform.position);
            }
        }
    }
}
