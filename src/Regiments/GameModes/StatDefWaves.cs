/*
 * This asset holds barrage prefabs and a wave sequence. Each wave record gives a time in minutes,
 * a point amount and a number of preparatory barrages. The helper methods return label strings
 * with the total amount of all records at or before 20, 30, 40 and 60 minutes. StatDefWaveInstance
 * ties one wave record to the platoons created for it.
 */
using System.Collections.Generic;
using System.Linq;
using meldefen.Regiments.Platoons;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    [CreateAssetMenu(menuName = "Gameplay/StatDef Wave Sequence")]
    public class StatDefWaveSequence : ScriptableObject
    {
        public List<GameObject> prepBarrages;
        public StatDefWaves sequence;
    }

    [System.Serializable]
    public class StatDefWaves
    {
        public List<StatDefWaveRecord> records;

        string GetTotalPointsAt20()
        {
            // The comparison is inclusive, so records at 5 and 20 minutes worth 300 each give
            // "Points at 20: 600".
            return "Points at 20: " + records.Where(r => r.timeInMins <= 20).Sum(r => r.dpAmount);
        }

        string GetTotalPointsAt30()
        {
            return "Points at 30: " + records.Where(r => r.timeInMins <= 30).Sum(r => r.dpAmount);
        }

        string GetTotalPointsAt40()
        {
            return "Points at 40: " + records.Where(r => r.timeInMins <= 40).Sum(r => r.dpAmount);
        }

        string GetTotalPointsAt60()
        {
            return "Points at 60: " + records.Where(r => r.timeInMins <= 60).Sum(r => r.dpAmount);
        }
    }

    [System.Serializable]
    public class StatDefWaveRecord
    {
        [Header("-------")]
        public float timeInMins = 1;
        public float dpAmount = 300;

        public int prepBarragesCount = 4;
    }


    public class StatDefWaveInstance
    {
        public StatDefWaveRecord parameters;
        /// <summary>
        /// The constructor does not set this list, so it stays null until it is assigned.
        /// </summary>
        public List<PlatoonCore> platoons;

        public StatDefWaveInstance(StatDefWaveRecord parameters)
        {
            this.parameters = parameters;
        }
    }
}
