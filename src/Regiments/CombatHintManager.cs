using meldefen.Regiments.Audio;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.GUI.WorldGUI;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments
{
    /// CombatHintManager handles visual and audio indication for combat events on the battlefield
    /// ---------------------------------------------
    public class CombatHintManager : MonoBehaviour
    {
        public static CombatHintManager active => ia.instance;
        private static SceneSingletonAccessor<CombatHintManager> ia = new SceneSingletonAccessor<CombatHintManager>();
        //-------

        // The sound when a unit is being attacked.
        public SoundParameters unitAttackedSound;

        // The records containing combat-status info about all blue platoons in the current battle
        private List<HintRecord> hintRecords; //managed records

        //----------- GENERAL FIELDS -------------

        const float delay = 15f;// The delay (seconds) between underfire messages for a given unit.
        /// <summary>
        /// Audio is throttled separately, so a visual hint can fire without sound while this timer
        /// runs.
        /// </summary>
        const float audioDelay = 30f; // The delay (seconds) between audio hints for any unit.

        //----------- TIMING FIELDS -------------
        float audioTimer; // timer for audio delay
        float globalDelayTimer; // timer for visual delay

        public event Action<HintRecord> NewCombatHappened;

        void Awake()
        {
            hintRecords = new List<HintRecord>();
        }

        /// <summary>
        /// Records are rebuilt from the current blue platoons each time the component is enabled;
        /// later spawns and removals are tracked through the events.
        /// </summary>
        void OnEnable()
        {
            //Setup global hints delay timer
            audioTimer = 0f;

            //Setup the managed records
            hintRecords.Clear();
            for (int i = 0; i < GameQueries.bluePlatoons.Count; i++)
            {
                PlatoonCore plt = GameQueries.bluePlatoons[i];
                hintRecords.Add(new HintRecord(plt));
            }

            PlatoonEvents.PlatoonFullSpawned += PlatoonAddedHandler;
            PlatoonEvents.PlatoonRemoved += PlatoonRemovedHandler;
        }

        void OnDisable()
        {
            PlatoonEvents.PlatoonFullSpawned -= PlatoonAddedHandler;
            PlatoonEvents.PlatoonRemoved -= PlatoonRemovedHandler;
        }

        void PlatoonAddedHandler(PlatoonCore plt)
        {
            // Only blue platoons get records; other sides are ignored on both add and remove.
            if (plt.side != eSides.Blue) { return; }

            hintRecords.Add(new HintRecord(plt));
        }

        void PlatoonRemovedHandler(PlatoonCore plt, PlatoonDeathEventData pded)
        {
            if (plt.side != eSides.Blue) { return; }

            hintRecords.RemoveAll(r => r.plt == plt);
        }

        void Update()
        {
            bool spotted = false;
            HintRecord firstRecord = null;

            //Reduce timers on audio
            audioTimer = Mathf.Max(0f, audioTimer - Time.deltaTime);
            // Both timers are clamped at zero because the checks below test for exactly 0.
            globalDelayTimer = Mathf.Max(0f, globalDelayTimer - Time.deltaTime);

            for (int i = 0; i < hintRecords.Count; i++)
            {
                HintRecord r = hintRecords[i];
                // While a platoon stays under fire, its timer and the global timer keep being
                // reset, so a hint fires only after 15 seconds of quiet followed by new fire.
                if (r.plt.status.underFireStatus.isActive)
                {
                    // At most one hint per frame: only the first eligible record is reported, even
                    // when several platoons are under fire.
                    if (r.notifyDelay == 0f && globalDelayTimer == 0f)
                        {
                            spotted = true;

                            //Only store the first record
                            if (firstRecord == null)
                                firstRecord = r;
                        }

                    //Reset the timer
                    r.notifyDelay = delay;

                    //Also reset the global timer
                    globalDelayTimer = delay;
                }

                //Reduce timer
                r.notifyDelay = Mathf.Max(0f, r.notifyDelay - Time.deltaTime);
            }

            //If at the end of managing records we have validated spotting
            if (spotted && firstRecord != null)
            {
                // One log message describes the first record; player-owned platoons get a
                // different action type than others.
                GameLogManager.AddMessage(new GameLogMessage(firstRecord.plt.isPlayerPlatoon? eLogActionTypes.Attacked : eLogActionTypes.Attacked_Ally, firstRecord.plt.parameters.displayName, firstRecord.plt.side, firstRecord.plt.positionXZ));

                //Also play audio hint
                if (audioTimer <= 0f)
                {
                    SoundEffectsManager.active.PlaySound(unitAttackedSound, transform.position);
                    audioTimer = audioDelay;
                }

                // Subscribers receive only the first record found this frame.
                NewCombatHappened?.Invoke(firstRecord);
            }
        }

        //Data wrapper for a single unit's record
        //---------------------
        public class HintRecord
        {
            public float notifyDelay; //Remaining delay before the plt can be notified again
            public PlatoonCore plt; //Reference to the platoon

            public HintRecord(PlatoonCore plt) { this.plt = plt; }
        }

    }
}
