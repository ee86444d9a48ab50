/*
 * Drives tactical-aid points for the attack mode's AI commander. Setup picks a random aid list
 * from the setup's force and hands it to the base setup. Each scene update then adds points scaled
 * by difficulty.
 */
using meldefen.Regiments.AI.Skitter;
using meldefen.Regiments.Commanders;
using UnityEngine;

namespace meldefen.Regiments.GameModes {
	public class AtkTAsManager : TAsManagerBase {

        #region Fields & Props
        AtkInitNexus nexus;
        #endregion


        public void Setup(AtkInitNexus nexus, SkitterAI skitter) {
			this.nexus = nexus;

			TAList taList = nexus.gmSetup.caForce.taLists.GetRandom();

			Setup(taList, skitter);
		}

		protected override void SceneUpdate() {
			float difficultyMult = nexus.parameters.GetDifficultyMult(nexus.gmSetup.difficulty);

			// Points per second are defTAPerSecond times the difficulty multiplier; 2 per second
			// at a 1.5 multiplier gives 3 per second.
			skitter.commander.TAPoints.AddTP(nexus.parameters.defTAPerSecond * difficultyMult * Time.deltaTime);
		}
	}
}
