using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;


namespace meldefen.Regiments
{
	/// <summary>
	/// Defines the weighted spawn records of a force, their prices, and the runtime copies handed
	/// to spawners. The Spawner filters the records by budget and limits, then picks among them
	/// with SelectRandomElementWeighted. GetSpawnInstance snapshots a record's platoon and
	/// unit-count override. PrewarmPlatoons fills the platoon pools in advance, scaled by each
	/// record's weight.
	/// </summary>
	[Serializable]
	public class SpawnArticle
	{
        [Space(10)]
		public PlatoonParameters platoon;
		[Range(0, 10)]
		public float weigth = 1;
		public bool overrideMaxUnitCount = false; 
		[Range(1,GLOBALS.MAX_PLT_SIZE)]
		public int maxUnitCount = 2;    

		public int price
		{
			// When the unit count is overridden, the price comes from the platoon's adjusted price
			// for that count instead of its base price.
			get { return (overrideMaxUnitCount) ? platoon.GetAdjustedPrice(maxUnitCount) : platoon.price; }
		}

        /// <summary>
        /// This copies the fields into a separate SpawnInstance, so the allocated proposal does not
        /// refer back to the editable asset record.
        /// </summary>
        public SpawnInstance GetSpawnInstance()
        {
            return new SpawnInstance()
            {
                platoon = this.platoon,
                overrideMaxUnitCount = this.overrideMaxUnitCount,
                maxUnitCount = this.maxUnitCount
            };
        }
    }

	public class SpawnInstance
	{
		public PlatoonParameters platoon;
		public bool overrideMaxUnitCount = false;
		public int maxUnitCount = 2;

		public int price
		{
			get { return (overrideMaxUnitCount) ? platoon.GetAdjustedPrice(maxUnitCount) : platoon.price; }
		}
	}

    [CreateAssetMenu(menuName = "Gameplay/ForceSetup/SpawnList")]
	public class SpawnList : ScriptableObject
	{
		public TaskForceParameters refTF;
		public List<SpawnArticle> records;

		public SpawnArticle GetRandomRecord()
		{
			return SelectRandomElementWeighted(records, records.Count);
		}

		public PlatoonParameters GetRandomPlatoon(out int unitCount)
		{
			var rec = GetRandomRecord();
			// unitCount is the record's override when one is set, and otherwise the platoon's own
			// maximum.
			unitCount = rec.overrideMaxUnitCount ? rec.maxUnitCount : rec.platoon.maxUnitCount;

			return rec.platoon;
		}

        public void PrewarmPlatoons()
        {
            for (int i = 0; i < records.Count; i += 1)
            {
                PlatoonParameters plt = records[i].platoon;

                // The weight is rounded up before it is tripled. For example, weight 1.5 gives 2 ×
                // 3 = 6 pooled instances, and weight 0 gives none.
                int instanceCount = Mathf.CeilToInt(records[i].weigth) * 3;

                PoolsManager.PrewarmPlatoon(plt, false, instanceCount);
            }
        }

        /// <summary>
        /// Only the first count entries are read, which lets the Spawner pass a reused scratch
        /// array whose later slots hold stale records. Example: weights 1 and 3 give a sum of 4. A
        /// ticket of 2.5 passes the first record, whose running total is 1, and picks the second,
        /// whose running total is 4.
        /// </summary>
        public static SpawnArticle SelectRandomElementWeighted(IList<SpawnArticle> records, int count)
		{
			float weigthSum = 0;

			for (int i = 0; i < count; i += 1)
				weigthSum += records[i].weigth;

			float randomTicket = UnityEngine.Random.Range(0f, weigthSum);
			float advancingWeight = 0;

			for (int i = 0; i < count; i += 1)
			{
				advancingWeight += records[i].weigth;

				if (advancingWeight >= randomTicket)
					return records[i];
			}

			//this is not reachable, but compiler insists
			throw new ArgumentException("Weigthed Random selection failed");
		}

		#region Debug string
		/// <summary>
		/// Each category's weight sum is divided by the number of records, not by the total weight.
		/// Categories can overlap, for example a platoon that is both mechanized and AA.
		/// </summary>
		string GetMainString()
		{
			List<SpawnArticle> list = this.records.ToList();

			float recWeight = list.Where((r) => r.platoon.displayType == eDisplayType.Recon).Sum((r) => r.weigth);
			float armWeight = list.Where((r) => r.platoon.displayType == eDisplayType.Armored || r.platoon.displayType == eDisplayType.EngArmor).Sum((r) => r.weigth);
			float mechWeight = list.Where((r) => r.platoon.isMechanized).Sum((r) => r.weigth);
			float artWeight = list.Where((r) => r.platoon.isArtillery).Sum((r) => r.weigth);
			float aaWeight = list.Where((r) => r.platoon.isAA).Sum((r) => r.weigth);
			float heloWeight = list.Where((r) => r.platoon.isHelicopter).Sum((r) => r.weigth);
			float hqWeight = list.Where((r) => r.platoon.isHQ).Sum((r) => r.weigth);
			float atWeight = list.Where((r) => r.platoon.displayType == eDisplayType.AntiTank).Sum((r) => r.weigth);

			int count = list.Count;

			string s = "";

			s += "Armor: " + (armWeight / count).ToString("0.00") + "\n";
			s += "Mech: " + (mechWeight / count).ToString("0.00") + "\n";
			s += "Arty: " + (artWeight / count).ToString("0.00") + "\n";
			s += "AA: " + (aaWeight / count).ToString("0.00") + "\n";
			s += "Helo: " + (heloWeight / count).ToString("0.00") + "\n";
			s += "Recon: " + (recWeight / count).ToString("0.00") + " \n";
			s += "HQ: " + (hqWeight / count).ToString("0.00") + "\n";
			s += "AT: " + (atWeight / count).ToString("0.00") + "\n";
			return s;
		}
		#endregion
	}
}
