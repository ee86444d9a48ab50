/*
 * Runs the timed script-chain records of the current stage phase: when the base timer fires, it
 * builds a live chain and activates it. When the session finishes, it destroys all chains built so
 * far. Setup fills records before the base activation coroutine reads them.
 */
using System.Collections.Generic;
using System.Linq;
using meldefen.Regiments.MissionScript;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    public class ProcOpScriptChainsManager : ProcOpStageScriptBase<ProcOpStageScripts.ScriptChainRecord>
    {
        public List<ScriptChainBase> scriptChains { get; protected set; }

        public void Setup(ProcOpInitNexus nexus)
        {
            Init(nexus);

            scriptChains = new List<ScriptChainBase>();
            // Records are picked by the phase count within the stage, not by the global phase ID.
            records = nexus.gmSetup.stageDesc.scripts.phaseScripts[curStagePhaseID].scriptChainRecords.ToList();

            GameController.active.SessionFinished += SessionFinishedHandler;
        }

        protected override void Activate(ProcOpStageScripts.ScriptChainRecord record)
        {
            var scriptChain = record.scriptChain.MakeScriptChain();
            scriptChains.Add(scriptChain);

            scriptChain.Activate();
        }


        /// <summary>
        /// The activation coroutine is stopped first so no new chain starts during teardown; then
        /// the handler unsubscribes and each chain is destroyed.
        /// </summary>
        void SessionFinishedHandler(eSessionEndType endType)
        {
            StopAllCoroutines();
            GameController.active.SessionFinished -= SessionFinishedHandler;

            scriptChains.ForEach(sc => sc.OnDestroy());
        }
    }
}
