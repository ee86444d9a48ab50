/*
 * Announcer for the meeting engagement mode. Setup subscribes to the sudden-death and zone-move
 * events and posts a hint three seconds later, and the handlers then post messages. The base class
 * separately announces new task-force slots.
 */
using meldefen.Regiments.GUI.PlayerGUI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.GameModes {
	public class MeetEngAnnouncer : GameModeAnnouncerBase {
		#region Props & Fields

		MeetEngSuddenDeathManager suddenDeath;
		MeetEngGMZoneManager zoneManager;

		#endregion


		#region Methods

		public void Setup(MeetEngSuddenDeathManager suddenDeath, MeetEngGMZoneManager zoneManager) {
			this.suddenDeath = suddenDeath;
			this.zoneManager = zoneManager;

			this.suddenDeath.SuddenDeathActivated += SuddenDeathHandler;
			this.zoneManager.ZonesMoved += ZonesMovedHandler;

			StartCoroutine(DelayTaskPost());
		}

		IEnumerator DelayTaskPost() {
			// This is a realtime wait, so the hint appears after 3 real seconds even if game time
			// is scaled or paused.
			yield return new WaitForSecondsRealtime(3f);
			AnnouncerPanel.active.AddMessage(eAnnouncementType.Regular, "LS_AnnouncerMessage_Hint_ME");
		}

		protected override void OnDisable() {
			base.OnDisable();

			suddenDeath.SuddenDeathActivated -= SuddenDeathHandler;
		}

		void SuddenDeathHandler(eSides side) {
			string locID;
			// The message ID is chosen relative to the player. For a Red player, Blue's sudden
			// death uses the Red message and Red's uses the Blue one. Any other player sees the
			// side's own message. The colour always follows the side.
			if (GameQueries.IsPlayerRed) {
				locID = side == eSides.Blue ? "LS_AnnouncerMessage_SuddenDeath_Red" : "LS_AnnouncerMessage_SuddenDeath_Blue";
			}
			else {
				locID = side == eSides.Blue ? "LS_AnnouncerMessage_SuddenDeath_Blue" : "LS_AnnouncerMessage_SuddenDeath_Red";
			}

			AnnouncerPanel.active.AddMessage(eAnnouncementType.Important, WPUtils.SideToColor(side), locID);
		}

		void ZonesMovedHandler() {
			AnnouncerPanel.active.AddMessage(eAnnouncementType.Important, "LS_AnnouncerMessage_MeetEng_NewZones");
		}
		#endregion
	}
}
