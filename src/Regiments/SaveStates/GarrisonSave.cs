/*
 * Records one garrison as its side, battlegroup-parameters GUID, garrison GUID, starting budget
 * and one save per platoon. The two public constructors accept a record from either the
 * procedural-operation or the Warfare garrison manager and forward the same fields to the private
 * constructor.
 */
using meldefen.Regiments.GameModes;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Platoons.Modules;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.SaveStates
{
	[Serializable]
	public class GarrisonSave
	{
		public eSides side;
		public string bgParamsGuid;
		public string garrisonGuid;
		public List<PlatoonSaveState> platoonSaves;
		public int initBudget;

		public GarrisonSave(ProcOpGarrisonManager.GarrisonRecord garrisonRecord)
			: this(garrisonRecord.side, GUIDManager.SOtoGuid(garrisonRecord.bgParams), garrisonRecord.garrisonGuid, garrisonRecord.platoons, garrisonRecord.initBudget) { }

		public GarrisonSave(WarfareGarrisonManager.GarrisonRecord garrisonRecord)
			: this(garrisonRecord.side, GUIDManager.SOtoGuid(garrisonRecord.bgParams), garrisonRecord.garrisonGuid, garrisonRecord.platoons, garrisonRecord.initBudget) { }

		private GarrisonSave(eSides side, string bgParamsGuid, string garrisonGuid, List<PlatoonCore> platoons, int initBudget)
		{
			this.side = side;
			this.bgParamsGuid = bgParamsGuid;
			this.garrisonGuid = garrisonGuid;
			platoonSaves = new List<PlatoonSaveState>();
			foreach (var platoon in platoons)
			{
				// Null, retreating and slave platoons are skipped; if all are skipped,
				// platoonSaves stays an empty list.
				if (NullChecks.isNull(platoon)) continue;
				if (platoon.isRetreating) continue;
				if (platoon.isSlave) continue;
				var pltSave = new PlatoonSaveState();
				pltSave.Save(platoon);
				platoonSaves.Add(pltSave);
			}
			this.initBudget = initBudget;
		}
	}
}
