/*
 * Builds the op log list. ReloadList clears every child of listFolder and merges phase reports,
 * general logs and currency logs into one list ordered by phase. It then instantiates one envelope
 * per entry. The list reloads on a language change and on the manager's LogsChanged event, and
 * OpLogManager also calls it after rebuilding from a save.
 */
using System.Collections.Generic;
using System.Linq;
using meldefen.Localization;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    public class OpLogMessageList : SceneBehaviour
    {
        #region VARIABLES
        private static SceneSingletonAccessor<OpLogMessageList> ia = new SceneSingletonAccessor<OpLogMessageList>(true);
        public GameObject envelopePrefab;
        [Space(10f)]
        public Transform listFolder;

        private List<OpLogEnvelope> envelopeList;
        #endregion

        #region PROPERTIES
        public static OpLogMessageList active => ia.instance;
        #endregion

        #region MESSAGES
        private void OnEnable()
        {
            LocalizationManager.active.LanguageChanged += LanguageChangedHandler;
            // Needs OpLogManager.active to exist when this component enables; OnDisable removes
            // both subscriptions again.
            OpLogManager.active.LogsChanged += LogsChangedHandler;
        }

        private void OnDisable()
        {
            LocalizationManager.active.LanguageChanged -= LanguageChangedHandler;
            OpLogManager.active.LogsChanged -= LogsChangedHandler;
        }
        #endregion

        #region HANDLERS
        private void LanguageChangedHandler(eLanguages language)
        {
            ReloadList();
        }

        private void LogsChangedHandler()
        {
            ReloadList();
        }
        #endregion

        #region FUNCTIONALITY
        public void ReloadList()
        {
            listFolder.ClearChildrenImmediate();
            envelopeList = new List<OpLogEnvelope>();

            var logs = new List<OpLogMessage>();
            logs.AddRange(OpLogManager.active.phaseRepLogs);
            logs.AddRange(OpLogManager.active.genLogs);
            logs.AddRange(OpLogManager.active.nodeLogs);
            // OrderBy is stable, so entries with equal phase keep their merge order: reports
            // first, then general logs, then currency logs.
            logs = logs.OrderBy(m => m.phase).ToList();

            for (int i = 0; i < logs.Count; i++)
            {
                var log = logs[i];
                // The prefab must carry an OpLogEnvelope component, or the Init call below fails.
                OpLogEnvelope envelope = Instantiate(envelopePrefab, listFolder).GetComponent<OpLogEnvelope>();
                envelope.Init(log);
                envelopeList.Add(envelope);
            }
        }
        #endregion
    }
}
