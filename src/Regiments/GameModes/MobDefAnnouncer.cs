/*
 * Turns evacuation-zone and transport events into announcer panel messages built from localization
 * IDs, with each zone's display name filled into the formatted strings. Setup must run before the
 * component is disabled. It stores the nexus and VP banking manager that OnDisable later uses to
 * unsubscribe the same handlers. Start calls the base start and schedules a one-off hint message
 * three real-time seconds later.
 */
using System.Collections;
using meldefen.Localization;
using meldefen.Regiments.GUI.PlayerGUI;
using meldefen.Regiments.Zones;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    public class MobDefAnnouncer : GameModeAnnouncerBase
    {
        /// <summary>
        /// Both fields are set only by Setup, and OnDisable dereferences both, so they must be
        /// assigned before the component is disabled.
        /// </summary>
        MobDefInitNexus nexus;
        MobDefVPBankingManager vpbank;

        protected override void Start()
        {
            base.Start();
            StartCoroutine(DelayTaskPost());
        }
        
        public void Setup(MobDefInitNexus nexus, MobDefVPBankingManager vpbank)
        {
            this.nexus = nexus;
            this.vpbank = vpbank;

            // Only the evac zones already in the zone manager's list when Setup runs get the four
            // handlers; the list is walked once per event.
            nexus.zoneManager.evacZones.ForEach(z =>
            {
                z.ZoneActivated += ZoneActivatedHandler;
            });
            nexus.zoneManager.evacZones.ForEach(z =>
            {
                z.ZoneDrained += ZoneDrainedHandler;
            });
            nexus.zoneManager.evacZones.ForEach(z =>
            {
                z.ZoneAborted += ZoneAbortedHandler;
            });
            nexus.zoneManager.evacZones.ForEach(z =>
            {
                z.ZonePillaged += ZonePillagedHandler;
            });
            vpbank.TransportDrained += TransportDrainedHandler;
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            // Mirrors Setup handler for handler, so a disabled announcer stops receiving zone and
            // transport events.
            nexus.zoneManager.evacZones.ForEach(z =>
            {
                z.ZoneActivated -= ZoneActivatedHandler;
            });
            nexus.zoneManager.evacZones.ForEach(z =>
            {
                z.ZoneDrained -= ZoneDrainedHandler;
            });
            nexus.zoneManager.evacZones.ForEach(z =>
            {
                z.ZoneAborted -= ZoneAbortedHandler;
            });
            nexus.zoneManager.evacZones.ForEach(z =>
            {
                z.ZonePillaged -= ZonePillagedHandler;
            });
            vpbank.TransportDrained -= TransportDrainedHandler;
        }

        #region Handlers
        void ZoneActivatedHandler(EvacZone zone)
        {
            string loc = LocalizationManager.GetFormatString("LS_AnnouncerMessage_MobDef_ZoneActivated", zone.core.displayName);
            AnnouncerPanel.active.AddMessage(eAnnouncementType.Regular, loc);
        }

        void ZoneDrainedHandler(EvacZone zone)
        {
            string loc = LocalizationManager.GetFormatString("LS_AnnouncerMessage_MobDef_ZoneDrained", zone.core.displayName);
            // The message joins the formatted zone text, a ". " separator and the return-transport
            // ID, and is flagged Important.
            AnnouncerPanel.active.AddMessage(eAnnouncementType.Important, loc, ". ", "LS_AnnouncerMessage_MobDef_ReturnTransport");
        }

        void ZonePillagedHandler(EvacZone zone)
        {
            string loc = LocalizationManager.GetFormatString("LS_AnnouncerMessage_MobDef_ZonePillaged", zone.core.displayName);
            AnnouncerPanel.active.AddMessage(eAnnouncementType.Important, loc);
        }

        /// <summary>
        /// Example: with no enemies present, pltAlive true gives the return-transport tail and
        /// pltAlive false the transport-killed tail. Whenever enemies are present the tail is
        /// empty, whatever pltAlive is.
        /// </summary>
        void ZoneAbortedHandler(EvacZone zone, bool pltAlive, bool enemiesPresent)
        {
            string locBeg = LocalizationManager.GetFormatString("LS_AnnouncerMessage_MobDef_ZoneAborted", zone.core.displayName);
            string locEnd = "";
            if(enemiesPresent)
                locEnd = "";
            else
                locEnd = pltAlive ? "LS_AnnouncerMessage_MobDef_ReturnTransport" : "LS_AnnouncerMessage_MobDef_TransportKilled";
            // The announcement is Regular when the transport lives and Important otherwise.
            AnnouncerPanel.active.AddMessage(pltAlive ? eAnnouncementType.Regular : eAnnouncementType.Important, locBeg, " ", locEnd);
        }

        void TransportDrainedHandler()
        {
            AnnouncerPanel.active.AddMessage(eAnnouncementType.Regular, "LS_AnnouncerMessage_MobDef_TransportDrained");
        }
        #endregion

        IEnumerator DelayTaskPost()
        {
            // WaitForSecondsRealtime counts unscaled time, so the hint appears after three real
            // seconds even when the time scale is changed.
            yield return new WaitForSecondsRealtime(3);
            AnnouncerPanel.active.AddMessage(eAnnouncementType.Regular, "LS_AnnouncerMessage_Hint_MobDef");
        }
    }
}
