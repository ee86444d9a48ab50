/*
 * Asset holding meeting-engagement tuning values; it creates the game mode through
 * MeetEngGameModeFactory.
 */
using meldefen.Mapping.PropAreaConstruction;
using meldefen.Regiments.AI.Skitter;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.GameModes;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    [CreateAssetMenu(menuName = "Gameplay/GameMode/MeetingEngagement")]
    public class MeetEngParameters : GameModeParametersBase
    {
        [Space(5)]
        public float gracePeriod = 300;
        /// <summary>
        /// Fractions of the time limit at which zones move. Each is multiplied by the limit and by
        /// zoneSwitchMult, so 0.25 of a 1200 s limit moves the zones at 300 s.
        /// </summary>
        public float[] zoneMoveTimes = new float[] { 0.25f, 0.50f, 0.75f };

        [Space(2)]
        public float vpPerObjective = 0.65f;
        public float capTime = 40f;

        [Space(2)]
        public float unitPriceFraction = 0.05f;

        public AISetupParameters defenderAISetup;

        public List<SpawnList> natoStaticSpawnLists;
        public List<SpawnList> wpStaticSpawnLists;
        public List<WreckParameters> wreckParams;
        public List<GameObject> wreckEffects;

        /// <summary>
        /// The setup passed in must be a MeetEngGameModeSetup; otherwise the cast throws.
        /// </summary>
        public override GameModeBase MakeGameMode(GameModeSetup gmSetup, out GameModeFactoryBase factory)
        {
            factory = new MeetEngGameModeFactory(this, (MeetEngGameModeSetup)gmSetup);
            return factory.MakeGameMode();
        }
    }
}
