/*
 * Plays announcer voice reports through one AudioSource on the announcer mixer channel. Init must
 * run before PlayReport, whose coroutine plays one clip and keeps isPlaying true while it runs.
 */
using System.Collections;
using UnityEngine;

namespace meldefen.Regiments.Audio
{
   public class AnnouncerReportPlayer : ReportPlayerBase
   {
      public void Init(AudioSource radioMessageAS)
      {
         this.radioMessageAS = radioMessageAS;
         this.radioMessageAS.priority = 1;
         this.radioMessageAS.outputAudioMixerGroup = AudioVolumeManager.active.ChAnnouncer;
      }

      public override void PlayReport(VoiceReport report)
      {
         currentReport = report;

         // Each call starts a new coroutine and does not stop one that is already running.
         StartCoroutine(PlayReportSound(report));
      }

      private IEnumerator PlayReportSound(VoiceReport report)
      {
         isPlaying = true;

         // The clip always comes from the American voice set, whatever nationality the report
         // carries.
         radioMessageAS.clip = report.parameters.GetRandomSound(eVoiceReportNationality.American);
         radioMessageAS.Play();

         // The wait is 85–100% of the clip length, so isPlaying can clear a little before the clip
         // ends.
         yield return new WaitForSecondsRealtime(radioMessageAS.clip.length * Random.Range(0.85f, 1f));

         isPlaying = false;
      }
   }
}
