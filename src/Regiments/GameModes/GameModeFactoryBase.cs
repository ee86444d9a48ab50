/*
 * Base for factories that build a game mode object and its scene extras. Subclasses implement
 * MakeGameMode. The helpers here run a per-setup hook over commander setups and instantiate the
 * prefabs listed in the mode parameters into fixed HUD, post-battle and infrastructure anchors.
 */
using meldefen.Regiments.Commanders;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.GameModes {
	public abstract class GameModeFactoryBase {
		public abstract GameModeBase MakeGameMode();

		#region Methods
		public virtual void OnPostSceneSetup() { }


		protected virtual void ProcessCommanderSetups(List<CombinedCmdrSetup> setups) {
			// Calling ForEach on a null setups list throws NullReferenceException.
			setups.ForEach(s => ProcessCommanderSetup(s));
		}

		/// <summary>
		/// Does nothing here; a subclass overrides it to handle each setup.
		/// </summary>
		protected virtual void ProcessCommanderSetup(CombinedCmdrSetup cmdrSetup) {

		}
		#endregion

		#region ElementInstantiation
		protected virtual void InstantiateAuxElements(GameModeParametersBase gameModeParams) {
			// HUD and post-battle prefabs are created before reporting prefabs.
			InstantiateHUDElements(gameModeParams);
			InstantiateReportElements(gameModeParams);
		}

		/// <summary>
		/// HUD prefabs attach to the player HUD fade group, and post-battle (AAR) prefabs attach to
		/// the post-battle layout structure.
		/// </summary>
		protected virtual void InstantiateHUDElements(GameModeParametersBase gameModeParams) {
			foreach (var ele in gameModeParams.hudElements) {
				WPUtils.InstantiateAndAttachToFadeGroup(ele, eCanvasMarkers.PlayerHUD);
			}
			foreach (var ele in gameModeParams.AARElements) {
				WPUtils.InstantiateAndAttachToStructure(ele, eStructureMarkers.PostBattleLayout);
			}
		}

		protected virtual void InstantiateReportElements(GameModeParametersBase gameModeParams) {
			foreach (var ele in gameModeParams.ReportElements) {
				WPUtils.InstantiateAndAttachToStructure(ele, eStructureMarkers.GameInfrastructure);
			}
		}
		#endregion
	}
}
