/*
 * Keeps the map damage manager's records as position, radius, damage and dirt values and replays
 * each one onto the map on load.
 */
using System;
using System.Linq;
using UnityEngine;

namespace meldefen.Regiments.SaveStates
{
	[Serializable]
	public class MapDamageRecord
	{
		public Vector3 position;
		public float radius;
		public float dmgVal;
		public float dirtVal;
		
		public MapDamageRecord(Vector3 position, float radius, float dmgVal, float dirtVal)
		{
			this.position = position;
			this.radius = radius;
			this.dmgVal = dmgVal;
			this.dirtVal = dirtVal;
		}
	}

	[Serializable]
	public class MapDamageSaveState : SaveStateBase
	{
		public MapDamageRecord[] mdRecords;

		public void Save()
		{
			mdRecords = MapDamageManager.active.mdrs.ToArray();
		}

		public void Load()
		{
			for (int i = 0; i < mdRecords.Length; i++)
			{
				var rec = mdRecords[i];
				// dmgVal fills both of the first two damage values, dirtVal the third and zero the
				// fourth; records are reapplied in array order.
				var mdData = new MapDamageData(new MapDamageValues(rec.dmgVal, rec.dmgVal, rec.dirtVal, 0f), rec.radius, false, false, true, true);
				MapDamageManager.active.ApplyMapDamage(rec.position, mdData, false);
			}
		}
	}
}
