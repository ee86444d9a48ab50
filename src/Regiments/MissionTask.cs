/*
 * Drives one mission task line in the UI: its localized text, set through an L10NTextReplacer, and
 * the colors of its icon and text, chosen by its status. Init sets the text and makes the task
 * Active. Later SetState calls change the status, play an announcer report on Completed or Failed
 * unless isSilent is set, and recolor both icon and text. Hidden makes the icon and text fully
 * transparent.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using meldefen.Localization;
using meldefen.Regiments.Audio;

namespace meldefen.Regiments
{
    /// <summary>
    /// MissionTask is a text object displayed in the middle of the screen.
    /// Tasks can be active, completed, failed or inactive, and have a special graphic.
    /// Tasks are used to set up conditions of the win and lose states 
    /// and can also describe secondary goals.
    /// </summary>
    public class MissionTask : MonoBehaviour
    {

        public Image icon;

        // Text
        public TextMeshProUGUI text;
        /// <summary>
        /// Receives the localization IDs and replacements; the shown text comes from it.
        /// </summary>
        public L10NTextReplacer locTR;

        [Space(5)]

        public Color inactiveTaskColor;
        public Color activeTaskColor;
        public Color completedTaskColor;
        public Color failedTaskColor;

        /// <summary>
        /// Written only by SetState.
        /// </summary>
        public eMissionTaskStatuses status { get; protected set; }

        public void Init(string[] taskLocID, string[][] replacements = null)
        {
            SetLocIDs(taskLocID, replacements);
            // Init goes through the non-silent path, but Active triggers no report.
            SetState(eMissionTaskStatuses.Active);
        }

        public void SetLocIDs(params string[] locIDs)
        {
            locTR.SetID(locIDs);
        }
        /// <summary>
        /// Array form that also accepts replacements; the params overload passes IDs alone.
        /// </summary>
        public void SetLocIDs(string[] locIDs, string[][] replacements = null)
        {
            locTR.SetID(locIDs, replacements);
        }

        public void SetState(eMissionTaskStatuses state, bool isSilent = false)
        {
            // The status is stored before the color switches, so an unknown value is recorded
            // before ChangeIcon throws ArgumentOutOfRangeException.
            status = state;

            if (!isSilent)
            {
                // The previous status is not compared, so setting Completed twice plays the report
                // twice.
                if (status == eMissionTaskStatuses.Completed)
                {
                    AnnouncerReportsManager.active.AddVoiceReport(eVoiceReportTypes.Announcer_ObjectiveCompleted, eVoiceReportNationality.American);
                }
                else if (status == eMissionTaskStatuses.Failed)
                {
                    AnnouncerReportsManager.active.AddVoiceReport(eVoiceReportTypes.Announcer_ObjectiveFailed, eVoiceReportNationality.American);
                }
            }

            ChangeIcon(status);
            ChangeTextStyle(status);
        }

        private void ChangeIcon(eMissionTaskStatuses status)
        {
            switch (status)
            {
                case eMissionTaskStatuses.Inactive:
                    icon.color = inactiveTaskColor;
                    break;
                case eMissionTaskStatuses.Active:
                    icon.color = activeTaskColor;
                    break;
                case eMissionTaskStatuses.Completed:
                    icon.color = completedTaskColor;
                    break;
                case eMissionTaskStatuses.Failed:
                    icon.color = failedTaskColor;
                    break;
                case eMissionTaskStatuses.Hidden:
                    // This makes the icon vanish
                    icon.color = Color.clear;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void ChangeTextStyle(eMissionTaskStatuses status)
        {
            switch (status)
            {
                case eMissionTaskStatuses.Inactive:
                    // Text is a half-way blend of white and the status color, alpha included; a
                    // pure red status (1,0,0) gives (1,0.5,0.5).
                    text.color = Color.Lerp(Color.white, inactiveTaskColor, 0.5f);
                    break;
                case eMissionTaskStatuses.Active:
                    text.color = Color.Lerp(Color.white, activeTaskColor, 0.5f);
                    break;
                case eMissionTaskStatuses.Completed:
                    text.color = Color.Lerp(Color.white, completedTaskColor, 0.5f);
                    break;
                case eMissionTaskStatuses.Failed:
                    text.color = Color.Lerp(Color.white, failedTaskColor, 0.5f);
                    break;
                case eMissionTaskStatuses.Hidden:
                    // This makes the text vanish
                    text.color = Color.clear;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
