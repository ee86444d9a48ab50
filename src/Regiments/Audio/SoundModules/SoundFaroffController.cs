/*
 * Muffles a sound source as the main listener moves away from it. Start adds a Forest reverb and a
 * low-pass filter, and Update sets the filter's cutoff from the distance to the listener.
 */
using UnityEngine;

namespace meldefen.Regiments.Audio.SoundModules
{
   public class SoundFaroffController : MonoBehaviour
   {
      private AudioListener listener;
      private AudioReverbFilter reverb;
      private AudioLowPassFilter lowPass;

      private AudioSource aSource;

      /// <summary>
      /// With these values the cutoff falls from 10000 Hz at 400 m to 1500 Hz at 1200 m.
      /// </summary>
      private const float minCutoff = 10000f;
      private const float maxCutoff = 1500f;
      private const float maxDist = 1200f;
      private const float minDist = 400f;

      private const float maxPitch = 1f;
      private const float minPitch = 0.6f;
      private float initPitch = 1f;

      private void Start()
      {
         // The listener is looked up only once, so it must exist when Start runs.
         listener = StructMarkerManager.GetGO(eStructureMarkers.MainListener, false).GetComponent<AudioListener>();
         reverb = gameObject.AddComponent<AudioReverbFilter>();
         reverb.reverbPreset = AudioReverbPreset.Forest;

         aSource = gameObject.GetComponent<AudioSource>();
         initPitch = aSource.pitch;

         lowPass = gameObject.AddComponent<AudioLowPassFilter>();
         lowPass.cutoffFrequency = 22000;
      }

      private void Update()
      {
         var dist = listener.transform.position.DistTo(transform.position);

         // Closer than 400 m the filter is fully open at 22000 Hz. This makes a jump to 10000 Hz
         // at the 400 m edge.
         if (dist < minDist)
         {
            lowPass.cutoffFrequency = 22000;
            return;
         }

         // InverseLerp clamps to 0..1, so at 800 m this gives 0.5 and a cutoff of 5750 Hz, and
         // beyond 1200 m the cutoff stays at 1500 Hz.
         var normalized = Mathf.InverseLerp(minDist, maxDist, dist);
         lowPass.cutoffFrequency = Mathf.Lerp(minCutoff, maxCutoff, normalized);
      }
   }
}
