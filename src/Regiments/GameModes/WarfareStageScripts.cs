/*
 * Holds a stage's timed script content as an asset, with one PhaseRecord per phase of the stage.
 * Each PhaseRecord holds lists of attacks, op log entries, prefabs, script chains and event cards.
 * The prefab and script-chain managers pick the record at the current phase index and schedule its
 * entries through ITimedRecord. That interface gives each entry a delay in minutes and a variation
 * range in seconds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using meldefen.Localization;
using meldefen.Regiments.MissionScript;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    [CreateAssetMenu(menuName = "Gameplay/GameMode/WarfareStageScripts")]
    public class WarfareStageScripts : ScriptableObject
    {
        [Header("Phase ID is relative to the Stage's start")]
        public int justchickens;
        public int justchickens2;
        public List<PhaseRecord> phaseScripts;

        /// <summary>
        /// Adds up the points of every attack in every phase.
        /// </summary>
        float GetTotalAtkValue() => phaseScripts.Sum(p => p.atkRecords.Sum(a => a.points));

        [Serializable]
        public class PhaseRecord
        {
            [Space(25)]
            public List<AttackRecord> atkRecords;
            public List<OpLogRecord> opLogRecords;
            public List<PrefabRecord> prefabRecords;
            public List<ScriptChainRecord> scriptChainRecords;
            public List<EventCardRecord> eventCardRecords;

            float GetPhaseAtkValue() => atkRecords.Sum(a => a.points);
        }

        #region atk recs
        [Serializable]
        public class AttackRecord : ITimedRecord
        {
            [Space(20)]
            public float delayTime_Minutes = 5;
            /// <summary>
            /// The offset is drawn from this range in seconds, so by default an attack fires up to
            /// 15 seconds earlier or 25 seconds later than its scaled delay.
            /// </summary>
            public FloatRange variationRange_Seconds = new FloatRange(-15, 25);
            public float points = 200;
            public float vetMult = 1;

            public float GetDelay() => delayTime_Minutes;

            public FloatRange GetVariation() => variationRange_Seconds;
        }
        #endregion

        #region Minor Scripts
        [Serializable]
        public class OpLogRecord
        {
            [Space(20)]
            public string header;
            public string body;

            [SerializeField]
            protected Sprite sprite;

            public string author = "LS_OpLogAuthor_HQ";

            public bool addOnSkip = true;

            /// <summary>
            /// External GUID for saving player-specific OpLog Read statuses with Steam
            /// </summary>
            public string guid;

            /// <summary>
            /// A null or empty GUID counts as invalid, and so does the literal "-1".
            /// </summary>
            bool isGUIDInvalid => guid.IsNullOrEmpty() || (guid == "") || (guid == "-1");

            string GetOpLogBrief => LocalizationManager.GetString(header);
        }

        [Serializable]
        public class PrefabRecord : ITimedRecord
        {
            [Space(20)]
            public float delayTime_Minutes = 0;
            public GameObject prefab;
            public FloatRange variationRange_Seconds = new FloatRange(0, 0);

            public float GetDelay() => delayTime_Minutes;

            public FloatRange GetVariation() => variationRange_Seconds;
        }

        [Serializable]
        public class ScriptChainRecord : ITimedRecord
        {
            [Space(20)]
            public float delayTime_Minutes = 0;
            public ScriptChainParametersBase scriptChain;
            public FloatRange variationRange_Seconds = new FloatRange(0, 0);

            public float GetDelay() => delayTime_Minutes;

            public FloatRange GetVariation() => variationRange_Seconds;
        }

        [Serializable]
        public class EventCardRecord
        {
            [Space(20)]
            public EventCardParametersBase eventCard;
        }
        #endregion

        /// <summary>
        /// The scheduling coroutine uses GetDelay as minutes scaled to the time limit, and draws a
        /// random value from GetVariation as extra seconds.
        /// </summary>
        public interface ITimedRecord
        {
            float GetDelay();

            FloatRange GetVariation();
        }
    }
}
