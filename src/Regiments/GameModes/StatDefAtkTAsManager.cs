/*
 * Gives the static-defence attacker tactical-aid points every frame and, after setup, adds up to
 * four random tactical aids from a randomly chosen list to its first task force, one at a time.
 */
using meldefen.Regiments.AI.Skitter;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    public class StatDefAtkTAsManager : SceneBehaviour
    {
        private StatDefInitNexus nexus;
        private SkitterAI skitter;

        private List<TacAidArticle> taArticles;

        public void Setup(StatDefInitNexus nexus, SkitterAI skitter) {
            this.nexus = nexus;
            this.skitter = skitter;

            taArticles = new List<TacAidArticle>();

            // The TAs are copied into a local list, so removing picks here leaves the chosen
            // TAList unchanged.
            TAList taList = nexus.gmSetup.atkForce.taLists.GetRandom();
            taList.TAs.ForEach(ta => {
                taArticles.Add(ta);
            });
            taList.Prewarm();

            StartCoroutine(AddTACoroutine());
        }

        protected override void SceneUpdate()
        {
            float mult = nexus.parameters.GetDifficultyMult(nexus.gmSetup.difficulty);
            // Income is per second, scaled by the difficulty multiplier and frame time. For
            // example, 2 per second with a multiplier of 1.5 adds 3 points per second of game
            // time.
            skitter.commander.TAPoints.AddTP(nexus.parameters.atkTAPerSecond * mult * Time.deltaTime);
        }

        private IEnumerator AddTACoroutine() {
            // Picks up to four distinct articles. The first is added at once and each later one
            // follows after newTATime seconds.
            var count = Mathf.Min(4, taArticles.Count);
            for (int ii = 0; ii < count; ii++)
            {
                var randTA = taArticles.GetRandom();
                taArticles.Remove(randTA);

                skitter.commander.taskForces[0].AddTacAidArticle(randTA);
                yield return new WaitForSeconds(nexus.parameters.newTATime);
            }
        }
    }
}
