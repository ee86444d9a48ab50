/*
 * Sets a fire atmosphere and scatters fire clusters over forested map areas. Each cluster also
 * adds an obscurant, a navigation source and an area damage-over-time effect owned by the world
 * commander. The card then cuts the active player's maximum deployment points. OnPhaseFinish
 * restores exactly the stored reduction and drops the spawn subscription.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using meldefen.Mapping;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Atmospehrics;
using meldefen.Regiments.Navigation;

namespace meldefen.Regiments.GameModes
{
	[CreateAssetMenu(menuName = "Gameplay/EventCards/Firestorm")]
	public class FirestormEventCardParameters : EventCardParametersBase
	{
		public AtmosphereParameters atmoParams_Day;
		public AtmosphereParameters atmoParams_Night;

		public List<GameObject> farscapePrefabs;

		public IntRange clusterNumber = new IntRange(5, 7);
		public GameObject fireCluster;

		[Range(0, 1f)]
		public float MaxDPMult = 0.6f;
		
		public AreaDOTParameters areaDot;

		public GameObject groundingSmoke;

		int reductionAmount;
		
		public override void Apply(){
			base.Apply();

			
			if(StaticAtmosphereManager.active.currentAtmo.isNight){
				StaticAtmosphereManager.active.SetAtmo(atmoParams_Night);
			}else{
				StaticAtmosphereManager.active.SetAtmo(atmoParams_Day);
			}

			WPUtils.Instantiate(farscapePrefabs.GetRandom(), WeatherController.active.transform, false);

			// Candidates are nodes of a 33 by 33 grid over the play bounds scaled by 0.8. Only
			// points whose whole surrounding grid lies in forest survive, and a shuffled subset
			// sized from clusterNumber is kept.
			var gridPoints = new RegularGrid(MapInfo.active.playBounds.Scale(0.8f), 33, 33).GetNodesFlat();
			gridPoints.RemoveAll(pos => !IsValidBasePos(pos));
			gridPoints.Shuffle();
			gridPoints = gridPoints.Take(clusterNumber.randomInclCeil).ToList();
			for(int i = 0; i < gridPoints.Count; i++){
				var p = gridPoints[i];
				AddFirecluster(p);

				WPUtils.Instantiate(groundingSmoke, p, Random.rotation._Y(), WeatherController.active.transform);

				var ps = new List<Vector3>();
				// Nine rays at 45° steps, where j = 0 and j = 8 both point forward; distances are
				// integers from 35 to 119 because the int overload of Random.Range excludes its
				// maximum.
				for(int j = 0; j < 9; j++){
					var tgt = p + Quaternion.Euler(0, 45 * j, 0) * Vector3.forward * Random.Range(35, 120);
					if(IsValidPos(tgt))
						ps.Add(tgt);
				}

				// Random.Range(2, 3) with ints always returns 2, so at most two satellite clusters
				// follow each base point.
				ps.Take(Random.Range(2, 3)).ForEach(pos => AddFirecluster(pos));
			}

			// Example: 100 max points with MaxDPMult 0.6 gives a reduction of 40, leaving 60; the
			// amount is kept so OnPhaseFinish can add it back.
			reductionAmount = Mathf.CeilToInt(GameQueries.activePlayer.deploymentPoints.maxPoints * (1f - MaxDPMult));

			GameQueries.activePlayer.deploymentPoints.DecreaseMaxDPs(reductionAmount);

			PlatoonEvents.PlatoonFullSpawned += PlatoonSpawnedHandler;
		}

		private void AddFirecluster(Vector3 pos){
			var cluster = WPUtils.Instantiate(fireCluster, pos, Random.rotation._Y(), WeatherController.active.transform);
			var scaleAppend = Random.Range(0.7f, 1.1f);
			cluster.transform.localScale *= scaleAppend;

			VisibilityManager.active.RegisterObscurant(new ObscurantsData(pos, 90, 8));

			UNavMeshManager.active.AddNavSource(pos, Vector3.one * 90 * 1.1f, 8);

			areaDot.SpawnAD(pos, GameQueries.worldCommander);
		}
		
		private bool IsValidBasePos(Vector3 pos){
			var grids = new RegularGrid(pos, 125, 25, 25);
			return grids.GetNodesFlat().TrueForAll(p => IsValidPos(p));
		}

		private bool IsValidPos(Vector3 pos){
			MobilityMap.active.GetData(pos, out var mobi, out var cover);
			return cover == eCover.Forest;
		}

		protected override void OnPhaseFinish(){
			base.OnPhaseFinish();
			GameQueries.activePlayer.deploymentPoints.IncreaseMaxDPs(reductionAmount);
			
			PlatoonEvents.PlatoonFullSpawned -= PlatoonSpawnedHandler;
		}

		private void PlatoonSpawnedHandler(PlatoonCore plt){

		}
	}
}
