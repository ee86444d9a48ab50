/*
 * Card with no effect of its own; Apply only resets the base finalize flag.
 */
using UnityEngine;
using meldefen.Regiments.TacAids;

namespace meldefen.Regiments.GameModes
{
	[CreateAssetMenu(menuName = "Gameplay/EventCards/NoEventsCard")]
	public class NoEventsCardParameters : EventCardParametersBase
	{
		public override void Apply(){
			base.Apply();
		}
	}
}
