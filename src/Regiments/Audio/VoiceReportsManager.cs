/*
 * Voice report manager that builds its playback chain in Start. A VoiceReportPlayer gets a
 * filtered voice source, two filtered squelch sources and an unfiltered background source. Start
 * then creates the queue and one repetition record per parameters entry, which the base class's
 * throttle looks up. Reports can only be queued after Start has run.
 */
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.Audio
{
    public class VoiceReportsManager : ReportsManagerBase
    {
        private static SceneSingletonAccessor<VoiceReportsManager> ia = new SceneSingletonAccessor<VoiceReportsManager>(false);
        public static VoiceReportsManager active { get { return ia.instance; } }

        #region VARS
        public List<AudioClip> radioSquelchs;
        public AudioClip radioBkg;
        #endregion

        #region LOGIC
        protected override void Start()
        {
            base.Start();

            var player = gameObject.AddComponent<VoiceReportPlayer>();
            player.Init(MakeSource("VoiceReportsSource"),
                MakeSource("SquelchSource"),
                MakeSource("SquelchSource"),
                MakeRadioBkgSource("RadioBkg"),
                radioSquelchs);
            vrPlayer = player;
            voiceReports = new Queue<VoiceReport>();
            voiceReportsRepetitions = new List<VoiceReportRepetition>();
            voiceReportParameters.ForEach(aep => voiceReportsRepetitions.Add(new VoiceReportRepetition(aep)));
        }

        /// <summary>
        /// Gives a source a radio sound through a low-pass and a distortion filter on the source's
        /// GameObject. When GameQueries.isNBC is true, the pitch drops to 0.93, the cutoff falls
        /// from 3000 to 1800 Hz and the resonance rises from 1 to 2.
        /// </summary>
        protected AudioSource MakeSource(string name)
        {
            var source = AudioSourceExtensions.AttachAudioSource(gameObject, name);
            source.pitch = GameQueries.isNBC ? 0.93f : 1f;

            var filter = source.gameObject.AddComponent<AudioLowPassFilter>();
            filter.cutoffFrequency = GameQueries.isNBC ? 1800 : 3000;
            filter.lowpassResonanceQ = GameQueries.isNBC ? 2 : 1;

            var distort = source.gameObject.AddComponent<AudioDistortionFilter>();
            distort.distortionLevel = 0.9f;

            return source;
        }

        /// <summary>
        /// Carries the radioBkg clip with no filters and no pitch change.
        /// </summary>
        protected AudioSource MakeRadioBkgSource(string name)
        {
            var source = AudioSourceExtensions.AttachAudioSource(gameObject, name);
            source.clip = radioBkg;
            return source;
        }
        #endregion
    }
}
