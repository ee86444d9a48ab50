/*
 * Tracks one float value and fires callbacks when a change crosses a registered threshold. Each
 * level stores a hysteresis range: rising past its ceiling counts as exceeding, and falling below
 * its floor counts as subceeding, so a value wobbling between the two bounds does not retrigger.
 * SetNewValue checks levels in insertion order when rising and in reverse order otherwise. If
 * levels are added in ascending order, callbacks therefore fire in the order the thresholds are
 * crossed. Each callback receives its level's list index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen
{
    public class FloatTransition
    {
        private class FloatLevel
        {
            public FloatRange hysterRange;
            public Action<int> OnExceed;
            public Action<int> OnSubceed;
            public bool invertFloorCeil;

            public FloatLevel(FloatRange hysterRange, Action<int> OnExceed, Action<int> OnSubceed, bool invertFloorCeil = false)
            {
                this.hysterRange = hysterRange;
                this.invertFloorCeil = invertFloorCeil;

                this.OnExceed = OnExceed;
                this.OnSubceed = OnSubceed;
            }

            /// <summary>
            /// With floor 9.75 and ceil 10: going 9 → 11 returns Exceeded, 11 → 9.8 returns
            /// NoChange because 9.8 is still above the floor, and 9.8 → 9 returns Subceeded.
            /// </summary>
            public eLevelTransitType CheckForEvent(float before, float after)
            {
                var transitCeil = invertFloorCeil ? hysterRange.floor : hysterRange.ceil;
                var transitFloor = invertFloorCeil ? hysterRange.ceil : hysterRange.floor;

                //! Check exceed
                if (before <= transitCeil && after > transitCeil)
                {
                    return eLevelTransitType.Exceeded;
                }

                //! Check subceed
                if (before >= transitFloor && after < transitFloor)
                {
                    return eLevelTransitType.Subceeded;
                }

                return eLevelTransitType.NoChange;
            }

        }

        public float value { get; protected set; }

        private List<FloatLevel> levels;

        public FloatTransition(float value)
        {
            this.value = value;

            levels = new List<FloatLevel>();
        }


        public void AddLevel(float value, Action<int> OnExceed, Action<int> OnSubceed)
        {
            // The default hysteresis factor is 0.975, so a level at 10 gets bounds of 9.75 and 10.
            AddLevel(value, 0.975f, OnExceed, OnSubceed);
        }

        public void AddLevel(float value, float hysterPercentage, Action<int> OnExceed, Action<int> OnSubceed)
        {
            var hysterRange = new FloatRange(value * hysterPercentage, value);

            AddLevel(hysterRange, OnExceed, OnSubceed);
        }

        public void AddLevel(FloatRange hysterRange, Action<int> OnExceed, Action<int> OnSubceed)
        {
            var level = new FloatLevel(hysterRange, OnExceed, OnSubceed);
            levels.Add(level);
        }

        public void ChangeValueBy(float change)
        {
            float afterValue = this.value + change;
            SetNewValue(afterValue);
        }

        public void SetNewValue(float newValue)
        {
            float before = value;
            float after = newValue;
            value = newValue;

            // Equal values take the descending branch, but no level can fire then, because both
            // checks need before and after to differ.
            if (after > before)
            {
                for (int ii = 0; ii < levels.Count; ii++)
                {
                    CheckForEvent(ii, before, after);
                }
            } else
            {
                for (int ii = levels.Count - 1; ii >= 0; ii--)
                {
                    CheckForEvent(ii, before, after);
                }
            }
        }

        public enum eLevelTransitType
        {
            Exceeded,
            NoChange,
            Subceeded
        }

        /// <summary>
        /// Null callbacks are allowed and skipped.
        /// </summary>
        private void CheckForEvent(int ii, float before, float after)
        {
            var transit = levels[ii].CheckForEvent(before, after);

            if (transit == eLevelTransitType.Exceeded)
            {
                if(levels[ii].OnExceed != null)
                    levels[ii].OnExceed(ii);
            }

            if (transit == eLevelTransitType.Subceeded)
            {
                if (levels[ii].OnSubceed != null)
                    levels[ii].OnSubceed(ii);
            }
        }
    }
}
