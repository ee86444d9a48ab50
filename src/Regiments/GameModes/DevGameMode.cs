/*
 * A development game mode that runs on a free time module and never ends by itself. When asked for
 * an outcome, it reports a draw with White as the winning side.
 */
namespace meldefen.Regiments.GameModes {
	public class DevGameMode : GameModeBase {
		public void Init() {
			FreeTimeModule timeMod = gameObject.AddComponent<FreeTimeModule>();
			timeMod.Init();

			timeModule = timeMod;
		}

		/// <summary>
		/// Returning false means this check never ends the session.
		/// </summary>
		public override bool CheckEndCondition() {
			return false;
		}

		public override void GetOutcome(out eSides winningSide, out eGameResult result) {
			winningSide = eSides.White;
			result = eGameResult.Draw;
		}
	}
}
