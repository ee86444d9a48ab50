/*
 * Gives the active player's platoons, current and later spawned, a psyops affect with infinite
 * duration, and attaches a PsyOpsAutoRetreatModule initialized with this card. OnPhaseFinish
 * removes only the spawn subscription, not the module.
 */
using UnityEngine;
using meldefen.Regiments.Platoons;

namespace meldefen.Regiments.GameModes
{
	[CreateAssetMenu(menuName = "Gameplay/EventCards/PsyOps")]
	public class PsyopsEventCardParameters : EventCardParametersBase
	{
		public override void Apply(){
			base.Apply();

			GameQueries.activePlayer.subordinatePlatoons.ForEach(p => ProcessPlt(p));

			PlatoonEvents.PlatoonFullSpawned += PltSpawnedHandler;

			GameQueries.activePlayer.gameObject.AddComponent<PsyOpsAutoRetreatModule>().Init(this);
		}

		protected override void OnPhaseFinish(){
			base.OnPhaseFinish();
			PlatoonEvents.PlatoonFullSpawned -= PltSpawnedHandler;
		}

		private void PltSpawnedHandler(PlatoonCore plt){
			// Spawns belonging to other commanders are ignored.
			if(plt.commander != GameQueries.activePlayer)
				return;

			ProcessPlt(plt);
		}

		private void ProcessPlt(PlatoonCore plt){
			plt.AddAffect(eAffectType.Affect_PsyOps, float.PositiveInfinity);
		}
	}
}
