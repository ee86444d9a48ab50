/*
 * Snapshots each garrison record of the active Warfare garrison manager as a GarrisonSave and
 * hands the list back to that manager on load.
 */
using meldefen.Regiments.GameModes;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.SaveStates
{
	[Serializable]
	public class BattlegroupsSaveState : SaveStateBase
    {
		public List<GarrisonSave> garrSaves;

		public BattlegroupsSaveState()
		{
			garrSaves = new List<GarrisonSave>();
		}

		public void Init(WarfareCampaignDescriptor campDesc)
		{

		}

		public void Save()
		{
			// Each record adds one entry to garrSaves without emptying it first; Clear is what
			// empties it.
			foreach (var record in WarfareGarrisonManager.active.garrisonRecords)
			{
				var garrSave = new GarrisonSave(record);
				garrSaves.Add(garrSave);
			}
		}

		public void Load()
		{
			WarfareGarrisonManager.active.LoadGarrisonSaves(garrSaves);
		}

		public void Clear()
		{
			garrSaves.Clear();
		}
	}
}
