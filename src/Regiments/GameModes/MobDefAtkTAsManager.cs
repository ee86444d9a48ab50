/*
 * Gives the attacker a random tactical-aid list, then adds atkTAPerSecond times the difficulty
 * multiplier times frame time to its TA points on every scene update. Setup must run first because
 * SceneUpdate reads the nexus.
 */
using meldefen.Regiments.AI.Skitter;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    public class MobDefAtkTAsManager : TAsManagerBase
    {
        MobDefInitNexus nexus;

        public void Setup(MobDefInitNexus nexus, SkitterAI skitter)
        {
            this.nexus = nexus;
            TAList taList = nexus.gmSetup.atkForce.taLists.GetRandom();
            Setup(taList, skitter);
        }

        protected override void SceneUpdate()
        {
            float mult = nexus.parameters.GetDifficultyMult(nexus.gmSetup.difficulty);
            skitter.commander.TAPoints.AddTP(nexus.parameters.atkTAPerSecond * mult * Time.deltaTime);
        }
    }
}
