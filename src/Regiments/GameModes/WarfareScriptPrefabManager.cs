/*
 * Creates the prefabs listed for the current stage phase, each once, when the base class finds its
 * timed record due.
 */
using System.Linq;

namespace meldefen.Regiments.GameModes
{
    public class WarfareScriptPrefabManager : WarfareStageScriptBase<WarfareStageScripts.PrefabRecord>
    {
        public void Setup(WarfareInitNexus nexus)
        {
            Init(nexus);
            // Setup must run before the base activation coroutine reads records.
            records = nexus.gmSetup.stageDesc.scripts.phaseScripts[curStagePhaseID].prefabRecords.ToList();
        }

        protected override void Activate(WarfareStageScripts.PrefabRecord record)
        {
            WPUtils.Instantiate(record.prefab);
        }
    }
}
