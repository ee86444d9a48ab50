/*
 * Force-disables up to randomCount non-helicopter platoon stacks of the active player, picked with
 * the campaign's RNG seed. Stacks already disabled are excluded, and each pick is removed from the
 * pool so it can't be chosen again.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
	[CreateAssetMenu(menuName = "Gameplay/EventCards/Interdiction")]
	public class InterdictionEventCardParameters : EventCardParametersBase
	{
		public int randomCount = 2;

		public override void Apply(){
			base.Apply();

			var plts = GameQueries.activePlayer.taskForces
				.Select(tf => tf.pltStacks)
				.ToFlatList()
				.Where(s => !s.pltParameters.isHelicopter && !s.forceDisable)
				.ToList()
			;

			for(int i = 0; i < randomCount; i++){
				if(plts.Count == 0)
					break;

				var plt = plts.GetRandomWithSeed(WarfareInitNexus.active.gmSetup.campSave.rngSeed);
				plt.forceDisable = true;
				plts.Remove(plt);
			}
		}
	}
}
