/*
 * Switches to an NBC chemical setting. EarlyApply marks the game setup as NBC during executor
 * setup, before any card applies. Apply optionally swaps the atmosphere for night or day, spawns
 * farscape effects and gives every platoon a chemical affect with infinite duration.
 */
using UnityEngine;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Atmospehrics;

namespace meldefen.Regiments.GameModes
{
	[CreateAssetMenu(menuName = "Gameplay/EventCards/NBC_Chem")]
	public class NBCChemEventCardParameters : EventCardParametersBase
	{
		public AtmosphereParameters atmoParams_Day;
		public AtmosphereParameters atmoParams_Night;

		public GameObject farscapeEffects;

		public bool overrideAtmos = true;
		
		public override void EarlyApply(){
			base.EarlyApply();

			WarfareInitNexus.active.gmSetup.isNBC = true;
		}

		public override void Apply(){
			base.Apply();

			if(overrideAtmos){
				if(StaticAtmosphereManager.active.currentAtmo.isNight){
					StaticAtmosphereManager.active.SetAtmo(atmoParams_Night);
				}else{
					StaticAtmosphereManager.active.SetAtmo(atmoParams_Day);
				}
			}

			WPUtils.Instantiate(farscapeEffects, WeatherController.active.transform, false);

			// The handler is subscribed first and existing platoons are covered next, so later
			// spawns are not missed; the handler doesn't filter by side.
			PlatoonEvents.PlatoonFullSpawned += PlatoonSpawnedHandler;

			GameQueries.allPlatoons.ForEach(p => PlatoonSpawnedHandler(p));
		}

		protected override void OnPhaseFinish(){
			base.OnPhaseFinish();
			PlatoonEvents.PlatoonFullSpawned -= PlatoonSpawnedHandler;
		}

		private void PlatoonSpawnedHandler(PlatoonCore plt){
			plt.AddAffect(eAffectType.Affect_NBC_Chem, float.PositiveInfinity);
		}
	}
}
