/*
 * Meeting engagement mode that ends when its countdown runs out or either side reaches the VP
 * limit. It grades the outcome by the gap between the two sides' points relative to the bank's
 * maximum.
 */
using meldefen.Regiments.SceneManagement;
using UnityEngine;

namespace meldefen.Regiments.GameModes {
	public class MeetEngGameMode : GameModeBase {

        #region Fields & Props
        public MeetEngParameters parameters;
        public MeetEngGameModeSetup gmSetup;
        public VPBank vpBank => VPBank.active;
        #endregion



        #region Methods
        public void Init(MeetEngParameters parameters, MeetEngGameModeSetup gmSetup, MeetEngVPModule vpm) {
			this.parameters = parameters;
			this.gmSetup = gmSetup;

			CountdownTimeModule timeMod = gameObject.AddComponent<CountdownTimeModule>();
			// The countdown length comes from the setup's timeLimitInSeconds.
			timeMod.Init(gmSetup.timeLimitInSeconds);
			timeModule = timeMod;
		}

		public override bool CheckEndCondition() {
			// Reaching the limit exactly ends the game.
			return timeModule.isDone || vpBank.RedVPs >= gmSetup.vpLimit || vpBank.BlueVPs >= gmSetup.vpLimit;
		}

		public override void GetOutcome(out eSides winningSide, out eGameResult result) {
			// An exact tie picks Red here, but a tie has a 0% gap and becomes a draw below.
			winningSide = vpBank.BlueVPs > vpBank.RedVPs ? eSides.Blue : eSides.Red;
			var dif = Mathf.Abs(vpBank.BlueVPs - vpBank.RedVPs);
			var max = vpBank.maxPoints;
			// For Blue 700 and Red 200 with a maximum of 1000, the gap of 500 gives 0.5, a
			// Decisive Blue win. A gap of 40 gives 0.04, a draw with White as the winner.
			var perc = (float)dif / (float)max;

			if (perc >= 0.9f) {
				result = eGameResult.Total;
			}
			else if (perc >= 0.5f) {
				result = eGameResult.Decisive;
			}
			else if (perc >= 0.05f) {
				result = eGameResult.Marginal;
			}
			else {
				winningSide = eSides.White;
				result = eGameResult.Draw;
			}
		}
		#endregion

	}

}
