/*
 * On a clean stage only, places obstacles along the map's obstacle lines: each line group is
 * rolled once against its chance, and on success every path in it gets obstacles for its side.
 */
using UnityEngine;


namespace meldefen.Regiments.GameModes
{
    public class ProcOpObstacleManager : MonoBehaviour
    {
        public void Setup(ProcOpInitNexus nexus, OpPA mpa)
        {
            var save = nexus.gmSetup.procOpSave;

            if (nexus.gmSetup.phaseSave.stageSave.isCleanStage == false)
                return;


            var parameters = nexus.parameters.obstacleParams;

            for (int i = 0; i < mpa.obstacleLines.Count; ++i)
            {
                var lines = mpa.obstacleLines[i];

                // Random.value falls in [0, 1], so a genChance of 0.3 keeps a group about 30% of
                // the time, and a chance of 1 always keeps it.
                if(Random.value > lines.genChance)
                    continue;

                for (int j = 0; j < lines.paths.Count; ++j)
                {
                    ObstacleMaker.MakeObstacles(lines.paths[j], lines.side, parameters);
                }
            }
        }
    }
}
