/*
 * Owns the phase report, general and currency op log lists. On each phase save change it copies
 * the saved lists and restores missing sprite ids from the campaign scripts. It then adds the
 * scripted logs for the current phase and the addOnSkip logs of earlier stages, and reloads
 * OpLogMessageList. The Add methods append one entry each and raise LogsChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using meldefen.Regiments.Menu.GUI.CampaignMenu;
using meldefen.Regiments.SaveStates;
using meldefen.Regiments.Zones;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    public class OpLogManager : MonoBehaviour
    {
        #region VARIABLES
        private static SingletonAccessor<OpLogManager> ia = new SingletonAccessor<OpLogManager>(true);

        public event Action LogsChanged;

        /// <summary>
        /// Only phase reports and general logs count as unread; currency logs are left out, and
        /// AddCurrencyLog creates them already read.
        /// </summary>
        public bool hasUnreadOpLogs => genLogs.Exists(l => l.isRead == false) || phaseRepLogs.Exists(l => l.isRead == false);
        public int unreadOpLogsCount => genLogs.Count(l => l.isRead == false) + phaseRepLogs.Count(l => l.isRead == false);

        public List<PhaseReportOpLog> phaseRepLogs;
        public List<GeneralOpLog> genLogs;
        public List<CurrencyOpLog> nodeLogs;

        public Sprite phaseRepSprite;
        #endregion

        #region PROPERTIES
        public static OpLogManager active => ia.instance;
        #endregion

        #region MESSAGES
        private void OnEnable()
        {
            // Subscribes through RegimentManager.active, so that manager must exist before this
            // component is enabled.
            RegimentManager.active.PhaseSaveChanged += PhaseSaveChangedHandler;
        }

        private void OnDisable()
        {
            RegimentManager.active.PhaseSaveChanged -= PhaseSaveChangedHandler;
        }

        #endregion

        #region HANDLERS
        private void PhaseSaveChangedHandler()
        {
            PhaseSaveState phaseSave = RegimentManager.active.phaseSave;
            // ToList builds new lists, so later Adds change these lists and not the collections
            // held in the save state.
            phaseRepLogs = phaseSave.opLogSave.phaseRepLogs.ToList();
            genLogs = phaseSave.opLogSave.genLogs.ToList();
            nodeLogs = phaseSave.opLogSave.nodeLogs.ToList();

            // Holds one scripts entry per campaign stage, indexed by stage id; stageID must be in
            // range or the next line throws.
            var stageScripts = RegimentManager.active.slotRecord.campDesc.stages.Select(s => s.scripts).ToList();
            WarfareStageScripts curStageScripts = stageScripts[phaseSave.stageID];
            List<WarfareStageScripts.OpLogRecord> cursripts = stageScripts.Select(s => s.phaseScripts.Select(ps => ps.opLogRecords).ToFlatList()).ToFlatList();
            /// PATCH: Restore sprite for save games w/o this serialized field
            foreach (GeneralOpLog genLog in genLogs)
            {
                // An entry whose sprite id is null, empty or "-1" gets the guid of the first
                // script record whose header equals the entry's header loc id. Entries with no
                // matching record keep their value.
                if (genLog.spriteGuid == "-1" || genLog.spriteGuid.IsNullOrEmpty())
                {
                    var scriptLog = cursripts.Find(log => log.header == genLog.headerOLS.locId);
                    if (scriptLog != null)
                    {
                        genLog.spriteGuid = scriptLog.guid;
                    }
                }
            }

            // Scripted logs are added only when the stage has a script for the current phase
            // count. For example, with 3 phase scripts and phaseCountOnStage 3, nothing is added.
            // Repeating this on every save change adds no duplicates, because AddPlotLog drops
            // headers already listed.
            if (curStageScripts.phaseScripts.Count > phaseSave.phaseCountOnStage)
            {
                foreach (WarfareStageScripts.OpLogRecord record in curStageScripts.phaseScripts[phaseSave.phaseCountOnStage].opLogRecords)
                {
                    AddPlotLog(record.header, record.author, record.body, record.guid, RegimentManager.active.phaseID, true, true);
                }
            }

            // Walks every stage before the current one and adds its addOnSkip records, with the
            // current stageID as their phase value and the phase label hidden. Records already
            // listed are dropped by header.
            for (int i = 0; i < phaseSave.stageID; i++)
            {
                foreach (WarfareStageScripts.OpLogRecord skipLog in stageScripts[i].phaseScripts.Select(ps => ps.opLogRecords).ToFlatList())
                {
                    /// PATCH: Added undone messages
                    int phase = phaseSave.stageID;
                    if (skipLog.addOnSkip)
                    {
                        AddPlotLog(skipLog.header, skipLog.author, skipLog.body, skipLog.guid, phase, true, false);
                    }
                }
            }

            OpLogMessageList.active.ReloadList();
        }
        #endregion

        #region FUNCTIONALITY
        /// <summary>
        /// Creates an unread report stamped with the phase id of the active game mode setup. That
        /// setup must be a WarfareGameModeSetup, or the cast throws.
        /// </summary>
        public PhaseReportOpLog AddPhaseRepLog(PostPhasePointReport phaseRep)
        {
            PhaseReportOpLog newLog = new PhaseReportOpLog();
            newLog.phaseRep = phaseRep;
            newLog.isRead = false;
            /// PATCH: Adding event to phase where event occurs, not where it was seen
            newLog.phase = ((WarfareGameModeSetup)GameController.active.gmSetup).phaseID;
            phaseRepLogs.Add(newLog);
            LogsChanged?.Invoke();

            return newLog;
        }

        /// <summary>
        /// The entry is stored as read; servValue is -1 when the caller omits it.
        /// </summary>
        public CurrencyOpLog AddCurrencyLog(string[] locIds, int phaseID, eSides allegiance, CurrencyOpLog.eEventType eventType, CurrencyOpLog.eCurrency currency, int value, int servValue = -1)
        {
            CurrencyOpLog newLog = new CurrencyOpLog();
            newLog.nodeLocIDs = locIds;
            newLog.allegiance = allegiance;
            newLog.eventType = eventType;
            newLog.currency = currency;
            newLog.value = value;
            newLog.servValue = servValue;
            newLog.isRead = true;
            newLog.phase = phaseID;
            nodeLogs.Add(newLog);
            LogsChanged?.Invoke();

            return newLog;
        }

        /// <summary>
        /// Returns null without adding anything when a general log with the same header loc id
        /// already exists, so callers must handle null.
        /// </summary>
        public GeneralOpLog AddPlotLog(string header, string author, string body, string spriteGuid, int phase, bool isImportant, bool displayPhase = true)
        {
            /// PATCH: exclude re-add already read messages
            if (genLogs.Exists(l => l.headerOLS.locId == header))
            {
                return null;
            }

            string sanAuthor = author.ToString();
            // An entry authored by HQ gets the campaign's parent loc id appended on a new line
            // below the author.
            if (author == "LS_OpLogAuthor_HQ")
            {
                sanAuthor = sanAuthor + " \n " + RegimentManager.active.slotRecord.campDesc.parentDescLocID;
            }

            GeneralOpLog newLog = new GeneralOpLog(new OpLogString(header), new OpLogString(sanAuthor), phase, isImportant, spriteGuid, new OpLogString(body));
            newLog.displayPhase = displayPhase;
            AddGenLog(newLog);

            return newLog;
        }

        /// <summary>
        /// Applies the same header check as AddPlotLog. Entries are told apart only by header loc
        /// id.
        /// </summary>
        public GeneralOpLog AddGenLog(GeneralOpLog genLog)
        {
            /// PATCH: exclude re-add already read messages
            if (genLogs.Exists(l => l.headerOLS.locId == genLog.headerOLS.locId))
            {
                return null;
            }

            genLogs.Add(genLog);
            LogsChanged?.Invoke();

            return genLog;
        }
        #endregion
    }
}
