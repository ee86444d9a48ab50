/*
 * Asset holding warfare mode settings: link visuals, AI setup for both sides, dummy AI setup, camo
 * and decals, and bad-luck cards. MakeGameMode builds a factory, hands it back through the out
 * parameter, and lets it create the mode.
 */
using System.Collections.Generic;
using UnityEngine;
using meldefen.Localization;
using meldefen.Regiments.Atmospehrics;
using meldefen.Regiments.Commanders;

namespace meldefen.Regiments.GameModes
{
	[CreateAssetMenu(menuName = "Gameplay/GameMode/Warfare")]
	public class WarfareParameters : GameModeParametersBase
	{
		[Space(10)]
		public GameObject linkVisualsPrefab;
		public AISetupParameters redServAI;
		public AISetupParameters blueServAI;
		public DummySetupParameters dummyAI;
		public CamoParameters dummyCamo;
		public DecalParameters dummyDecals;
		public List<EventCardParametersBase> badLuckCards;


		public override GameModeBase MakeGameMode(GameModeSetup gmSetup, out GameModeFactoryBase factory)
		{
			// The setup must be a WarfareGameModeSetup, or the cast throws.
			factory = new WarfareGameModeFactory(this, (WarfareGameModeSetup)gmSetup);
			return factory.MakeGameMode();
		}
	}
}
