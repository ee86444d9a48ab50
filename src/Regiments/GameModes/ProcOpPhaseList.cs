/*
 * Editor-created asset listing one descriptor per phase. Each descriptor gives a day number,
 * atmosphere options, a time string and localisation IDs for the parts of the date.
 */
using System.Collections.Generic;
using meldefen.Regiments.Atmospehrics;
using UnityEngine;


namespace meldefen.Regiments.GameModes
{
    [CreateAssetMenu(menuName = "Gameplay/GameMode/ProcOpPhaseList")]
    public class ProcOpPhaseList : ScriptableObject
    {
        /// <summary>
        /// Descriptors for each stage
        /// </summary>
        public List<ProcOpPhaseDescriptor> phaseDescs;

    }

    [System.Serializable]
    public class ProcOpPhaseDescriptor
    {
        public int day;

        public List<AtmosphereParameters> atmos;

        [Space(20)]
        public string timeString = "--:--";

        /// <summary>
        /// These defaults are localisation IDs for the date parts, not text that is shown directly.
        /// </summary>
        public string yearLocID = "1989";
        public string monthLocID = "June";
        public string dateLocID = "11";
    }
}
