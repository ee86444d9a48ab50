/*
 * Base for stage scripts that fire timed records during a session. Init copies the phase info from
 * the nexus. After scene setup, a coroutine waits two frames and draws one random variation per
 * record. It then checks about once per second and activates each record whose time has passed,
 * removing it so each fires once. Subclasses fill records and implement Activate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    public abstract class ProcOpStageScriptBase<T>: SceneBehaviour where T: ProcOpStageScripts.ITimedRecord
    {
        protected ProcOpInitNexus nexus;

        public List<T> records { get; protected set; }
        protected List<float> variations;
        protected int phaseID;
        protected int curStagePhaseID;
        protected CountdownTimeModule timeModule;

        public void Init(ProcOpInitNexus nexus)
        {
            this.nexus = nexus;
            phaseID = nexus.gmSetup.phaseID;
            curStagePhaseID = nexus.gmSetup.phaseSave.phaseCountOnStage;
        }

        protected override void OnScenePostSetUp()
        {
            base.OnScenePostSetUp();

            StartCoroutine(ActivationCoroutine());
        }

        protected virtual IEnumerator ActivationCoroutine()
        {
            yield return null;
            yield return null;

            // The cast needs the active time module to be a CountdownTimeModule, or it throws
            // InvalidCastException.
            timeModule = (CountdownTimeModule)GameController.active.timeModule;

            var actCoInterval = 1f;

            variations = new List<float>();

            for (int i = 0; i < records.Count; i++)
            {
                variations.Add(records[i].GetVariation().randomValue);
            }

            var wfs = new WaitForSeconds(actCoInterval);

            while (true)
            {
                var activated = false;

                for (int i = 0; i < records.Count; i++)
                {
                    var record = records[i];
                    // The delay is in minutes, scaled by the time limit against a 20-minute base,
                    // plus the variation in seconds. Example: a delay of 5 with a 30-minute limit
                    // gives 5 * 60 * 1.5 = 450 seconds, plus the variation.
                    var time = record.GetDelay() * 60 * (timeModule.timeLimitMins / 20f) + variations[i];

                    if (GameTime.active.gameSpan.TotalSeconds >= time)
                    {
                        Activate(record);
                        // The record and its variation are removed at the same index so the two
                        // lists stay aligned. The break starts a new scan at once, with no wait,
                        // so several records that are due all fire in the same frame.
                        records.RemoveAt(i);
                        variations.RemoveAt(i);
                        activated = true;
                        break;
                    }
                }

                // The loop has no exit; it runs until the coroutine is stopped or its object is
                // destroyed.
                if (!activated)
                    yield return wfs;
            }
        }

        protected abstract void Activate(T record);


    }
}
