/*
 * Carries one targeting proposal: which tactical aid to use, where, how it was rated, and its
 * reluctance modifier.
 */
using UnityEngine;

namespace meldefen.Regiments.AI.Skitter
{
    public class TATargetingProposal
    {
        public Vector3 position;
        public float rating;
        public TacAidArticleInstance taai;
        public float reluctanceMod;

        public TATargetingProposal(TacAidArticleInstance taai, Vector3 position, float rating, float reluctanceMod)
        {
            // A null aid throws, so every proposal names an aid.
            this.taai = taai ?? throw new System.ArgumentNullException(nameof(taai));
            this.position = position;
            this.rating = rating;
            this.reluctanceMod = reluctanceMod;
        }
    }
}
