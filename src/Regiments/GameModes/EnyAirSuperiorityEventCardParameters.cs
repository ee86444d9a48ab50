/*
 * Turns off air strike tactical aid articles and raises helicopter platoon prices for every
 * commander on the active player's side while the card is in force. Apply subscribes to the static
 * TaskForce article events before sweeping the existing task forces, so articles added later get
 * the same treatment. OnPhaseFinish removes those subscriptions.
 */
using System.Linq;
using Sirenix.OdinInspector;
using UnityEngine;
using meldefen.Regiments.TacAids;

namespace meldefen.Regiments.GameModes
{
	[CreateAssetMenu(menuName = "Gameplay/EventCards/EnemyAirSuperiority")]
	public class EnyAirSuperiorityEventCardParameters : EventCardParametersBase
	{
		
		public int HeloPriceAdd = 50;
		/// <summary>
		/// Side captured in Apply; both handlers compare against it, so articles added to the other
		/// side's task forces are left untouched.
		/// </summary>
		eSides plrSide;

		public override void Apply(){
			base.Apply();

			TaskForce.TAArticleAdded += TAArticleAddedHandler;
			TaskForce.PltArticleAdded += PltArticleAddedHandler;

			plrSide = GameQueries.activePlayer.side;
			foreach(var cmdr in GameQueries.GetCommandersFor(plrSide)){
				ProcessCmdr(cmdr);
			}
		}
		
		protected override void OnPhaseFinish(){
			base.OnPhaseFinish();
			
			TaskForce.TAArticleAdded -= TAArticleAddedHandler;
			TaskForce.PltArticleAdded -= PltArticleAddedHandler;
		}

		private void ProcessCmdr(Commanders.Commander cmdr){
			cmdr.taskForces
				.Select(tf => tf.tacAidArticleInstances)
				.ToFlatList()
				.ForEach(t => {
					ProcessTAAI(t);
				});
			
			// Platoon stacks come from the commander passed in.
			cmdr.taskForces
				.Select(tf => tf.pltStacks)
				.ToFlatList()
				.ForEach(s => {
					ProcessPltStack(s);
				});
		}
		
		private void TAArticleAddedHandler(TaskForce tf, TacAidArticleInstance taai){
			if(tf.commander.side != plrSide)
				return;

			ProcessTAAI(taai);
		}

		private void ProcessTAAI(TacAidArticleInstance taai){
			var isAirStrike = taai.tacAidParameters is AirStrikeTacAidParameters;
			if(isAirStrike){
				taai.forceDisable = true;
			}
		}
		
		private void PltArticleAddedHandler(TaskForce tf, StackBase pltStack){
			if(tf.commander.side != plrSide)
				return;

			ProcessPltStack(pltStack);
		}

		private void ProcessPltStack(StackBase pltStack){
			if(pltStack.pltParameters.isHelicopter){
				// Adds to the existing value rather than setting it, so this surcharge combines
				// with whatever addition the stack already carries.
				pltStack.eventPriceAddition += HeloPriceAdd;
			}
		}
	}
}
