/*
 * Base for game modes. Subclasses decide when the game ends and who won, and set the time module.
 * The base relays session end and unloading to subscribers.
 */
using meldefen.Regiments.SceneManagement;
using UnityEngine;

namespace meldefen.Regiments.GameModes {
	public abstract class GameModeBase : MonoBehaviour {

		#region Events
		public event System.Action<eSessionEndType> SessionEnd;
		public event System.Action SessionUnloading;
		#endregion


		#region Props & Fields
		public ITimeModule timeModule { get; protected set; }
		#endregion



		#region Methods
		public abstract bool CheckEndCondition();
		public abstract void GetOutcome(out eSides winningSide, out eGameResult result);

		public virtual void OnSessionEnd(eSessionEndType endType) {
			SessionEnd?.Invoke(endType);
		}
		public virtual void OnSessionUnloading(eSessionEndType endType) {
			// Subscribers are notified before the active scene is unloaded; endType is not passed
			// to this event.
			SessionUnloading?.Invoke();
			MapLoadingController.active.UnloadActiveScene();
		}
		#endregion
	}
}
