/*
 * Runs the script chains set for the current phase of the stage, each at its own timed point in
 * the session. Setup loads the phase's chain records and hooks session finish; the base class
 * coroutine then calls Activate as each record comes due. Setup has to run before that coroutine
 * reads the records. At session finish, every chain created so far gets OnDestroy.
 */
using meldefen.Regiments.MissionScript;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using static meldefen.Regiments.GameModes.WarfareStageScripts;

namespace meldefen.Regiments.GameModes
{
    public class WarfareScriptChainsManager : WarfareStageScriptBase<ScriptChainRecord>
    {
        public List<ScriptChainBase> scriptChains { get; protected set; }

        public void Setup(WarfareInitNexus nexus)
        {
            Init(nexus);
            scriptChains = new List<ScriptChainBase>();
            // The phase index counts from the start of the stage, not from the start of the
            // operation.
            records = nexus.gmSetup.stageDesc.scripts.phaseScripts[curStagePhaseID].scriptChainRecords.ToList();

            GameController.active.SessionFinished += SessionFinishedHandler;
        }

        protected override void Activate(ScriptChainRecord record)
        {
            // Each created chain is kept in scriptChains so it can be torn down when the session
            // finishes.
            ScriptChainBase sc = record.scriptChain.MakeScriptChain();
            scriptChains.Add(sc);
            sc.Activate();
        }

        void SessionFinishedHandler(eSessionEndType endType)
        {
            // Stops the activation loop first, so no new chain can be added while the existing
            // ones are destroyed.
            StopAllCoroutines();
            GameController.active.SessionFinished -= SessionFinishedHandler;
            scriptChains.ForEach(sc => sc.OnDestroy());
        }
    }
}
