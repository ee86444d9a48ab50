/*
 * Feeds red TA points for the stage. Setup hands the stage's red TA list and the AI to the base
 * setup, and each SceneUpdate adds RedTAPerSecond × the difficulty multiplier × the frame time to
 * the commander's TA points. For example, 2 per second at 1.15 gives 2.3 per second.
 */
using meldefen.Regiments.AI.Skitter;
using meldefen.Regiments.Commanders;
using UnityEngine;

namespace meldefen.Regiments.GameModes {
    public class WarfareEnemyTAsManager : TAsManagerBase {
        private WarfareInitNexus nexus;

        public void Setup(WarfareInitNexus nexus, SkitterAI skitter) {
            this.nexus = nexus;

            var taList = nexus.gmSetup.stageDesc.redTAList;
            Setup(taList, skitter);
        }

        /// <summary>
        /// Scaling by Time.deltaTime keeps the gain per second the same at any frame rate.
        /// </summary>
        protected override void SceneUpdate() {
            var diffMult = nexus.gmSetup.campDesc.GetDifficultyMult(nexus.gmSetup.difficulty);
            skitter.commander.TAPoints.AddTP(nexus.gmSetup.stageDesc.RedTAPerSecond * diffMult * Time.deltaTime);
        }
    }
}
