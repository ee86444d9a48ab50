/*
 * Announcer for the static-defence mode that posts two hint messages after real-time delays once
 * it starts.
 */
using meldefen.Regiments.GUI.PlayerGUI;
using System.Collections;
using TMPro;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    public class StatDefAnnouncer : GameModeAnnouncerBase
    {
        private StatDefInitNexus nexus;

        protected override void Start()
        {
            base.Start();

            // Setup is not needed for the hints, so they run even if Setup is never called.
            StartCoroutine(DelayTaskPost());
        }

        public void Setup(StatDefInitNexus nexus)
        {
            this.nexus = nexus;
        }

        protected override void OnDisable() {
            base.OnDisable();
        }

        private IEnumerator DelayTaskPost() {
            // Realtime waits ignore the time scale, so the hints appear about 3 and 9 real seconds
            // after Start even while the game is paused.
            yield return new WaitForSecondsRealtime(3f);

            AnnouncerPanel.active.AddMessage(eAnnouncementType.Regular, "LS_AnnouncerMessage_Hint_StatDef");

            yield return new WaitForSecondsRealtime(6f);

            AnnouncerPanel.active.AddMessage(eAnnouncementType.Regular, "LS_AnnouncerMessage_Hint_StatDef2");
        }
    }
}
