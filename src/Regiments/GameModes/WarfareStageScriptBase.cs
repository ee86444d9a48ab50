/*
 * Base class for stage managers that fire timed records during a session. A subclass calls Init,
 * then fills records. Once the scene is set up, a coroutine waits two frames, samples one random
 * offset per record and then polls the game clock once a second. It hands each record whose time
 * has come to Activate and removes it from the list.
 */
using meldefen.Regiments.MissionScript;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using static meldefen.Regiments.GameModes.WarfareStageScripts;

namespace meldefen.Regiments.GameModes
{
    public abstract class WarfareStageScriptBase<T> : SceneBehaviour where T : ITimedRecord
    {
        protected WarfareInitNexus nexus;
        /// <summary>
        /// Kept parallel to records, index for index, so removals have to happen in both lists
        /// together.
        /// </summary>
        protected List<float> variations;
        protected int phaseID;
        protected int curStagePhaseID;

        protected CountdownTimeModule timeModule;

        public List<T> records { get; protected set; }

        public void Init(WarfareInitNexus nexus)
        {
            this.nexus = nexus;
            phaseID = nexus.gmSetup.phaseID;
            curStagePhaseID = nexus.gmSetup.curPhaseCountOnStage;
        }

        protected override void OnScenePostSetUp()
        {
            base.OnScenePostSetUp();
            StartCoroutine(ActivationCoroutine());
        }

        protected virtual IEnumerator ActivationCoroutine()
        {
            yield return null; // need to wait one frame for game overall conditions to setup
            yield return null; // need to wait another frame, since the mission conditions themselves revaluate on Wake.
            timeModule = (CountdownTimeModule)GameController.active.timeModule;

            float waitTime = 1;

            variations = new List<float>();
            // Each record's variation is sampled only once, so its trigger time stays fixed for
            // the whole session.
            for (int i = 0; i < records.Count; i++)
            {
                variations.Add(records[i].GetVariation().randomValue);
            }

            WaitForSeconds wfs = new WaitForSeconds(waitTime);

            while (true)
            {
                bool activated = false;
                for (int i = 0; i < records.Count; i++)
                {
                    T record = records[i];
                    // The delay in minutes is scaled by the time limit relative to 20 minutes, and
                    // the sampled seconds are added. A 5-minute delay with a 40-minute limit and a
                    // sample of 10 gives 5 × 60 × 2 + 10 = 610 seconds of game time.
                    float triggerVal = record.GetDelay() * 60 * (timeModule.timeLimitMins / 20f) + variations[i];
                    if (GameTime.active.gameSpan.TotalSeconds >= triggerVal)
                    {
                        Activate(record);
                        // Breaking out right after the removal avoids skipping the element that
                        // shifts into index i.
                        records.RemoveAt(i);
                        variations.RemoveAt(i);
                        activated = true;
                        break;
                    }
                }

                // After an activation the scan starts again without waiting, so several records
                // due at once all fire in the same frame.
                if (activated)
                    continue;

                // The loop never exits on its own; it runs until the coroutine is stopped or its
                // object goes away.
                yield return wfs;
            }
        }

        protected abstract void Activate(T record);

    }
}
