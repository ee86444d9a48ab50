/*
 * Base for tac aid assets. It holds the settings every kind shares and requires each subclass to
 * build its controller, report affected area and time on target, and prewarm its pools. warmUpTime
 * and visualArea are derived from these settings.
 */
using meldefen.Regiments.Audio;
using meldefen.Regiments.Commanders;
using UnityEngine;

namespace meldefen.Regiments.TacAids
{
    public abstract class TacAidParametersBase : ScriptableObject
    {
        [Range(0, 200)] public int CPPrice = 10;
        /// <summary>
        /// The air strike controller multiplies this by a global fraction to add delay when one of
        /// its units is lost.
        /// </summary>
        [Range(0, 3000)][Space(5)] public int rechargeDelay = 120;

        [Range(0f, 40f)] public float callInDelay = 5;
        public bool isAffectedByTALevel = true;

        public string string1LocID;
        public string string2LocID;
        public string descLocID;
        [Space(5)] public Sprite icon;

        [Header("For world GUI")]
        public GameObject targetPrefab;

        /// <summary>
        /// The values skip 8, so combining defined flags with | never sets that bit.
        /// </summary>
        [System.Flags()]
        public enum eTA_AIFlags
        {
            Strike = 1,
            AirStrike = 2,
            Cover = 4,
            CounterBat = 16,
            Buff = 32,
            Recon = 64,
            Illum = 128,
            CAP = 256, //combat air patrol
        }

        public enum eTAPrepType
        {
            None,
            PrepBarrage,
            PrepSmoke,
            PrepAirstrike,
        }

        public eTA_AIFlags AIFlags;


        [Header("For User Action")]
        public GameObject placementPrefab;

        public SoundParameters placeSound;
        public bool hasVoiceReport;
        public bool hasHitMissVoiceReport;

        public bool overrideVisualRadius;
        public float visRadius = 100;

        public eTAPrepType prepType;

        public abstract AbstractTacAidController SpawnTacAid(Vector3 position, Commander caller);
        public abstract float timeOnTarget { get; }
        public abstract float affectedArea { get; }
        public abstract void Prewarm();

        /// <summary>
        /// Each subclass's timeOnTarget is built on this value, so it also drops under INSTANT_TAs.
        /// </summary>
        public float warmUpTime { get { return GLOBALOVERRIDES.INSTANT_TAs ? 0.1f : callInDelay; } } //make it so that when instants are on, that tacAids still technically exist

        /// <summary>
        /// Used for display. It returns visRadius only when overrideVisualRadius is set, and
        /// otherwise the gameplay affectedArea.
        /// </summary>
        public virtual float visualArea
        {
            get
            {
                if (overrideVisualRadius)
                    return visRadius;
                else
                    return affectedArea;

            }
        }

    }
}
