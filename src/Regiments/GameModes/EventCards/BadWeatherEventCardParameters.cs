/*
 * Makes an event card for bad weather. It switches to a day or night atmosphere, scatters fog
 * clusters that register as visibility obscurants, and tags each fully spawned platoon with a
 * weather affect, one kind for helicopters and one for the rest. The platoon subscription is
 * dropped when the phase finishes.
 */
using System.Linq;
using meldefen.Mapping;
using meldefen.Regiments.Atmospehrics;
using meldefen.Regiments.Platoons;
using UnityEngine;

namespace meldefen.Regiments.GameModes.EventCards
{
    [CreateAssetMenu(menuName = "Gameplay/EventCards/BadWeather")]
    public class BadWeatherEventCardParameters : EventCardParametersBase
    {
        public IntRange clusterNumber = new IntRange(10, 15);
        public float visRadius = 90f;
        public float visMod = 4f;
        public AtmosphereParameters atmoParams_Day;
        public AtmosphereParameters atmoParams_Night;
        public GameObject fogCluster;

        public override void Apply()
        {
            base.Apply();

            // If a firestorm or chemical card is also among the executor's cards, only base.Apply
            // takes effect. The atmosphere, the fog and the platoon handler are all skipped.
            if (EventCardExecutor.active.eventCards.Exists(c => c is FirestormEventCardParameters || c is NBCChemEventCardParameters))
                return;

            if (StaticAtmosphereManager.active.currentAtmo.isNight)
                StaticAtmosphereManager.active.SetAtmo(atmoParams_Night);
            else
                StaticAtmosphereManager.active.SetAtmo(atmoParams_Day);

            //spawn fog clusters to simulate reduction of visibility
            SpawnFogClusters(MapInfo.active.playBounds.Scale(.75f), 100f, clusterNumber.randomInclCeil, fogCluster, visRadius, visMod);

            // Only platoons that finish spawning after this point get the affect; platoons already
            // on the map are left unchanged.
            PlatoonEvents.PlatoonFullSpawned += PlatoonSpawnedHandler;
        }

        protected override void OnPhaseFinish()
        {
            base.OnPhaseFinish();

            // Removing a handler that was never added, after the early return above, is a no-op
            // for C# events.
            PlatoonEvents.PlatoonFullSpawned -= PlatoonSpawnedHandler;
        }

        private void PlatoonSpawnedHandler(Platoons.PlatoonCore plt)
        {
            if (plt.parameters.isHelicopter)
                plt.AddAffect(eAffectType.Affect_BadWeather_Helo);
            else
                plt.AddAffect(eAffectType.Affect_BadWeather);
        }

        /// <summary>
        /// Lays a regular grid over the bounds, shuffles its nodes, and keeps the first
        /// clusterCount of them. Each kept node gets a fog prefab with a random Y-only rotation
        /// under the weather controller, plus a matching obscurant. From Apply, the bounds are the
        /// play bounds scaled by 0.75 with a 100-unit step. If the grid has fewer nodes than
        /// clusterCount, fewer clusters are made.
        /// </summary>
        public static void SpawnFogClusters(Bounds bounds, float gridStep, int clusterCount, GameObject fogCluster, float visRadius = 90f, float visMult = 4f)
        {
            var nodes = new RegularGrid(bounds, gridStep, gridStep).GetNodesFlat();
            nodes.Shuffle();
            nodes = nodes.Take(clusterCount).ToList();

            for (int i = 0; i < nodes.Count; i++)
            {
                WPUtils.Instantiate(fogCluster, nodes[i], Random.rotation._Y(), WeatherController.active.transform);
                VisibilityManager.active.RegisterObscurant(new ObscurantsData(nodes[i], visRadius, visMult));
            }
        }
    }
}
