/*
 * Calls in tac aids for the owning commander. BuyTacAid aligns the target to the map height,
 * spawns the tac aid and tags it with the article, and takes its price from TAPoints. It then puts
 * a shared delay of 5 seconds (0.1 with the instant override) on all of the commander's articles,
 * and finally resets the bought article's own delay.
 */
using meldefen.Regiments.TacAids;


using UnityEngine;

namespace meldefen.Regiments.Commanders {
	public class TacAidFactory : CommanderInfrastructureBase {

		public void BuyTacAid(
			TacAidArticleInstance taai,
			Vector3 position) {
			position = MapHeightQueries.GetAlignedPosition(position);

			CallTacAidAtPoint(taai.tacAidParameters, position)
				.SetArticle(taai);

			TAPoints.RemoveTP(taai.price);

			var timeOfDelay = GLOBALOVERRIDES.INSTANT_TAs ? 0.1f : 5f;
			commander.GetAllTAAIs().ForEach(t => t.ResetDelay(timeOfDelay));
			taai.ResetDelay();
		}

		public AbstractTacAidController CallTacAidAtPoint(
			TacAidParametersBase tacAidParameters,
			Vector3 point,
			bool doInstant = false) {

			var tacAidController = tacAidParameters.SpawnTacAid(point, commander);

			tacAidController.doInstant = doInstant;
			tacAidController.StartTacAid();

			return tacAidController;
		}
	}
}
