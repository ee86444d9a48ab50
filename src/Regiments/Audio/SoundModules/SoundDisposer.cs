/*
 * Watches an AudioSource, and once it stops playing hands it back to SoundEffectsManager together
 * with the SoundParameters it came from.
 */
using UnityEngine;

namespace meldefen.Regiments.Audio.SoundModules
{
   public class SoundDisposer : MonoBehaviour
   {
      public SoundParameters parentParams;
      private AudioSource aSource;

      private void Start()
      {
         aSource = GetComponent<AudioSource>();
      }

      private void Update()
      {
         // Start must have run first, so aSource is set before this check.
         if (!aSource.isPlaying)
         {
            SoundEffectsManager.active.ReleaseSound(parentParams, aSource);
         }
      }
   }
}
