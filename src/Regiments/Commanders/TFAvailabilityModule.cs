/*
 * Manages the task force slots a commander can fill. The first slot starts Free and the others
 * Closed, or all start Free with the instant override or Immediate gain mode. One persistent timer
 * per availability delay opens slots in turn: each timer is discarded when it elapses and the next
 * one is started, and TFSlotOpened fires when a Closed slot becomes Free. CloseSlot marks a slot
 * Occupied.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace meldefen.Regiments.Commanders {

	public class TFAvailabilityModule {
		public event Action TFSlotOpened;

		private List<MBTimer> availTimers;

		private List<TFSlot> tfSlots;

		private int maxSlots;

		public MBTimer availTimer => availTimers.FirstOrDefault();

		public bool areFreeSlotsAvailable =>
			tfSlots.Exists(s => s.state == TFSlot.eState.Free);

		public bool areClosedSlotsAvailable =>
			tfSlots.Exists(s => s.state == TFSlot.eState.Closed);

		public int freeSlotsCount =>
			tfSlots.Count(s => s.state == TFSlot.eState.Free);

		public TFAvailabilityModule(
			IncomeParameters incomeParameters,
			IncomeModifiers.eTFGainMode tFGainMode) {

			// The slot count is one more than the number of delays, or four when none are set; for
			// example, three delays give four slots, the first free and three timed.
			maxSlots = incomeParameters.availabilityDelays.Length == 0
				? 4
				: incomeParameters.availabilityDelays.Length + 1;

			tfSlots = new List<TFSlot>(maxSlots);
			availTimers = new List<MBTimer>(maxSlots);

			for(var i = 0; i < maxSlots; i++) {
				var slot = new TFSlot {
					state = GLOBALOVERRIDES.INSTANT_TFS
						|| tFGainMode == IncomeModifiers.eTFGainMode.Immediate || i == 0
							? TFSlot.eState.Free
							: TFSlot.eState.Closed
				};
				tfSlots.Add(slot);
			}

			for(var i = 0; i < incomeParameters.availabilityDelays.Length; i++) {
				if(!GLOBALOVERRIDES.INSTANT_TFS && tFGainMode != IncomeModifiers.eTFGainMode.Immediate) {
					// Faster halves the delay and Slower stretches it by 1.4, so a 60-second delay
					// becomes 30 or 84 seconds.
					var availDelay = incomeParameters.availabilityDelays[i] * GetDelayMod(tFGainMode);
					var availTimer = TimerManager.active.GetPersistentTimer(availDelay, "TFAvail" + i.ToString());
					// Timers are created stopped so that they run one after another; only the
					// first is started below.
					availTimer.Stop();
					availTimer.TimerElapsed += TimerElapsedHandler;

					availTimers.Add(availTimer);
				}
			}

			if(availTimers.Count > 0) {
				availTimers[0].Start();
			}
		}

		private float GetDelayMod(IncomeModifiers.eTFGainMode tFGainMode) {
			switch(tFGainMode) {
				case IncomeModifiers.eTFGainMode.Faster:
					return 0.5f;
				case IncomeModifiers.eTFGainMode.Standard:
					return 1f;
				case IncomeModifiers.eTFGainMode.Slower:
					return 1.4f;
				default:
					throw new ArgumentException();
			}
		}

		private void TimerElapsedHandler() {
			OpenSlot();
		}

		public void OpenSlot() {
			if(availTimers == null || tfSlots == null) {
				return;
			}

			// The timer at index 0 is the running one, so it is discarded here and the next one
			// started; a direct call to OpenSlot therefore also skips the current wait.
			if(availTimers.Count > 0) {
				availTimers[0].Stop();
				availTimers[0].ClearEvents();
				availTimers.RemoveAt(0);
			}

			if(availTimers.Count > 0) {
				availTimers[0].Start();
			}

			var slot = tfSlots.Find(s => s.state == TFSlot.eState.Closed);

			if(slot != null) {
				slot.state = TFSlot.eState.Free;

				TFSlotOpened?.Invoke();
			}
		}

		public void CloseSlot() {
			var slot = tfSlots.Find(s => s.state == TFSlot.eState.Free || s.state == TFSlot.eState.Closed);
			slot.state = TFSlot.eState.Occupied;
		}

		public void OnDestroy() {
			for(var i = 0; i < availTimers.Count; i++) {
				TimerManager.active.RemovePersistentTimer(availTimers[i]);
			}
		}

		public class TFSlot {
			public enum eState { Closed, Free, Occupied }
			public eState state;
		}
	}
}
