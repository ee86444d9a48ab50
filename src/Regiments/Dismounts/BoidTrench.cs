/*
 * Manages one boid's trench visual. Init creates a pooled trench object, hides it, and records its
 * prefab ID and a map-damage template. OnActivate shows the trench if the platoon trench is
 * already prepared, then subscribes to the platoon's trench-state and teleport events.
 * OnDeactivate and OnDestroy unsubscribe again. OnDestroy also releases the trench object. Each
 * event shows the trench at the boid's deploy position plus its move noise, or hides it when the
 * platoon trench is not prepared.
 */
using meldefen.Regiments.Units;
using UnityEngine;

namespace meldefen.Regiments.Dismounts
{
    public class BoidTrench : BoidBase
    {
        private BoidTrenchController trenchC = null;
        private MapDamageData mapDmgData = null;

        public void Init(GameObject trenchPrefab)
        {
            GameObject trench = PoolsManager.Instantiate(trenchPrefab);
            this.trenchC = trench.GetComponent<BoidTrenchController>();
            this.trenchC.SetPermController(platoon.draw);
            this.trenchC.gameObject.SetActive(false);
            this.trenchC.prefabID = trenchPrefab.GetInstanceID();
            // Built once and reused for every damage mark this boid's trench makes.
            mapDmgData = new MapDamageData(new MapDamageValues(0f, 1f, 1f, 0f), 5f, false, false, false, false);
        }

        public void Teleport()
        {
            this.trenchC.Show(core.data.deployPos + core.data.moveNoise, unit.rotation);
        }

        public void OnDestroy()
        {
            // Removing handlers that were never added has no effect on C# events, so this is
            // harmless after OnDeactivate.
            platoon.trench.TrenchStateChanged -= TrenchStateChangedHandler;
            platoon.events.Teleported -= TrenchStateChangedHandler;

            if (trenchC != null)
            {
                trenchC.Release();
            }
            trenchC = null;
        }

        public void OnActivate()
        {
            if (platoon.trench.state == eTrenchState.Prepared)
            {
                this.trenchC.Show(core.data.deployPos + core.data.moveNoise, unit.rotation);
            }

            platoon.trench.TrenchStateChanged += TrenchStateChangedHandler;
            platoon.events.Teleported += TrenchStateChangedHandler;
        }

        public void OnDeactivate()
        {
            if (trenchC != null)
            {
                trenchC.Hide();
            }

            platoon.trench.TrenchStateChanged -= TrenchStateChangedHandler;
            platoon.events.Teleported -= TrenchStateChangedHandler;
        }

        private void TrenchStateChangedHandler(eTrenchState state)
        {
            // The state argument is ignored; the handler rereads platoon.trench.state so both
            // events share one decision.
            TrenchStateChangedHandler();
        }

        private void TrenchStateChangedHandler()
        {
            if (platoon.trench.state == eTrenchState.Prepared
                && NullChecks.isNotNull(core) && NullChecks.isNotNull(unit))
            {
                // Cached positions are refreshed first so the deployPos read below reflects the
                // current unit placement.
                core.InitCachedPositions();
                this.trenchC.Show(core.data.deployPos + core.data.moveNoise, unit.rotation);
                // Map damage is added only outside the deployment phase; during deployment the
                // trench is only shown.
                if (!GameQueries.isInDeployment)
                {
                    SpottableMapDamage.Make(core.data.deployPos + core.data.moveNoise, mapDmgData, platoon);
                }
            }
            else
            {
                this.trenchC.Hide();
            }
        }
    }
}
