/*
 * Fades an AudioSource on the same GameObject toward a target volume. Play and Stop only move the
 * target, and Update moves the volume toward it each frame.
 */
using UnityEngine;

namespace meldefen.Regiments.Audio.SoundModules
{
   public class AudioFader : MonoBehaviour
   {
      [Range(0.1f, 30f)] public float fadeTime = 0.2f;
      public bool isScaledTime = true;
      public float volumeMod = 1;

      private AudioSource aSource;

      public float fullVolume;
      public float target;
      public float current;

      private void Awake()
      {
         aSource = GetComponent<AudioSource>();
         // The volume set on the source at Awake becomes the level that Play fades up to.
         fullVolume = aSource.volume;
         current = 0f;
         target = 0f;
         // The source starts playing silently, so a later Play only has to raise the target.
         aSource.Play();
      }

      public void Play()
      {
         if (!aSource.isPlaying)
            aSource.Play();

         target = fullVolume;
      }

      public void Stop()
      {
         target = 0f;
      }

      public void HardStop()
      {
         target = 0;
         current = 0;
         aSource.Stop();
      }

      private void Update()
      {
         var dt = isScaledTime ? Time.deltaTime : Time.unscaledDeltaTime;

         // The rate is 1/fadeTime per second. With fadeTime 0.2 that is 5 per second, so a full
         // fade from 0 to 1 takes 0.2 s.
         current = Mathf.MoveTowards(current, target, 1 / fadeTime * dt);

         aSource.volume = current * volumeMod;

         // Once the fade-out reaches silence, the source is stopped rather than left playing at
         // zero volume.
         if (aSource.volume == 0 && target == 0 && aSource.isPlaying)
         {
            aSource.Stop();
         }
      }
   }
}
