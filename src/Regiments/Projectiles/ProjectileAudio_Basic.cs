/*
 * Plays one randomly chosen spawn sound at the projectile's position each time the projectile is
 * placed. Whether any sounds exist is worked out once in Awake.
 */
using System.Collections.Generic;
using meldefen.Regiments.Audio;
using UnityEngine;

namespace meldefen.Regiments.Projectiles
{
    public class ProjectileAudio_Basic : ProjectileModuleBase
    {
        public List<SoundParameters> spawnSounds = new List<SoundParameters>();

        bool hasSounds;

        protected override void Awake()
        {
            base.Awake();
            // Cached once, so sounds added to the list after Awake are not played.
            hasSounds = !spawnSounds.IsNullOrEmpty();
        }

        public override void OnPlaced(bool isTargetValid)
        {
            base.OnPlaced(isTargetValid);

            if (hasSounds)
            {
                SoundParameters s = spawnSounds.GetRandom();
                // Played at a fixed world position, so the sound does not follow the projectile.
                SoundEffectsManager.active.PlaySound(s, transform.position);
            }
        }

        public override void OnTargetReached()
        {
            base.OnTargetReached();
        }
    }
}
