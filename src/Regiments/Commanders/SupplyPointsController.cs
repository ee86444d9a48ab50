/*
 * Tracks a commander's supply points, kept between zero and the income's maxSP. SetIncome starts a
 * coroutine that waits 0.3 real-time seconds and adds the starting points. After that, every
 * frame, the coroutine adds SPGainPerSecond scaled by the frame time.
 */
using System.Collections;
using UnityEngine;

namespace meldefen.Regiments.Commanders {
	public class SupplyPointsController : CommanderInfrastructureBase {

		private float MaxSPs => incomeParams.maxSP;

		public float currentSPs { get; protected set; }

		public bool isLocked { get; set; }

		private float gainPerSecond;

		private IncomeParameters incomeParams;

		public void SetIncome(IncomeParameters incomeParams) {
			this.incomeParams = incomeParams;
			gainPerSecond = incomeParams.SPGainPerSecond;
			StartCoroutine(IncomeCoroutine());
		}

		public void AddSPs(float value) {
			currentSPs = Mathf.Clamp(currentSPs + value, 0f, MaxSPs);
		}

		public void SetSPs(float value) {
			currentSPs = Mathf.Clamp(value, 0f, MaxSPs);
		}

		/// <summary>
		/// On a shortfall this drains everything and returns false; for example, requesting 10 with
		/// 4 held reports 4 consumed and leaves 0.
		/// </summary>
		public bool TryConsumeSupplyPoints(float requestedPoints, out float actuallyConsumed) {
			if(requestedPoints > currentSPs) {
				actuallyConsumed = currentSPs;
				currentSPs = 0;

				return false;
			}

			currentSPs -= requestedPoints;

			actuallyConsumed = requestedPoints;
			return true;
		}

		protected virtual IEnumerator IncomeCoroutine() {
			yield return new WaitForSecondsRealtime(0.3f);
			AddSPs(incomeParams.startingSP);

			while(true) {
				yield return null;
				AddSPs(gainPerSecond * Time.deltaTime);
			}
		}
	}
}
