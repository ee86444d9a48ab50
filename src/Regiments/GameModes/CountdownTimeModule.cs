/*
 * Runs a countdown for a timed match on a timer from TimerManager. Init creates the timer stopped,
 * and Update starts it on the first frame after scene post-setup. Each later frame, Update adds to
 * the scaled and unscaled clocks, raises the 5-minute and 1-minute announcer warnings once each,
 * and plays countdown clicks near zero. AddTime and SetTime change the remaining time from
 * outside, for example from event cards.
 */
using UnityEngine;
using meldefen.Regiments.Audio;
using meldefen.Regiments.GUI.PlayerGUI;

namespace meldefen.Regiments.GameModes
{
    public class CountdownTimeModule : SceneBehaviour, ITimeModule
    {
        private MBTimer timeLimitTimer;

        /// <summary>
        /// Latches that keep each warning to a single firing per session, even if time is added
        /// back later.
        /// </summary>
        private bool fired5minWarning = false;
        private bool fired1minWarning = false;
        private bool timerLaunched = false;

        /// <summary>
        /// Seconds-left threshold for the next countdown click; it starts at 5 and drops by one per
        /// click.
        /// </summary>
        private int finalClicksCount;


        public void Init(float timeLimit)
        {
            // The timer is created stopped so the countdown does not run during scene setup;
            // Update starts it.
            timeLimitTimer = TimerManager.active.GetTimer(timeLimit);
            timeLimitTimer.Stop();

            finalClicksCount = 5;
        }

        /// <summary>
        /// For example, an interval of 1800 seconds reports 30 minutes.
        /// </summary>
        public float timeLimitMins { get { return timeLimitTimer.interval / 60f; } }

        public bool isCritical { get { return timeLimitTimer.timeLeft <= 300f; } }

        public bool isDone { get { return timeLimitTimer.isDone; } }

        public float displayTimeT { get { return timeLimitTimer.relativeTimeLeft; } }

        public float displayTime { get { return timeLimitTimer.timeLeft; } }

        public float timePassed { get; protected set; }

        public float realTimePassed { get; protected set; }


        /// <summary>
        /// Moves the remaining time and keeps the interval in step. If seconds is positive, the
        /// interval is raised to at least the new remaining time. If it is negative, the interval
        /// shrinks by the same amount, with a floor of 0. For example, with interval 1800, timeLeft
        /// 1000 and AddTime(-300), timeLeft becomes 700 and interval 1500.
        /// </summary>
        public void AddTime(float seconds)
        {
            float newTime = timeLimitTimer.timeLeft + seconds;
            timeLimitTimer.timeLeft = newTime;

            if (seconds >= 0)
                timeLimitTimer.interval = Mathf.Max(timeLimitTimer.interval, newTime);
            else
                timeLimitTimer.interval = Mathf.Max(0, timeLimitTimer.interval + seconds);
        }

        /// <summary>
        /// Only the remaining time changes; the interval stays as it is, so displayTimeT is not
        /// rescaled.
        /// </summary>
        public void SetTime(float seconds)
        {
            timeLimitTimer.timeLeft = seconds;
        }

        private void Update()
        {
            if (!isPostSetUpDone)
                return;

            // Start is deferred to the first frame after post-setup and runs only once.
            if (!timerLaunched)
            {
                timeLimitTimer.Start();
                timerLaunched = true;
            }

            realTimePassed += Time.unscaledDeltaTime;
            timePassed += Time.deltaTime;

            // isCritical compares against 300 seconds. If the match starts with 5 minutes or less,
            // this fires on the first frame.
            if (!fired5minWarning && isCritical)
            {
                AnnouncerPanel.active.AddMessage(eAnnouncementType.Important, new Color(1f, 0.5f, 0.2f), "LS_AnnouncerMessage_5min");
                AnnouncerReportsManager.active.AddVoiceReport(eVoiceReportTypes.Announcer_5min);
                fired5minWarning = true;
            }

            if (!fired1minWarning && timeLimitTimer.timeLeft <= 60f)
            {
                AnnouncerPanel.active.AddMessage(eAnnouncementType.Important, new Color(1f, 0.3f, 0.2f), "LS_AnnouncerMessage_1min");
                AnnouncerReportsManager.active.AddVoiceReport(eVoiceReportTypes.Announcer_1min);
                fired1minWarning = true;
            }

            // The threshold is scaled by time scale so clicks stay about one real second apart. At
            // timeScale 4 the first click comes at 20 game seconds left, then 16, then 12. At most
            // one click plays per frame.
            if (timeLimitTimer.timeLeft <= finalClicksCount * Mathf.Max(Time.timeScale, 1f))
            {
                UISoundsManager.active.PlaySound(UISoundsManager.active.countdownTimerSound, 2f);
                finalClicksCount--;
            }
        }
    }
}
