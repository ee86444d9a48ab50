/*
 * Asset base holding what every game mode's parameters share: localisation ID prefixes, flags for
 * the post-battle screen and pricing, and prefab lists for HUD, post-battle and reporting
 * elements. It also holds obstacle settings and an illumination-round aid. Each subclass turns
 * itself into a running mode through MakeGameMode.
 */
using meldefen.Regiments.Commanders;
using meldefen.Regiments.SceneManagement;
using meldefen.Regiments.Zones;
using UnityEngine;

namespace meldefen.Regiments.GameModes {
	public abstract class GameModeParametersBase : ScriptableObject {

		#region Fields
		public string nameLocID = "LS_GMName_";
		public string descLocID = "LS_GMDesc_";

		public bool skipPostBattleScreen;
		public bool useCampaignPrices;

		[Header("GUI Setup Prefab")]
		public GameObject guiSetupPrefab;

		[Header("HUD Elements")]
		public System.Collections.Generic.List<GameObject> hudElements;

		[Header("Post-Battle Stats Elements")]
		public System.Collections.Generic.List<GameObject> AARElements;

		[Header("Reporting Elements")]
		public System.Collections.Generic.List<GameObject> ReportElements;

		[Space(10)]
		public ObstacleParameters obstacleParams;
		public TacAidArticle illumRoundsTA;
		#endregion


		#region Methods
		/// <summary>
		/// Returns the built mode and also passes back the factory that built it through the out
		/// parameter.
		/// </summary>
		public abstract GameModeBase MakeGameMode(GameModeSetup gmSetup, out GameModeFactoryBase factory);
		#endregion
	}

}
