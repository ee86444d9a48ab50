/*
 * Stores the tunable values of the attack mode as an asset made from the editor menu, and starts
 * mode creation by passing itself and the typed setup to a new AtkGameModeFactory. Difficulty and
 * attacker count scale the defence through lookup tables, indexed by enum value and by count minus
 * one.
 */
using System.Collections.Generic;
using meldefen.Regiments.Commanders;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    [CreateAssetMenu(menuName = "Gameplay/GameMode/Attack")]
    public class AtkParameters : GameModeParametersBase
    {
        [Header("Attackers")]
        [Space(3)] public float supplyPltRespawnDelay = 120f;

        [Space(3)] public FloatRange caPowerLimit = new FloatRange(250, 650);
        public FloatRange caPowerPerMinute = new FloatRange(3, 8);
        public FloatRange caPowerPerZone_random = new FloatRange(100, 150);

        public bool removeRetreaters = true;
        /// <summary>
        /// Fraction of a retreating defender platoon's remaining value that goes back to the
        /// counterattack as points.
        /// </summary>
        [Range(0f, 1f)] public float retreatersCAFrac = 0.15f;

        public AISetupParameters defenderAISetup;

        [Header("Defense parameters")]
        [Space(5)] public SpawnLimits counterAtkSpawnLimits;
        public SpawnLimits staticDefSpawnLimits;
        public SpawnLimits flankDefSpawnLimits;

        /// <summary>
        /// Base budget before difficulty, attacker count and global scaling; it is split between
        /// the main and flank static defence.
        /// </summary>
        public int staticDefBudget = 1500;
        public float staticDefPlacementRadius = 300.0f;
        public FloatRange flankDefPlacementOffset = new FloatRange(150, 325);

        /// <summary>
        /// Only the first three entries are read, each scaled by the difficulty multiplier.
        /// </summary>
        public float[] veterancyPercentages = new float[] { .33f, .22f, .11f };

        public int procObstacleLinesCount = 2;
        public FloatRange obstacleLineLengths = new FloatRange(100, 200);

        [Space(5)] public List<PresetForceSetup> staticDefForces;
        public List<PresetForceSetup> caForces;

        [Space(3)] public float defTAPerSecond = .15f;

        /// <summary>
        /// Indexed by the difficulty enum cast to int, so four entries cover four difficulty
        /// values.
        /// </summary>
        [Space(3)] public float[] difficultyMults = new float[] { .75f, 1f, 1.15f, 1.33f };
        /// <summary>
        /// Indexed by attacker count minus one, so four entries cover one to four attackers.
        /// </summary>
        public float[] attackersMults = new float[] { 1f, 1.4f, 1.8f, 2.2f };

        [Space(5)] public float vpAccumMult = 4f;
        public float vpKillUnitPriceFraction = .02f;
        public AISetupParameters caAISetup;

        public float[] GetAdjustedVetPercentages(eModeDifficulty difficulty)
        {
            // With a multiplier of 1.15 the defaults become about .38, .25 and .13.
            float[] percentages = new float[3];
            for (int i = 0; i < 3; i++)
            {
                percentages[i] = this.veterancyPercentages[i] * this.GetDifficultyMult(difficulty);
            }
            return percentages;
        }

        public float GetDifficultyMult(eModeDifficulty difficulty)
        {
            return difficultyMults[(int)difficulty];
        }

        public float GetAttackersMult(int attackersCount)
        {
            return attackersMults[attackersCount - 1];
        }

        public override GameModeBase MakeGameMode(GameModeSetup gmSetup, out GameModeFactoryBase factory)
        {
            // The cast requires an AtkGameModeSetup; the factory comes back through out together
            // with the mode it built.
            factory = new AtkGameModeFactory(this, (AtkGameModeSetup)gmSetup);
            return factory.MakeGameMode();
        }
    }
}
