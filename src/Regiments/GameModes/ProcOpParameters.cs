/*
 * Editor-created asset holding settings for the procedural operation game mode: the link visuals
 * prefab, AI setup for each side, the dummy AI's look, and bad-luck event cards.
 */
using System.Collections.Generic;
using meldefen.Regiments.Atmospehrics;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.Zones;
using UnityEngine;
using UnityEngine.Serialization;


namespace meldefen.Regiments.GameModes
{
    [CreateAssetMenu(menuName = "Gameplay/GameMode/ProcOp")]
    public class ProcOpParameters : GameModeParametersBase
    {
        [Space(10)]
        public GameObject linkVisualsPrefab;

        public AISetupParameters redServAI;
        public AISetupParameters blueServAI;

        public DummySetupParameters dummyAI;
        public CamoParameters dummyCamo;
        public DecalParameters dummyDecals;

        public List<EventCardParametersBase> badLuckCards;

        /// <summary>
        /// Casts the setup to ProcOpGameModeSetup, so passing any other setup type throws. The
        /// factory is also handed back so the caller keeps it after the game mode is built.
        /// </summary>
        public override GameModeBase MakeGameMode(GameModeSetup gmSetup, out GameModeFactoryBase factory)
        {
            factory = new ProcOpGameModeFactory(this, (ProcOpGameModeSetup)gmSetup);

            return factory.MakeGameMode();
        }
    }
}
