/*
 * Plays one approach sound per shot, timed so that the clip can finish near impact. OnPlaced picks
 * a clip and turns its length into a trigger distance. Update then plays the clip once, when
 * core.distToLastPos drops below that distance. The sound is attached to the projectile's
 * transform.
 */
using System.Collections.Generic;
using meldefen.Regiments.Audio;
using UnityEngine;

namespace meldefen.Regiments.Projectiles
{
    public class ProjectileAudio_Ballistic : ProjectileModuleBase
    {
        public List<SoundParameters> approachSounds = new List<SoundParameters>();

        SoundParameters randomSound;
        float terminalDistance;
        bool playedOnApproach;

        public override void OnPlaced(bool isTargetValid)
        {
            base.OnPlaced(isTargetValid);
            randomSound = approachSounds.GetRandom();
            // Trigger distance is the ground covered at maxSpeed during 90% of the clip; for
            // example, speed 600 and a 2 s clip give 600 * 2 * 0.9 = 1080 units.
            terminalDistance = movement.maxSpeed * randomSound.clip.length * 0.9f;
            // Reset on every placement so that a reused projectile can play its approach sound
            // again.
            playedOnApproach = false;
        }

        protected virtual void Update()
        {
            if (!playedOnApproach && core.distToLastPos < terminalDistance)
            {
                // The sound is passed the transform rather than a position.
                SoundEffectsManager.active.PlaySound(randomSound, transform);
                playedOnApproach = true;
            }
        }
    }
}
