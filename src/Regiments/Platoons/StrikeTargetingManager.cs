using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/* EMW neccassarily needs a unified targeting informations system
 * which will systematically collect all needed dataand then query it for other units.
 * The informations in most cases are optional and will only provide bonus to TA targeting.
 * 
 * StrikeTargetingQuery uses metadata to find optimal positions and other need data
 * StrikeTargetData provides access to platoon targeting metadata
 */
namespace meldefen.Regiments.Platoons
{
    /// <summary>
    /// Scene singleton tracking strike data for every fully spawned platoon and sampling velocities
    /// every half second.
    /// </summary>
    public class StrikeTargetingManager : MonoBehaviour
    {

        public static StrikeTargetingManager active
        {
            get { return _instance.instance; }
        }

        private static SceneSingletonAccessor<StrikeTargetingManager> _instance = new SceneSingletonAccessor<StrikeTargetingManager>(false);

        private List<StrikeTargetData> stDatas = new List<StrikeTargetData>();

        private void Start()
        {
            this.StartCoroutine(this.UpdateTargets());
            PlatoonEvents.PlatoonRemoved += this.PlatoonRemovedHandler;
            PlatoonEvents.PlatoonFullSpawned += this.PlatoonSpawnedHandler;
        }

        private void OnDestroy()
        {
            PlatoonEvents.PlatoonRemoved -= this.PlatoonRemovedHandler;
            PlatoonEvents.PlatoonFullSpawned -= this.PlatoonSpawnedHandler;
        }

        private IEnumerator UpdateTargets()
        {
            var wfs = new WaitForSeconds(0.5f);
            while (true)
            {
                // The index loop tolerates entries being added by spawn events between iterations.
                for (int i = 0; i < this.stDatas.Count; i++)
                {
                    var data = this.stDatas[i];
                    if (NullChecks.isNull(data) == false)
                    {
                        data.MeasureVelocity();
                    }
                }
                yield return wfs;
            }
        }

        public StrikeTargetData GetSTDForPlatoon(PlatoonCore plt)
        {
            return this.stDatas.Find(std => std.platoon == plt);
        }

        public IEnumerable<StrikeTargetData> GetSTDWhere(Func<StrikeTargetData, bool> condition)
        {
            // Entries whose platoon became null are filtered out before the condition runs, so
            // conditions may dereference the platoon.
            return this.stDatas.Where(stData => stData.platoon.IsNotNull() && condition(stData));
        }

        private void PlatoonSpawnedHandler(PlatoonCore plt)
        {
            this.stDatas.Add(new StrikeTargetData(plt));
        }

        private void PlatoonRemovedHandler(PlatoonCore plt, PlatoonDeathEventData pded)
        {
            // Removal compares by platoon, so duplicate entries for the same platoon all go.
            this.stDatas.RemoveAll(s => s.platoon == plt);
        }
    }
}
