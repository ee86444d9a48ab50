/*
 * Holds a commander's tac aid points as a float clamped between zero and maxTP, exposed rounded
 * down as currentTPs. SetIncome loads the rates and the starting amount. Points then grow every
 * frame and from XP converted by XPtoTP_Ratio. RemoveTP spends them, except when free tac aids are
 * enabled for a player.
 */
using UnityEngine;

namespace meldefen.Regiments.Commanders {
	public class TacAidPointsController : CommanderInfrastructureBase {
		/// <summary>
		/// In [TP per XP]
		/// </summary>
		public float XPtoTP_Ratio { get; protected set; }

		/// <summary>
		/// In [TP per second]
		/// </summary>
		public float gainPerSecond { get; protected set; }

		public int maxTP { get; protected set; }

		private float realTAPoints = 0f;

		public int currentTPs => Mathf.FloorToInt(realTAPoints);

		public void SetIncome(IncomeParameters incomeParameters) {
			XPtoTP_Ratio = incomeParameters.XPtoTP_Ratio;
			gainPerSecond = incomeParameters.TPGainPerSecond;
			maxTP = incomeParameters.maxTP;
			realTAPoints = incomeParameters.startingTP;

			if(commander as PlayerCommander) {
				AddTP(GLOBALOVERRIDES.ADD_TA_POINTS);
			}
		}

		void Update() {
			// RegLevel_TAs from 0 to 10 maps to a rate multiplier from 1 to 6.5; for example,
			// level 4 gives 1 + 5.5 × 0.4 = 3.2.
			var gainScalar = Mathf.Lerp(1f, 6.5f, commander.RegLevel_TAs / 10f);
			var gain = gainPerSecond * gainScalar * Time.deltaTime;
			AddTP(gain);
		}

		public void ProcessXP(float xp) {
			AddTP(Mathf.RoundToInt(xp * XPtoTP_Ratio));
		}

		public bool IsAffordable(int price) {
			return price <= currentTPs
				|| (GLOBALOVERRIDES.FREE_TAs && commander is PlayerCommander);
		}

		public void AddTP(float val) {
			realTAPoints += val;
			realTAPoints = Mathf.Clamp(realTAPoints, 0, maxTP);
		}

		public void SetTPs(float val) {
			realTAPoints = val;
			realTAPoints = Mathf.Clamp(realTAPoints, 0, maxTP);
		}

		public void RemoveTP(float val) {
			if(GLOBALOVERRIDES.FREE_TAs && commander is PlayerCommander) {
				return;
			}

			realTAPoints -= val;
			realTAPoints = Mathf.Clamp(realTAPoints, 0, maxTP);
		}
	}
}
