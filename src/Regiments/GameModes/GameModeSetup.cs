/*
 * Serializable base for the per-match choices a game mode starts with: the NBC flag, advanced
 * rules data, the player's coalition, and hooks called after scene loading and after setup. By
 * default it reports no deployment phase, no auto-entrenching and no player build list.
 */
using meldefen.Regiments.Atmospehrics;
using meldefen.Regiments.SceneManagement;
using System;
using UnityEngine;

namespace meldefen.Regiments.GameModes {
	[Serializable]
	public abstract class GameModeSetup {
        #region Fields
        public bool isNBC;
        #endregion



        public virtual void OnPostSceneLoading(MapDescriptor mapDesc, GameModeParametersBase gmParams) { }
		public virtual void OnPostSceneSetup(MapDescriptor mapDesc, GameModeParametersBase gmParams) { }

		/// <summary>
		/// By default, night follows the active atmosphere, and subclasses may override it.
		/// </summary>
		public virtual bool isNight => StaticAtmosphereManager.active.currentAtmo.isNight;
		public virtual bool hasDeploymentPhase { get { return false; } }

		public virtual bool autoEntrenchOnDeployment { get { return false; } }
		public abstract eCoalitions GetPlayerCoalition();
		public virtual BuildListParameters playerBuildList { get { return null; } }

		public AdvancedRulesData advRulesData;

	}
}
