/*
 * Captures a commander's identity, cosmetics, task forces, shop state and point balances as plain
 * values, with asset references stored as GUID strings via GUIDManager. Load finds the commander
 * by side and slot, converts the GUIDs back to assets, re-initialises the commander, and then
 * restores its points and reopens shop slots. Init only sets the side and slot that Load uses for
 * that lookup.
 */
using meldefen.Regiments.Commanders;
using meldefen.Regiments.Shopping;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace meldefen.Regiments.SaveStates
{
	[Serializable]
	public class CommanderSaveState
	{
		public eSides side;
		public eCommanderSlots commanderSlot;
		public eCoalitions coalition;
		public string serviceName;
		public string[] locIDs;
		public string additionalID;
		public string income;
		public int freeDPs;
		public int TPs;
		public int maxDPs;
		public int RegLevel_TAs;
		public string camoParams;
		public string decalParams;

		public List<string> boughtTFs;
		public List<string> availableShopTFs;
		public int tfOpenSlots;

		public CommanderSaveState() { }

		public void Init(eSides side, eCommanderSlots cmdSlot)
		{
			this.side = side;
			commanderSlot = cmdSlot;
		}

		public void Save(Commander commander)
		{
			coalition = commander.coalition;
			side = commander.side;
			commanderSlot = commander.slot;
			serviceName = commander.serviceName;
			locIDs = commander.nameLocIDs.ToArray();
			camoParams = GUIDManager.SOtoGuid(commander.camoParams);
			decalParams = GUIDManager.SOtoGuid(commander.decalParams);
			boughtTFs = commander.taskForces.Select(tf => GUIDManager.SOtoGuid(tf.parameters)).ToList();
			// Shop articles already bought are filtered out; the bought task forces come from
			// commander.taskForces above.
			availableShopTFs = commander.tfShop.taskForceArticles.Where(tfa => !tfa.isBought).Select(tf => GUIDManager.SOtoGuid(tf.parameters)).ToList();
			tfOpenSlots = commander.tfShop.freeSlotsCount;
			income = GUIDManager.SOtoGuid(commander.incomeParameters);
			maxDPs = commander.deploymentPoints.maxPoints;
			freeDPs = commander.deploymentPoints.GetSaveTotals();
			TPs = commander.TAPoints.currentTPs;
			RegLevel_TAs = commander.RegLevel_TAs;
		}

		public void Load()
		{
			var commander = CommandersManager.active.GetCommanderAtSlot(side, commanderSlot);
			var tfParams = boughtTFs.Select(tfGuid => GUIDManager.GuidToSO<TaskForceParameters>(tfGuid)).ToList();
			var availTfParams = availableShopTFs.Select(tfGuid => GUIDManager.GuidToSO<TaskForceParameters>(tfGuid)).ToList();
			var incomeParams = GUIDManager.GuidToSO<IncomeParameters>(income);
			var camo = GUIDManager.GuidToSO<CamoParameters>(camoParams);
			var decal = GUIDManager.GuidToSO<DecalParameters>(decalParams);
			// Assigned before Init, so the value is already in place while the commander
			// initialises.
			commander.RegLevel_TAs = RegLevel_TAs;
			commander.Init(tfParams, availTfParams, incomeParams, camo, decal, coalition, null);
			
			//Commander DPs are spent in increments of five, so emulate that
			var savePts = Mathf.Ceil(freeDPs / 5.0f) * 5.0f;
			commander.deploymentPoints.SetDPs(savePts, maxDPs);
			commander.TAPoints.SetTPs(TPs);
			// One OpenTFSlot call per slot that was open at save time; zero opens none.
			for (int i = 0; i < tfOpenSlots; i++) commander.tfShop.OpenTFSlot();
		}
	}
}
