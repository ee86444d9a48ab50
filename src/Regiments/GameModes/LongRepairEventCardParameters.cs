/*
 * Sets the active player's repair time multiplier to divisor, replacing any previous value rather
 * than multiplying it.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using meldefen.Regiments.Platoons;

namespace meldefen.Regiments.GameModes
{
	[CreateAssetMenu(menuName = "Gameplay/EventCards/LongRepair")]
	public class LongRepairEventCardParameters : EventCardParametersBase
	{
		public float divisor = 3;

		public override void Apply(){
			base.Apply();

			GameQueries.activePlayer.repairTimeMult = divisor;
		}
	}
}
