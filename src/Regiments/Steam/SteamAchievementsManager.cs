/*
 * Global singleton reached through active; it holds only a flag for showing a debug GUI.
 */
using UnityEngine;

namespace meldefen.Regiments.Steam {
	public class SteamAchievementsManager : MonoBehaviour {
		#region Properties
		public static SteamAchievementsManager active => ia.instance;
		#endregion

		#region Data
		public bool displayDebugGUI;
		#endregion

		#region Helpers
		#endregion

		#region Singleton
		static SingletonAccessor<SteamAchievementsManager> ia =
			new SingletonAccessor<SteamAchievementsManager>(false);
		#endregion
	}
}
