/*
 * Locks the active player's supply points and force-disables supply platoon stacks in the active
 * player's task forces, both existing ones and those added later. OnPhaseFinish removes only the
 * add handler and leaves the lock and the disabled flags as they are.
 */
using System.Linq;
using UnityEngine;
using meldefen.Regiments.Platoons;

namespace meldefen.Regiments.GameModes
{
	[CreateAssetMenu(menuName = "Gameplay/EventCards/NoSupplies")]
	public class NoSuppliesEventCardParameters : EventCardParametersBase
	{
		public override void Apply(){
			base.Apply();

			GameQueries.activePlayer.supplyPoints.isLocked = true;

			TaskForce.PltArticleAdded += PltArticleAddedHandler;

			GameQueries.activePlayer.taskForces
				.Select(tf => tf.pltStacks)
				.ToFlatList()
				.ForEach(s => {
					ProcessPltStack(s);
				});
		}

		protected override void OnPhaseFinish(){
			base.OnPhaseFinish();
			
			TaskForce.PltArticleAdded -= PltArticleAddedHandler;
		}

		private void PltArticleAddedHandler(TaskForce tf, StackBase pltStack){
			// Stacks added to other commanders' task forces are ignored.
			if(tf.commander != GameQueries.activePlayer)
				return;

			ProcessPltStack(pltStack);
		}

		private void ProcessPltStack(StackBase pltStack){
			if(pltStack.pltParameters.isSupply){
				pltStack.forceDisable = true;
			}
		}
	}
}
