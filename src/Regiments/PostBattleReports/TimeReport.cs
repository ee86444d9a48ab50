/*
 * Stamps a moment with both the wall-clock time and the game's elapsed span.
 */
using System;
using UnityEngine;

namespace meldefen.Regiments.PostBattleReports
{
    public class TimeReport
    {
        public TimeSpan gameSpan;
        public DateTime dateTime;

        public TimeReport() { }

        public static TimeReport GetCurrentTimeReport()
        {
            return new TimeReport
            {
                dateTime = DateTime.Now,
                gameSpan = GameTime.active.gameSpan
            };
        }

        /// <summary>
        /// Uses only its argument, not this report's fields, and passes it to GameTime for
        /// formatting.
        /// </summary>
        public string ToPrintableTime(TimeSpan span)
        {
            return GameTime.ToPrintableTime(span);
        }
    }
}
