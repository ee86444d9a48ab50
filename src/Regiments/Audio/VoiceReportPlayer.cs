/*
 * Plays radio-style voice reports in a fixed order: background hiss fades in, then a start
 * squelch, the voice clip, and an end squelch, and then the hiss fades out. All sources go to the
 * voice-report mixer channel, and Update handles the background fade.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.Audio
{
   public class VoiceReportPlayer : ReportPlayerBase
   {
      protected AudioSource startSquelchAS;
      protected AudioSource endSquelchAS;

      protected AudioSource radioBkgAS;

      /// <summary>
      /// The start and end squelch clips are each picked at random from this list.
      /// </summary>
      protected List<AudioClip> radioSquelchs;

      /// <summary>
      /// The volume that Update moves radioBkgAS toward.
      /// </summary>
      private float bkgTargetVolume;

      public void Init(AudioSource radioMessageAS, AudioSource startSquelchAS, AudioSource endSquelchAS, AudioSource radioBkgAS, List<AudioClip> radioSquelchs)
      {
         this.radioSquelchs = radioSquelchs;

         this.radioMessageAS = radioMessageAS;
         this.radioMessageAS.priority = 1;
         this.radioMessageAS.volume = 0.2f;

         startSquelchAS.volume = 0.1f;
         endSquelchAS.volume = 0.1f;
         this.startSquelchAS = startSquelchAS;
         this.endSquelchAS = endSquelchAS;

         this.radioBkgAS = radioBkgAS;
         // The background loop starts playing at volume 0 and stays silent until a report raises
         // the target.
         radioBkgAS.volume = 0;
         bkgTargetVolume = 0;

         this.radioMessageAS.outputAudioMixerGroup = AudioVolumeManager.active.ChVoiceReports;

            startSquelchAS.outputAudioMixerGroup = AudioVolumeManager.active.ChVoiceReports;
            endSquelchAS.outputAudioMixerGroup = AudioVolumeManager.active.ChVoiceReports;
            radioBkgAS.outputAudioMixerGroup = AudioVolumeManager.active.ChVoiceReports;

            radioBkgAS.Play();
         radioBkgAS.loop = true;
      }

      public override void PlayReport(VoiceReport report)
      {
         currentReport = report;

         // Each call starts a new coroutine and does not stop one that is already running.
         StartCoroutine(PlayReportSound(report));
      }

      public override void Stop()
      {
         base.Stop();

         // The background fades out through Update instead of being cut.
         bkgTargetVolume = 0;
         isPlaying = false;

         startSquelchAS.Stop();
         endSquelchAS.Stop();
      }

      private void Update()
      {
         // Moves 3 volume units per real second, so a fade from 0 to 1 takes about 0.33 s, even
         // while the game is paused.
         radioBkgAS.volume = Mathf.MoveTowards(radioBkgAS.volume, bkgTargetVolume, 3f * Time.unscaledDeltaTime);
      }

      private IEnumerator PlayReportSound(VoiceReport report)
      {
         isPlaying = true;
         bkgTargetVolume = 1;

         startSquelchAS.clip = radioSquelchs.GetRandom();
         startSquelchAS.Play();

         // Waiting only 50–75% of the squelch length lets the voice overlap the squelch's tail.
         yield return new WaitForSecondsRealtime(startSquelchAS.clip.length * Random.Range(0.5f, 0.75f));

         AudioClip clip = report.parameters.GetRandomSound(report.nationality);

         // When no clip is available the report ends early, with no end squelch, and the hiss
         // fades out.
         if (clip == null)
         {
            bkgTargetVolume = 0;
            isPlaying = false;

            yield break;
         }

         radioMessageAS.clip = clip;
         radioMessageAS.Play();

         yield return new WaitForSecondsRealtime(radioMessageAS.clip.length * Random.Range(0.85f, 1f));

         endSquelchAS.clip = radioSquelchs.GetRandom();
         endSquelchAS.Play();

         yield return new WaitForSecondsRealtime(endSquelchAS.clip.length * Random.Range(0.5f, 0.75f));

         bkgTargetVolume = 0;
         isPlaying = false;
      }
   }

   public class VoiceReportRepetition
   {
      public VoiceReportParameters parameters;
      /// <summary>
      /// Starts at infinity, so the report counts as never having been called.
      /// </summary>
      public float timeSinceLastCall;

      public VoiceReportRepetition(VoiceReportParameters parameters)
      {
         this.parameters = parameters;
         this.timeSinceLastCall = Mathf.Infinity;
      }
   }
}
