/*
 * Slowly resupplies ammunition for this AI commander's own platoons. Platoon spawn and removal
 * events keep a list of records in step with the commander's platoons. A per-frame coroutine adds
 * up how long each platoon has been calm, meaning out of combat, not moving and not a helicopter.
 * After more than 60 calm seconds, a platoon below half ammo regains a small amount each frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using meldefen.Regiments.AI.Roach;
using meldefen.Regiments.Platoons;
using UnityEngine;


namespace meldefen.Regiments.AI.Skitter
{
    public class SkitterLogisticsManager : SkitterBase
    {
        /// <summary>
        /// Created in Awake, before OnEnable subscribes and starts the coroutine that reads it.
        /// </summary>
        private List<LogRecord> logRecords;


        protected override void Awake()
        {
            base.Awake();
            logRecords = new List<LogRecord>();
        }

        private void OnEnable()
        {
            PlatoonEvents.PlatoonFullSpawned += PlatoonSpawnedHandler;
            PlatoonEvents.PlatoonRemoved += PlatoonRemovedHandler;

            StartCoroutine(LogisticsUpdate());
        }

        private void OnDisable()
        {
            PlatoonEvents.PlatoonFullSpawned -= PlatoonSpawnedHandler;
            PlatoonEvents.PlatoonRemoved -= PlatoonRemovedHandler;
        }


        private void PlatoonSpawnedHandler(PlatoonCore plt)
        {

            // Preliminary resolution, add relevant platoons
            if (plt.commander == commander)
            {
                logRecords.Add(new LogRecord(plt));
            }

        }

        private void PlatoonRemovedHandler(PlatoonCore plt, PlatoonDeathEventData pded)
        {
            // Preliminary resolution, remove all platoons by this handler
            if (plt.commander == commander)
            {
                RoachAI rplt = plt.GetComponent<RoachAI>();

                logRecords.RemoveAll(r => r.plt == plt);
            }
        }



        private IEnumerator LogisticsUpdate()
        {
            while(true)
            {
                // Yields first, so the records are first read on the frame after enabling.
                yield return null;
                for (int i=0; i<logRecords.Count; i++)
                {
                    var plt = logRecords[i].plt;

                    if (!plt.status.IsInCombat && !plt.status.movementStatus.isActive && !plt.parameters.isHelicopter)
                    {

                        logRecords[i].calmTime += Time.deltaTime;
                    }
                    else
                    {
                        // Combat, movement or being a helicopter resets the timer to zero, so the
                        // 60 second wait starts over.
                        logRecords[i].calmTime = 0;
                    }

                    // Asynchronous logistics
                    if (logRecords[i].calmTime > 60 && plt.ammo.ammo01 < 0.5f)
                    {
                        // The amount passed is 0.015 times the frame time, about 0.015 per second
                        // of calm. Refilling continues only while ammo01 is below 0.5.
                        plt.ammo.RestoreAmmo01(0.015f * Time.deltaTime);
                    }

                }
            }
        }


        private class LogRecord
        {
            public PlatoonCore plt;
            public float calmTime;

            public LogRecord (PlatoonCore plt)
            {
                // A null platoon is rejected at construction, so every record holds a platoon.
                this.plt = (plt != null) ? plt : throw new Exception();
                this.calmTime = 0;
            }
        }
    }
}
