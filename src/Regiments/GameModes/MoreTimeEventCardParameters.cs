/*
 * Adds extraTime to the countdown; the game's time module must be a CountdownTimeModule, otherwise
 * the cast yields null.
 */
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
	[CreateAssetMenu(menuName = "Gameplay/EventCards/MoreTime")]
	public class MoreTimeEventCardParameters : EventCardParametersBase
	{
		public float extraTime = 300;

		public override void Apply(){
			base.Apply();

			(GameController.active.timeModule as CountdownTimeModule).AddTime(extraTime);
		}
	}
}
