/*
 * Announces newly opened task-force slots. It subscribes to the active player's shop in Start and
 * unsubscribes in OnDisable. When a slot belongs to a player commander, it plays a voice report
 * and shows a tinted message.
 */
using meldefen.Regiments.Commanders;
using meldefen.Regiments.GUI.PlayerGUI;
using meldefen.Regiments.Zones;
using UnityEngine;

namespace meldefen.Regiments.GameModes {
	public abstract class GameModeAnnouncerBase : MonoBehaviour {
		#region Methods
		protected virtual void Start() {
			GameQueries.activePlayer.tfShop.TFSlotOpened += TFAvailableHandler;
		}
		protected virtual void OnDisable() {
			GameQueries.activePlayer.tfShop.TFSlotOpened -= TFAvailableHandler;
		}

		protected virtual void TFAvailableHandler(Commander cmdr) {
			// Slots opened for any commander that is not a PlayerCommander are ignored.
			if (!(cmdr is PlayerCommander)) {
				return;
			}

			Audio.AnnouncerReportsManager.active.AddVoiceReport(eVoiceReportTypes.Announcer_NewTF, cmdr, eVoiceReportNationality.American);
            // The message colour is white blended 30% toward the active global colour.
            AnnouncerPanel.active.AddMessage(eAnnouncementType.Important, Color.Lerp(Color.white, GlobalColors.activeColor, 0.3f), "LS_AnnouncerMessage_NewTF");
        }
		#endregion

	}
}
