/*
 * This asset holds a serialisable list of income records, each a time in minutes and an amount.
 * The helper methods return label strings with the total amount of all records at or before 20,
 * 30, 40 and 60 minutes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using meldefen.Formations;
using meldefen.Math3d;
using meldefen.Regiments;
using meldefen.Regiments.Navigation;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Zones;
using UnityEngine;
using Random = UnityEngine.Random;
using Math = System.Math;

namespace meldefen.Regiments.GameModes
{
    [CreateAssetMenu(menuName = "Gameplay/MobDef Income Sequence")]
    public class MobDefWaveSequence : ScriptableObject
    {
        public MobDefWaves sequence;
    }

    [Serializable]
    public class MobDefWaves
    {
        public List<IncomeSequenceRecord> records;

        string GetTotalPointsAt20()
        {
            // Records at 5, 15 and 25 minutes worth 100, 200 and 300 give "Points at 20: 300". The
            // comparison is inclusive, so a record at exactly 20 counts.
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

    [Serializable]
    public class IncomeSequenceRecord
    {
        public float timeInMins = 1;
        /// <summary>
        /// Limits the inspector slider for the amount to 0..1200.
        /// </summary>
        [Range(0, 1200)]
        public float dpAmount = 100;
    }
}
