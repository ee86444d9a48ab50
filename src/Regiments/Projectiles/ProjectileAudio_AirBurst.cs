/*
 * Plays one random air-burst sound the first time the projectile comes within terminalDistance of
 * its end point; OnPlaced resets the flag so each placement can trigger it again.
 */
using UnityEngine;
using System.Collections.Generic;
using meldefen.Regiments.Audio;

namespace meldefen.Regiments.Projectiles
{
    /// <summary>
    /// Contains a list of air-burst sounds
    /// </summary>
    public class ProjectileAudio_AirBurst : ProjectileModuleBase
    {
        public List<SoundParameters> airBurstSounds;
        public float terminalDistance = 25f;

        bool terminalApproach;

        public override void OnPlaced(bool isTargetValid)
        {
            base.OnPlaced(isTargetValid);

            terminalApproach = false;
        }

        protected virtual void Update()
        {
            if (!terminalApproach)
            {
                if (core.distToLastPos < terminalDistance)
                {
                    // The flag is set before the empty-list check, so an empty list ends further
                    // checks without playing anything.
                    terminalApproach = true;
                    
                    if (airBurstSounds.Count == 0) { return; }

                    SoundEffectsManager.active.PlaySound(airBurstSounds.GetRandom(), transform, true);
                }
            }
        }
    }
}
