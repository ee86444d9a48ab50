/*
 * Captures one platoon as plain values: parameter, camo and decal GUIDs, placement, health,
 * experience, ammo, modes, control group, owning commander, and task-force and stack indices. Load
 * turns these into construction data, spawns the platoon through the commander's factory and
 * reattaches it to its stack. If the saved stack no longer fits, Load refunds the player instead
 * and returns null.
 */
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Platoons.Modules;
using meldefen.Regiments.UserActions;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace meldefen.Regiments.SaveStates
{
	[Serializable]
	public class PlatoonSaveState : SaveStateBase
	{
		public string pltParams;
		public string callsign;
		public int callsignID;
		public string camoParams;
		public string decalParams;
		public int pointsInvested;
		public float bufferHP;
		public float poolHP;
		public int unitCount;
		public int maxUnitCount;
		public eVeterancy xpLevel;
		public float ammoLeft;
		public eTrenchState trenchState;
		public ePltMode pltMode;
		public int supPointsLeft;
		public Vector3 position;
		public List<Vector3> unitPos_refOnly;
		public Quaternion rotation;
		public eSides side;
		public eCommanderSlots commanderSlot;
		public int tfIndex;
		public int stackIndex;
		public int controlGroup;
		public eFireMode fireMode;
		public bool forceDisableAttacks;
		public eVoiceReportNationality voice;

		/// <summary>
		/// True only for Blue platoons in command slot 1; PhaseSaveState uses it to choose which
		/// saves return to their stacks.
		/// </summary>
		public bool isPlayerPlt { get { return (this.side == eSides.Blue && this.commanderSlot == eCommanderSlots.Slot1); } }

		public PlatoonSaveState() { }

		public PlatoonSaveState(PlatoonCore plt)
			: this()
		{
			Save(plt);
		}

		public void Save(PlatoonCore plt)
		{
			pltParams = GUIDManager.SOtoGuid(plt.parameters);
			position = plt.position;
			rotation = plt.rotation;
			unitPos_refOnly = plt.units.Select(u=>u.position).ToList();
			pointsInvested = plt.pointsInvested;
			unitCount = plt.unitCount;
			maxUnitCount = plt.maxUnitCount;
			if (plt.isCompany)
			{
				// A company also counts its slaves' units: 4 own units plus two slaves of 3 each
				// saves 10; maxUnitCount is not adjusted.
				unitCount += plt.leaderModule.slavePlts.Sum(s=>s.unitCount);
			}
			callsign = plt.callsign;
			callsignID = plt.callsignID;
			camoParams = GUIDManager.SOtoGuid(plt.camoParams);
			decalParams = GUIDManager.SOtoGuid(plt.decalParams);
			bufferHP = plt.health.bufferHP;
			poolHP = plt.health.poolHP;
			xpLevel = plt.experience.XPLevel;
			ammoLeft = plt.ammo.ammo01;
			if (plt.isRetreating) throw new UnityException("Trying to save a retreating platoon");
			pltMode = plt.mode.currentMode;
			trenchState = plt.trench.state;
			fireMode = plt.fireMode.currentMode;
			forceDisableAttacks = plt.attack.forceDisableAttacks;
			int controlGroupID;
			// -1 means no control group; only player platoons that ControlGroupUserAction knows
			// get an ID.
			if (plt.isPlayerPlatoon && ControlGroupUserAction.active.TryGetID(plt, out controlGroupID))
			{
				controlGroup = controlGroupID;
			}
			else
			{
				controlGroup = -1;
			}

			side = plt.side;
			commanderSlot = plt.commander.slot;
			if (plt.taskForce != null)
			{
				// The task force is located in the commander's list and the stack within that task
				// force; both indices are -1 outside any task force.
				tfIndex = plt.commander.taskForces.IndexOf(plt.taskForce);
				stackIndex = plt.stack.indexInTF;
			}
			else
			{
				tfIndex = -1;
				stackIndex = -1;
			}
			var supplyMod = plt.GetComponent<PlatoonSupplyModule>();
			if (supplyMod != null)
			{
				// Supply points are floored, so 7.8 saves as 7; without a supply module the field
				// keeps its current value.
				supPointsLeft = Mathf.FloorToInt(supplyMod.remainingSupPoints);
			}
			voice = plt.voiceNationality;
		}

		public PlatoonCore Load()
		{
			var commander = CommandersManager.active.GetCommanderAtSlot(side, commanderSlot);
			var parameters = GUIDManager.GuidToSO<PlatoonParameters>(pltParams);
			PlatoonConstructionData data = new PlatoonConstructionData(parameters, position, rotation);
			data.pointsInvested = pointsInvested;
			data.unitCount.value = unitCount;
			data.maxUnitCount.value = maxUnitCount;
			data.camoParams = GUIDManager.GuidToSO<CamoParameters>(camoParams);
			data.decalParams = GUIDManager.GuidToSO<DecalParameters>(decalParams);
			data.callsign.value = callsign;
			data.callsignID.value = callsignID;
			// Only task-force platoons are checked: a stackIndex past the end only refunds, while
			// a stack holding other parameters also notifies the stack; neither spawns anything.
			if (tfIndex != -1)
			{
				data.taskForce = commander.taskForces[tfIndex];
				if (stackIndex >= data.taskForce.pltStacks.Count)
				{
					//this platoon parameters is not available in the given task force anymore -> defer to the player
					Undeploy();
					return null;
				}
				var stack = data.taskForce.pltStacks[stackIndex];
				if (stack.pltParameters != parameters)
				{
					//this platoon parameters key isn't in the stack
					UndeployToStack(stack);
					return null;
				}
				data.pltStack = stack;
			}
			data.pltMode = this.pltMode;
			data.trenchState = this.trenchState;
			// For Blue, autoEntrenchOnDeployment overrides the saved trench state with Prepared.
			if (side == eSides.Blue && GameController.active.gmSetup.autoEntrenchOnDeployment) data.trenchState = eTrenchState.Prepared;
			data.fireMode = this.fireMode;
			data.forceDisableAttacks = this.forceDisableAttacks;
			if (controlGroup != -1)
			{
				data.controlGroup.value = controlGroup;
			}
			data.XPLvl.value = xpLevel;
			data.ammo01.value = ammoLeft;
			data.bufferHP.value = bufferHP;
			data.poolHP.value = poolHP;
			data.supplyPoints.value = supPointsLeft;
			data.voiceNation.value = voice;
			var spawnedPlatoon = commander.platoonFactory.SpawnPlatoon(data);

			if (tfIndex != -1)
			{
				//PlatoonStack onDeploy is not called, so the IDs don't get set
				//and also make it possible to add the slaves.
				var gotStack = data.taskForce.pltStacks[stackIndex];
				// Companies register themselves and their slave platoons with a CompanyStack;
				// other platoons use a PlatoonStack.
				if (spawnedPlatoon.isCompany)
				{
					(gotStack as CompanyStack).SetActivePlatoons(spawnedPlatoon, spawnedPlatoon.leaderModule.slavePlts);
				}
				else
				{
					(gotStack as PlatoonStack).SetActivePlatoon(spawnedPlatoon);
				}
			}
			return spawnedPlatoon;
		}

		/// <summary>
		/// Refunds invested DPs and leftover SPs only when the owning commander is the active
		/// player.
		/// </summary>
		private void Undeploy()
		{
			if (CommandersManager.active.GetCommanderAtSlot(side, commanderSlot) != GameQueries.activePlayer)
				return;
			GameQueries.activePlayer.deploymentPoints.AddDPs(pointsInvested);
			GameQueries.activePlayer.supplyPoints.AddSPs(supPointsLeft);
		}

		private void UndeployToStack(StackBase stack)
		{
			if (CommandersManager.active.GetCommanderAtSlot(side, commanderSlot) != GameQueries.activePlayer)
				return;
			Undeploy();
			// After the refund, the stack receives this save through ProcessSaveStateFail.
			stack.ProcessSaveStateFail(this);
		}
	}
}
