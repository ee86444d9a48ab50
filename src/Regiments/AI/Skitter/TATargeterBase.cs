/*
 * Base for targeters that turn a list of tactical-aid instances into a TATargetingProposal for a
 * SkitterAI.
 */
using System.Collections.Generic;
using meldefen.Regiments.TacAids;
using Unity.Mathematics;
using UnityEngine;
using static meldefen.Regiments.TacAids.TacAidParametersBase;

namespace meldefen.Regiments.AI.Skitter
{
    public abstract class TATargeterBase
    {
        protected SkitterAI skitter;
        protected eTA_AIFlags validTAFlags;
        protected const float minConsiderableValue = 20;

        public abstract TATargetingProposal GetTargetingProposal(List<TacAidArticleInstance> taais);
        /// <summary>
        /// Keeps aids sharing at least one flag bit with validTAFlags and picks one at random. It
        /// returns null if none match or if the picked one is unavailable to the skitter's
        /// commander, and no other candidate is tried then.
        /// </summary>
        protected virtual TacAidArticleInstance SelectRandomTA(List<TacAidArticleInstance> taais, eTA_AIFlags validTAFlags)
        {
            List<TacAidArticleInstance> suitableTAAIs = new List<TacAidArticleInstance>();
            for (int i = 0; i < taais.Count; i++)
            {
                if ((taais[i].tacAidParameters.AIFlags & validTAFlags) != 0)
                {
                    suitableTAAIs.Add(taais[i]);
                }
            }

            TacAidArticleInstance selectedTAAI = suitableTAAIs.GetRandom();
            if (selectedTAAI == null)
            {
                return null;
            }

            if (!selectedTAAI.IsAvailableFor(skitter.commander))
            {
                return null;
            }

            return selectedTAAI;
        }
    }
}
