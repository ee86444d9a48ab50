/*
 * Watches whether the attacking side holds every objective zone and, once it does, switches to an
 * active state that plays an announcer report, raises SuddenDeathActivated and feeds the attacker
 * extra victory points each frame. Setup must run before Start and Update, since both read the
 * stored nexus. Losing any objective drops the state back to inactive. Retaking all of them then
 * raises the event again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.GameModes {
	public class AtkSuddenDeathManager : MonoBehaviour {

		#region Events
		public event System.Action SuddenDeathActivated;
		#endregion


		#region Props & Fields
		protected enum eStates { Inactive, Active }

		AtkInitNexus nexus;
		AtkVPModule vpm;

		eStates state;
		#endregion



		public void Setup(AtkInitNexus nexus, AtkVPModule vpm) {
			this.nexus = nexus;
			this.vpm = vpm;

			state = eStates.Inactive;
		}

		void Start() {
			StartCoroutine(PointIncrease());
		}

		/// <summary>
		/// The event fires only on the Inactive to Active transition, not on every frame the
		/// condition holds.
		/// </summary>
		void Update() {
			bool condition = AreAllObjectivesCapped();
			switch (state) {
				case eStates.Inactive:
					if (condition) {
						state = eStates.Active;
						Audio.AnnouncerReportsManager.active.AddVoiceReport(eVoiceReportTypes.Announcer_TotalDomPlayer, eVoiceReportNationality.American);
						SuddenDeathActivated?.Invoke();
					}
					break;
				case eStates.Active:
					if (!condition) {
						state = eStates.Inactive;
					}
					break;
			}
		}

		IEnumerator PointIncrease() {
			while (true) {
				if (state == eStates.Active) {
					// 15 times deltaTime each frame adds 15 points per second of game time; at 60
					// frames per second each frame adds 0.25.
					VPBank.active.AddPoints(nexus.gmSetup.attacker, 15 * Time.deltaTime);
				}
				yield return null;
			}
		}


		/// <summary>
		/// An empty objective list returns true, so a map with no objectives would switch to Active
		/// on the first Update.
		/// </summary>
		bool AreAllObjectivesCapped() {
			for (int i = 0; i < nexus.zoneManager.objectives.Count; i++) {
				if (!nexus.zoneManager.objectives[i].core.allegiance.BelongsTo(nexus.gmSetup.attacker)) {
					return false;
				}
			}
			return true;
		}
	}

}
