/*
 * Caps how many platoons of each display type may be spawned. Each limit lists some display types
 * and a maxCount, where -1 means unlimited. The asset version filters a proposal list in one pass.
 * SpawnLimitsInstance copies the asset's limits into mutable counters: the Spawner decrements a
 * counter when it allocates a platoon and increments it when a platoon it spawned is removed.
 */
using System;
using System.Linq;

using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace meldefen.Regiments
{
    [Serializable]
    public class SpawnLimit
    {
        [Space(15)]
        public List<eDisplayType> types;
        [Range(-1,10)]
        public int maxCount = -1;
    }

    [CreateAssetMenu(menuName = "Gameplay/SpawnLimits")]
    public class SpawnLimits : ScriptableObject
    {
        public List<SpawnLimit> limits;

        /// <summary>
        /// Each limit is applied on its own, in list order, to the whole proposal. Platoons whose
        /// type matches no limit are dropped from the output.
        /// </summary>
        public List<PlatoonParameters> ParseSpawnProposal(List<PlatoonParameters> proposal)
        {
            List<PlatoonParameters> output = new List<PlatoonParameters>();

            foreach (var limit in limits)
            {
                var targetPlatoons = FilterByTypes(proposal, limit.types);
                targetPlatoons = CutDown(targetPlatoons, limit.maxCount);

                output.AddRange(targetPlatoons);
            }

            return output;
        }
        IEnumerable<PlatoonParameters> FilterByTypes(IEnumerable<PlatoonParameters> proposal, List<eDisplayType> types)
        {
            return proposal.Where((p) =>
            {
                return types.Exists((t) => t == p.displayType);
            });
        }

        /// <summary>
        /// When a cap is set, the most expensive platoons are kept. For example, prices 5, 9, 3
        /// with a limit of 2 keep 9 and 5.
        /// </summary>
        IEnumerable<PlatoonParameters> CutDown(IEnumerable<PlatoonParameters> list, int limit)
        {
            if (limit == -1)
                return list;

            list = list.OrderByDescending((p) => p.price).Take(limit);

            return list;
        }

    }

    public class SpawnLimitsInstance
    {
        public List<SpawnLimit> limits;

        /// <summary>
        /// Only maxCount is copied by value, so decrementing it leaves the ScriptableObject asset
        /// untouched. The types list is the same list object as the one in the asset.
        /// </summary>
        public SpawnLimitsInstance(SpawnLimits origLimits)
        {
            limits = new List<SpawnLimit>();

            for (int i = 0; i < origLimits.limits.Count; i += 1)
            {
                var newLimit = new SpawnLimit
                {
                    types = origLimits.limits[i].types,
                    maxCount = origLimits.limits[i].maxCount
                };

                limits.Add(newLimit);
            }
        }

        public bool CheckPlatoon(PlatoonParameters platoon)
        {
            // Only the first limit whose types include the platoon's display type is used. A type
            // with no matching limit is rejected, as is one whose counter has reached 0, while -1
            // always passes.
            var spLimit = limits.Find(l => l.types.Exists(t => t == platoon.displayType));

            if (spLimit == null || spLimit.maxCount == 0)
                return false;
            return true;
        }

        public void ReduceLimits(PlatoonParameters platoon)
        {
            var spLimit = limits.Find(l => l.types.Exists(t => t == platoon.displayType));

            // Unlimited entries (-1) are never decremented, so they stay unlimited.
            if (spLimit.maxCount == -1)
                return;

            spLimit.maxCount = spLimit.maxCount - 1;
        }

         public void FreeUpLimits(PlatoonParameters platoon)
         {
             var spLimit = limits.Find(l => l.types.Exists(t => t == platoon.displayType));

            if(spLimit == null || spLimit.maxCount == -1)
                return;

            spLimit.maxCount = spLimit.maxCount + 1;
        }
    }

}
