/*
 * AI component that is in the global GameQueries.AIs list for its lifetime, added in Awake and
 * removed in OnDestroy, and that exposes a difficulty level.
 */
using System.Collections.Generic;
using meldefen.Regiments.Commanders;
using UnityEngine;



namespace meldefen.Regiments.AI.Skitter
{
    public class SkitterAI : SkitterBase
    {
        public AIDifficultyModifiers aiDiffMods;

        public eAIDifficulty aiDifficulty
        {
            get
            {
                if (aiDiffMods != null)
                {
                    return aiDiffMods.displayedDifficulty;
                }
                // With no difficulty modifiers assigned, the AI reports Medium.
                return eAIDifficulty.Medium;

            }
        }


        protected override void Awake()
        {
            base.Awake();
            GameQueries.AIs.Add(this);
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
            GameQueries.AIs.Remove(this);
        }

    }
}
