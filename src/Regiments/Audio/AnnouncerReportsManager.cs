/*
 * A scene singleton, reached through active, that plays announcer voice reports. On Start it
 * attaches an AnnouncerReportPlayer on its own audio source. It also creates an empty report queue
 * and one repetition tracker for each entry of voiceReportParameters.
 */
namespace meldefen.Regiments.Audio
{
	public class AnnouncerReportsManager : ReportsManagerBase
	{
		public static AnnouncerReportsManager active => ia.instance;
		private static SceneSingletonAccessor<AnnouncerReportsManager> ia = new SceneSingletonAccessor<AnnouncerReportsManager>(false);

		protected override void Start()
		{
			base.Start();
			var announcerVR = gameObject.AddComponent<AnnouncerReportPlayer>();
			announcerVR.Init(gameObject.AttachAudioSource("AnnouncerReportsSource"));
			vrPlayer = announcerVR;
			voiceReports = new System.Collections.Generic.Queue<VoiceReport>();

			voiceReportsRepetitions = new System.Collections.Generic.List<VoiceReportRepetition>();
			// Trackers are added in the same order as voiceReportParameters.
			voiceReportParameters.ForEach(aep => voiceReportsRepetitions.Add(new VoiceReportRepetition(aep)));
		}
	}
}
