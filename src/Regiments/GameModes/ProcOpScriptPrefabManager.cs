/*
 * Instantiates the prefab of each timed record for the current stage phase once its delay has
 * passed. Setup must fill records before the base coroutine reads them, and the base removes each
 * record after it fires, so each prefab is spawned once.
 */
using System.Linq;
using meldefen.Regiments.MissionScript;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    public class ProcOpScriptPrefabManager : ProcOpStageScriptBase<ProcOpStageScripts.PrefabRecord>
    {
        public void Setup(ProcOpInitNexus nexus)
        {
            Init(nexus);

            records = nexus.gmSetup.stageDesc.scripts.phaseScripts[curStagePhaseID].prefabRecords.ToList();
        }

        protected override void Activate(ProcOpStageScripts.PrefabRecord record)
        {
            WPUtils.Instantiate(record.prefab);
        }
    }
}
