/*
 * Halves air strike tactical aid prices for the active player, including articles added later,
 * after first adding a fallback article when the player has few.
 */
using System.Linq;
using UnityEngine;
using meldefen.Regiments.TacAids;
using meldefen.Regiments.Platoons;

namespace meldefen.Regiments.GameModes
{
	[CreateAssetMenu(menuName = "Gameplay/EventCards/OurAirSuperiority")]
	public class OurAirSuperiorityEventCardParameters : EventCardParametersBase
	{
		public float TApriceMult = 0.5f;

		public TacAidArticle fallbackTA;

		public override void Apply(){
			base.Apply();

			TaskForce.TAArticleAdded += TAArticleAddedHandler;

			var taais = GameQueries.activePlayer.taskForces
				.Select(tf => tf.tacAidArticleInstances)
				.ToFlatList();

			// The fallback goes to the first task force when there is at most one air strike and
			// at most five articles in total, e.g. 3 articles with 1 air strike; it is then priced
			// like the rest.
			if(taais.Count(t => t.tacAidParameters is AirStrikeTacAidParameters) <= 1 && taais.Count <= 5){
				var taai = GameQueries.activePlayer.taskForces[0]
					.AddTacAidArticle(fallbackTA);
				
				taais.Add(taai);
			}

			taais.ForEach(t => {
				ProcessTAAI(t);
			});
		}

		protected override void OnPhaseFinish(){
			base.OnPhaseFinish();

			TaskForce.TAArticleAdded -= TAArticleAddedHandler;
		}

		
		
		private void TAArticleAddedHandler(TaskForce tf, TacAidArticleInstance taai){
			if(tf.commander != GameQueries.activePlayer)
				return;

			ProcessTAAI(taai);
		}

		private void ProcessTAAI(TacAidArticleInstance taai){
			var isAirStrike = taai.tacAidParameters is AirStrikeTacAidParameters;
			// With the default 0.5, a price of 80 becomes 40; other prices are multiplied by 1 and
			// passed back unchanged.
			taai.ChangePrice(Mathf.RoundToInt(taai.price * (isAirStrike ? TApriceMult : 1)));
		}
	}
}
