/*
 * Tracks elapsed time for the whole run and for each game scene. Awake zeroes both total spans,
 * scene setup zeroes gameSpan and records the wall-clock start, and scene unloading records the
 * end. Each frame adds scaled time to gameSpan only while in scene and to totalSpan always, and
 * unscaled time to totalSpan_Unscaled. ToPrintableTime formats a span for display.
 */
using System;
using UnityEngine;

namespace meldefen.Regiments {
    /// <summary>
    /// A game time keeper that resides in a scene
    /// </summary>
    public class GameTime : GlobalBehaviour {
        public DateTime gameStartTime;
        public DateTime gameEndTime;
        public DateTime appStartTime;

        public static GameTime active => ia.instance;
        static SingletonAccessor<GameTime> ia = new SingletonAccessor<GameTime>();

        public TimeSpan gameSpan { get; private set; }
        public TimeSpan totalSpan { get; private set; }
        public TimeSpan totalSpan_Unscaled { get; private set; }

        protected override void Awake() {
            base.Awake();
            totalSpan = TimeSpan.Zero;
            totalSpan_Unscaled = TimeSpan.Zero;
        }

        protected override void OnSceneSetUp() {
            base.OnSceneSetUp();
            gameSpan = TimeSpan.Zero;
            gameStartTime = DateTime.Now;
        }

        protected override void OnSceneUnloading() {
            base.OnSceneUnloading();
            gameEndTime = DateTime.Now;
        }

        void Update() {
            // Time.deltaTime is scaled, so with timeScale at 0 no game time accrues.
            if (GameQueries.isInScene)
                gameSpan += TimeSpan.FromSeconds(Time.deltaTime);
            totalSpan += TimeSpan.FromSeconds(Time.deltaTime);
            totalSpan_Unscaled += TimeSpan.FromSeconds(Time.unscaledDeltaTime);
        }

        public string GetPrintableGameSpan() {
            return ToPrintableTime(gameSpan);
        }

        public static string ToPrintableTime(TimeSpan span) {
            // Hours appear only from one full hour: 1h 5m 3s prints "1:05:03", 4m 7s prints
            // "04:07". span.Hours is the hour component, so 25 hours prints "1:" at the front.
            if ((int)span.TotalHours > 0)
                return span.Hours.ToString() + ":" + span.Minutes.ToString("00") + ":" + span.Seconds.ToString("00");
            else
                return span.Minutes.ToString("00") + ":" + span.Seconds.ToString("00");
        }
    }
}
