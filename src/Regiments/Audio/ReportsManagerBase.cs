/*
 * Base for managers that queue voice reports and play them one at a time. AddVoiceReport drops
 * reports the player cannot see, attaches the matching parameters and enqueues the report.
 * SceneUpdate dequeues at most one report per frame, and only while the player is idle. A report
 * that is no longer relevant or was repeated too soon is discarded. Derived classes must create
 * vrPlayer, voiceReports and voiceReportsRepetitions before the first update.
 */
using System.Collections.Generic;
using meldefen.Regiments.Commanders;
using UnityEngine;

namespace meldefen.Regiments.Audio
{
    public abstract class ReportsManagerBase : SceneAudioManager 
    {
        protected Queue<VoiceReport> voiceReports;
        protected ReportPlayerBase vrPlayer;
        /// <summary>
        /// One entry per parameters asset, each tracking the unscaled time since a report of that
        /// kind last played.
        /// </summary>
        protected List<VoiceReportRepetition> voiceReportsRepetitions;

        public List<VoiceReportParameters> voiceReportParameters;

        public bool isAudioMessagePlaying => vrPlayer.isPlaying;

        protected override void SceneUpdate()
        {
            // All repetition timers advance each frame, including frames where nothing is played.
            for (var i = 0; i < voiceReportsRepetitions.Count; i++)
            {
                voiceReportsRepetitions[i].timeSinceLastCall += Time.unscaledDeltaTime;
            }

            if(voiceReports.Count > 0 && !isAudioMessagePlaying)
            {
                var vr = voiceReports.Dequeue();
                // A report that fails this check is dropped, not requeued.
                if(IsActual(vr))
                {
                    PlayReport(vrPlayer, vr);
                }
            }
        }

        public void AddVoiceReport(eVoiceReportTypes vrType, eVoiceReportNationality nationality = eVoiceReportNationality.American)
        {
            AddVoiceReport(new VoiceReport(vrType, nationality));
        }

        public void AddVoiceReport(eVoiceReportTypes vrType, Commander commander, eVoiceReportNationality nationality)
        {
            AddVoiceReport(new VoiceReport(vrType, commander, nationality));
        }

        /// <summary>
        /// Irrelevant reports are discarded silently. A report type with no entry in
        /// voiceReportParameters throws, so every type used must be configured.
        /// </summary>
        public void AddVoiceReport(VoiceReport audioEvent)
        {
            if(!IsMessageRelevantForPlayer(audioEvent))
            {
                return;
            }
            
            var parameters = voiceReportParameters.Find(aep => aep.eventType == audioEvent.eventType);
            if(parameters == null)
            {
                throw new UnityException("Voice Report for type " + audioEvent.eventType + " not found");
            }

            audioEvent.Init(parameters);
            voiceReports.Enqueue(audioEvent);
        }

        /// <summary>
        /// A report counts as visible if either its side or its commander passes the visibility
        /// check.
        /// </summary>
        protected bool IsMessageRelevantForPlayer(VoiceReport audioEvent)
        {
            return MessageVisibility.IsVisible(audioEvent.side, audioEvent.visType)
                || MessageVisibility.IsVisible(audioEvent.commander, audioEvent.visType);
        }

        protected void PlayReport(ReportPlayerBase player, VoiceReport report)
        {
            player.PlayReport(report);
        }
        
        /// <summary>
        /// alwaysActual skips both the staleness check and the throttle. Otherwise, with a
        /// maxRepeatDelay of 5 and a last play 3 seconds ago, the report is dropped and the timer
        /// is left as it is, so a report of the same kind can play once 5 seconds have passed.
        /// </summary>
        protected bool IsActual(VoiceReport report)
        {
            if (report.alwaysActual) return true;
            if (!report.IsActual()) return false;

            var repSpam = voiceReportsRepetitions.Find(aer => aer.parameters == report.parameters);
            if (repSpam.timeSinceLastCall < report.parameters.maxRepeatDelay)
            {
                return false;
            }
            repSpam.timeSinceLastCall = 0f; // обнуляем репИнтервал
            return true;
        }
    }
}
