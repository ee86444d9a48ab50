/*
 * Holds the designer-tuned settings for the mobile defense mode as a Unity asset, and builds the
 * mode from them. Difficulty scales values through difficultyMults, which is indexed by the
 * difficulty enum. GetAdjustedVetPercentages multiplies each of the first three veterancy
 * percentages by that factor. MakeGameMode casts the setup to MobDefGameModeSetup, stores a new
 * MobDefGameModeFactory in the out parameter and returns whatever that factory makes.
 */
using System.Collections.Generic;
using meldefen.Regiments.Commanders;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    [CreateAssetMenu(menuName = "Gameplay/GameMode/Mobile Defense")]
    public class MobDefParameters : GameModeParametersBase
    {
        [Header("Defense parameters")]
        public AISetupParameters defenderAISetup;
        public int[] startingEPs = new int[] { 60, 50, 40, 30 };
        public int staticDefBudgetPerZone = 75;
        public SpawnLimits staticDefSpawnLimits;
        public float supplyPltRespawnDelay = 120f;

        [Header("Attack parameters")]
        public AISetupParameters attackerAISetup;
        public SpawnLimits atkSpawnLimits;
        public SpawnLimits probeAtkSpawnLimits;
        [Space(3f)]
        public int probingAtkBudget = 200;
        /// <summary>
        /// Needs at least three entries, because GetAdjustedVetPercentages reads exactly indices 0
        /// to 2 and ignores any further ones.
        /// </summary>
        public float[] veterancyPercentages = new float[] { .33f, .22f, .11f };

        [Space(3f)]
        public float atkTAPerSecond = .25f;
        public float newTATime = 120f;

        public List<MobDefWaveSequence> incomeSequenceVariants;

        [Space(3f)]
        public float[] difficultyMults = new float[] { .75f, 1f, 1.15f, 1.33f };

        public int maxSimulatenousZones = 2;
        public int maxTransports = 2;
        public float transportRespawnDelay = 180f;
        public float zonePointCount = 100f;
        public float zoneDrainSpeed = 0.25f;
        public float pltBankDrainSpeed = 25f;
        [Space(5f)]
        public GameObject pltVPLabel;

        [Space(3f)]
        public float vpKillUnitPriceFraction = .02f;

        [Space(5f)]
        public List<PresetForceSetup> attackerForces;
        public List<PresetForceSetup> defenderForces;

        /// <summary>
        /// With the defaults and a multiplier of .75, the result is .2475, .165 and .0825.
        /// </summary>
        public float[] GetAdjustedVetPercentages(eModeDifficulty difficulty)
        {
            float[] vets = new float[3];

            for (int i = 0; i < 3; i++)
                vets[i] = veterancyPercentages[i] * GetDifficultyMult(difficulty);

            return vets;
        }

        public float GetDifficultyMult(eModeDifficulty difficulty)
        {
            return difficultyMults[(int)difficulty];
        }

        public override GameModeBase MakeGameMode(GameModeSetup gmSetup, out GameModeFactoryBase factory)
        {
            // The cast throws an InvalidCastException if gmSetup is not a MobDefGameModeSetup.
            factory = new MobDefGameModeFactory(this, (MobDefGameModeSetup)gmSetup);

            return factory.MakeGameMode();
        }
    }
}
