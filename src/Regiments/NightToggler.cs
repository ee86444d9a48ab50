/*
 * Once at scene setup, activates or deactivates the subjects according to mode and whether it is
 * night. There is no per-frame check afterwards.
 */
namespace meldefen.Regiments
{
    using System.Collections.Generic;
    using UnityEngine;

    public class NightToggler : SceneBehaviour
    {
        public enum eMode { EnableIfNight, DisableIfNight, EnableIfDay, DisableIfDay }

        public List<GameObject> subjects;
        public eMode mode = eMode.DisableIfDay;



        public override bool IS_UPDATE_RECEIVER { get { return false; } }



        protected override void OnSceneSetUp()
        {
            base.OnSceneSetUp();

            // Each mode acts only in its own condition and leaves the subjects untouched
            // otherwise, so DisableIfDay at night does not re-enable them.
            switch (mode)
            {
                case eMode.DisableIfDay:
                    if (GameQueries.isNight)
                        return;
                    subjects.ForEach(s => s.SetActiveLazy(false));
                    break;

                case eMode.EnableIfDay:
                    if (GameQueries.isNight)
                        return;
                    subjects.ForEach(s => s.SetActiveLazy(true));
                    break;

                case eMode.DisableIfNight:
                    if (!GameQueries.isNight)
                        return;
                    subjects.ForEach(s => s.SetActiveLazy(false));
                    break;

                // Same effect as the other cases, written as a single if instead of an early
                // return.
                case eMode.EnableIfNight:
                    if (GameQueries.isNight)
                        subjects.ForEach(s => s.SetActiveLazy(true));
                    break;
            }
        }
    }
}
