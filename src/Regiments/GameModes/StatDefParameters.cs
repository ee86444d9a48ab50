/*
 * Asset holding the tuning values for the static-defense mode, plus its entry point: MakeGameMode
 * casts the general setup to StatDefGameModeSetup, lets a new StatDefGameModeFactory build the
 * mode, and returns that factory through the out parameter. startingEPs and difficultyMults are
 * indexed by the difficulty enum's integer value, so each needs an entry for every difficulty.
 */
using System.Collections.Generic;
using meldefen.Math3d;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.GUI.PlayerGUI;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    [CreateAssetMenu(menuName = "Gameplay/GameMode/Static Defense")]
    public class StatDefParameters : GameModeParametersBase
    {
        public int[] startingEPs = new[] {100, 90, 80, 70};
        [Header("Defense parameters")]
        public AISetupParameters defenderAISetup;
        public int staticDefBudgetPerZone = 75;
        public SpawnLimits staticDefSpawnLimits;
        public float supplyPltRespawnDelay = 120; // Seconds
        [Header("Attack parameters")]
        public AISetupParameters attackerAISetup;
        [Space(3)]
        public int probingAtkBudget = 200;
        public SpawnLimits atkSpawnLimits;
        public SpawnLimits probeAtkSpawnLimits;

        public List<StatDefWaveSequence> waveSequenceVariants;

        /// <summary>
        /// Three veterancy fractions, scaled by the difficulty multiplier in
        /// GetAdjustedVetPercentages.
        /// </summary>
        public float[] veterancyPercentages = new[] {0.33f, 0.22f, 0.11f};

        [Header("VP Loss by Control Fraction")]
        public AnimationCurve vpAccumCurve;

        [Space(3)]
        public float atkTAPerSecond = 0.25f;
        public float newTATime = 120;
        [Space(3)]
        public float[] difficultyMults = new[] {0.75f, 1, 1.15f, 1.33f};

        [Space(5)]
        public List<PresetForceSetup> attackerForces;
        public List<PresetForceSetup> defenderForces;
        
        public float[] GetAdjustedVetPercentages(eModeDifficulty difficulty)
        {
            var adjusted = new float[3];
            // Only the first three entries are read; with the defaults at difficulty index 3
            // (multiplier 1.33), the result is about 0.44, 0.29 and 0.15.
            for (var i = 0; i < 3; i++) adjusted[i] = veterancyPercentages[i] * GetDifficultyMult(difficulty);
            return adjusted;
        }
        public float GetDifficultyMult(eModeDifficulty difficulty) => difficultyMults[(int) difficulty];

        public override GameModeBase MakeGameMode(GameModeSetup gmSetup, out GameModeFactoryBase factory)
        {
            // The cast throws if gmSetup is any other setup type.
            factory = new StatDefGameModeFactory(this, (StatDefGameModeSetup) gmSetup);
            return factory.MakeGameMode();
        }
    }
}
