/*
 * Tracks how well one spotted entity is identified, moving idState between SeenID, TypeID and
 * FullID on a persistent timer. UpdateVisibility restarts the timer when line of sight changes and
 * sets its scale from the speed modifier. Each elapse moves the state up one step while visible or
 * down one step while not, then restarts the timer. OnRemove has to be called to return the timer
 * and detach the handler.
 */
using meldefen.Regiments.Vision;
using System;
using UnityEngine;

namespace meldefen.Regiments.Vision {
	public class PltIDRecord {
		public VisibilityReport visReport;
		public ISpottable spottable;
		MBTimer idTimer;
		public eIDRecordState idState;
		bool curVis;

		public PltIDRecord(VisibilityReport visReport, eIDRecordState idState = eIDRecordState.SeenID) {
			this.visReport = visReport ?? throw new ArgumentNullException(nameof(visReport));
			this.spottable = visReport.visEnt.spottable ?? throw new ArgumentNullException(nameof(spottable));

			idTimer = TimerManager.active.GetPersistentTimer(10, "pltid");
			idTimer.TimerElapsed += IdTimerElapsedHandler;

			this.idState = idState;
		}

		#region Methods
		public void UpdateVisibility(float idSpeedMod) {
			bool newVis = visReport.visibility != eVisibility.NoLOS;

			// Restarting on a change means a full interval of unchanged visibility must pass
			// before the next step.
			if(this.curVis != newVis) {
				idTimer.Start();
			}
			idTimer.scale = idSpeedMod;
			this.curVis = newVis;
		}

		public void OnRemove() {
			TimerManager.active.RemovePersistentTimer(idTimer);
			idTimer.TimerElapsed -= IdTimerElapsedHandler;
		}
		#endregion

		#region Handlers
		void IdTimerElapsedHandler() {
			if(curVis)
				UpgradeID();
			else
				DowngradeID();

			idTimer.Start();
		}
		#endregion

		#region Helpers
		/// <summary>
		/// FullID is the ceiling; states other than SeenID and TypeID stay unchanged.
		/// </summary>
		void UpgradeID() {
			switch(idState) {
				case eIDRecordState.SeenID:
					idState = eIDRecordState.TypeID;
					break;
				case eIDRecordState.TypeID:
					idState = eIDRecordState.FullID;
					break;
			}
		}

		/// <summary>
		/// SeenID is the floor; states other than TypeID and FullID stay unchanged.
		/// </summary>
		void DowngradeID() {
			switch(idState) {
				case eIDRecordState.TypeID:
					idState = eIDRecordState.SeenID;
					break;
				case eIDRecordState.FullID:
					idState = eIDRecordState.TypeID;
					break;
			}
		}
		#endregion
	}
}
