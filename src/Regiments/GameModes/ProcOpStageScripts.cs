/*
 * A ScriptableObject asset that lists, per phase, what a procedural operation stage triggers:
 * timed special attacks, operational log entries, prefabs to deploy, script chains and event
 * cards. Attack, prefab and script-chain records share ITimedRecord, so a scheduler can read a
 * delay and a random variation from any of them alike. Each record class is serializable, so
 * designers edit the lists in the inspector, and each new record picks up the field defaults
 * shown.
 */
using UnityEngine;
using meldefen.Regiments.MissionScript;
using System.Collections.Generic;
using System.Linq;
using meldefen.Regiments.Zones;

namespace meldefen.Regiments.GameModes
{

    [CreateAssetMenu(menuName = "Gameplay/GameMode/ProcOpStageScripts")]
    public class ProcOpStageScripts : ScriptableObject
    {

        [Header("Phase ID is relative to the Stage's start")]
        public int justchickens = 0;
        public int justchickens2 = 0;

        /// <summary>
        /// One entry per phase, in phase order.
        /// </summary>
        public List<PhaseRecord> phaseScripts;

        /// <summary>
        /// Sums the points of every attack record across all phases. LINQ Sum throws if
        /// phaseScripts or any phase's atkRecords list is null.
        /// </summary>
        private float GetTotalAtkValue(){
            return phaseScripts.Sum((p) => p.atkRecords.Sum((a) => a.points));
        }

        [System.Serializable]
        public class PhaseRecord
        {

            //Special Attack(s)
            [Space(25)]
            public List<AttackRecord> atkRecords;

            //Operational Log(s)
            public List<OpLogRecord> opLogRecords;

            //Flag Deployment (i.e. nexus);
            public List<PrefabRecord> prefabRecords;

            //Script Chain
            public List<ScriptChainRecord> scriptChainRecords;

            //EventCards
            public List<EventCardRecord> eventCardRecords;

            /// <summary>
            /// Same sum as GetTotalAtkValue, limited to this phase's attacks.
            /// </summary>
            private float GetPhaseAtkValue() => atkRecords.Sum((a)=> a.points);



        }

        /// <summary>
        /// Timed special attack. Its delay is in minutes and its variation is in seconds, and
        /// GetDelay returns the minutes unconverted, so callers must apply the units themselves.
        /// </summary>
        [System.Serializable]
        public class AttackRecord : ITimedRecord
        {            
            [Space(20)]
            public float delayTime_Minutes = 5f;
            /// <summary>
            /// With the defaults the attack fires between 15 seconds before and 25 seconds after
            /// the five-minute mark.
            /// </summary>
            public FloatRange variationRange_Seconds = new FloatRange(-15f, 25f);

            public float points = 200f;
            public float vetMult = 1f;

            public float GetDelay()
            {
                return delayTime_Minutes;
            }

            public FloatRange GetVariation()
            {
                return variationRange_Seconds;
            }
        }

        [System.Serializable]
        public class OpLogRecord
        {       
            [Space(20)]
            public string header;
            public string body;
            [SerializeField]
            protected Sprite sprite;
            public string author = "LS_OpLogAuthor_HQ";
            public string guid;
            public bool addOnSkip = true;

            /// <summary>
            /// True for a null or empty guid or the literal "-1".
            /// </summary>
            private bool isGUIDInvalid => guid.IsNullOrEmpty() || guid == "" || guid == "-1";
            /// <summary>
            /// Resolves the header localization key through the localization manager on each read.
            /// </summary>
            private string GetOpLogBrief => Localization.LocalizationManager.GetString(header);
        }

        [System.Serializable]
        public class PrefabRecord: ITimedRecord
        {
            [Space(20)]
            public float delayTime_Minutes = 0f;
            public GameObject prefab;
            /// <summary>
            /// A zero-width range makes the prefab appear exactly at its delay.
            /// </summary>
            public FloatRange variationRange_Seconds = new FloatRange(0f, 0f);

            public float GetDelay()
            {
                return delayTime_Minutes;
            }

            public FloatRange GetVariation()
            {
                return variationRange_Seconds;
            }
        }

        [System.Serializable]
        public class ScriptChainRecord : ITimedRecord
        {
            [Space(20)]
            public float delayTime_Minutes = 0f;
            public ScriptChainParametersBase scriptChain;
            /// <summary>
            /// Zero-width by default, so the chain starts exactly at its delay.
            /// </summary>
            public FloatRange variationRange_Seconds = new FloatRange(0f, 0f);

            public float GetDelay()
            {
                return delayTime_Minutes;
            }

            public FloatRange GetVariation()
            {
                return variationRange_Seconds;
            }

        }

        [System.Serializable]
        public class EventCardRecord
        {
            [Space(20)]
            public EventCardParametersBase eventCard;
        }

        /// <summary>
        /// Common contract for scheduled records: a delay in minutes plus a random variation range
        /// in seconds.
        /// </summary>
        public interface ITimedRecord
        {
            float GetDelay();
            FloatRange GetVariation();
        }
    }
}
