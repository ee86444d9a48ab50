/*
 * Holds the state that carries a Warfare campaign between phases: player, stage, platoons,
 * battlegroups, kills, logs, event cards and time limits. Init builds a fresh stage-0 state, Save
 * rebuilds each part from the running game, and Load pushes it back. AdvanceStage moves the stored
 * state on to the next stage.
 */
using meldefen.Regiments.Commanders;
using meldefen.Regiments.GameModes;
using meldefen.Regiments.Menu.GUI.CampaignMenu;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Platoons.Modules;
using meldefen.Regiments.Shopping;
using meldefen.Regiments.Units;
using meldefen.Regiments.UserActions;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace meldefen.Regiments.SaveStates
{
	[Serializable]
	public class PhaseSaveState : SaveStateBase
	{
		public bool isFinal;
		public bool hasChanges;
		/// <summary>
		/// Stays true until the first Save; while true, Load restores only stage, player and event
		/// cards.
		/// </summary>
		public bool isCleanFile = true;
		public int stageID;
		public int phaseCountOnStage;
		public WarfareStageSaveState stageSave;
		public PlayerSaveState playerSave;
		public List<PlatoonSaveState> platoonSaves;
		public BattlegroupsSaveState bgSaves;
		public KillsSaveState killSaves;
		public OpLogSaveState opLogSave;
		public EventCardSaveState eventCardSaves;
		public List<TimeLimitSaveState> timeLimitSaves;

		public PhaseSaveState() { }
		
		public void Init(WarfareCampaignDescriptor campDesc, WarfareSaveState campSave)
		{
			playerSave = new PlayerSaveState();
			playerSave.Init(campDesc.playerCmdrSetup, campDesc.startingPoints, campSave.difficulty);
			stageID = 0;
			phaseCountOnStage = 0;
			stageSave = new WarfareStageSaveState(campDesc.stages[stageID], true);
			platoonSaves = new List<PlatoonSaveState>();
			bgSaves = new BattlegroupsSaveState();
			bgSaves.Init(campDesc);
			killSaves = new KillsSaveState();
			opLogSave = new OpLogSaveState();
			eventCardSaves = new EventCardSaveState();
			eventCardSaves.Init(campDesc.eventCards);
			timeLimitSaves = new List<TimeLimitSaveState>();
			foreach (var tl in campDesc.timeLimits)
			{
				var tlSave = new TimeLimitSaveState(tl);
				// Only time limits whose activation stage is 0 start active.
				if (tlSave.activationStage == stageID) tlSave.isActive = true;
				timeLimitSaves.Add(tlSave);
			}
		}

		public void Save(WarfareSaveState campSave)
		{
			stageID = WarfareGameMode.active.gmSetup.stageID;
			playerSave = new PlayerSaveState();
			playerSave.Save(GameQueries.activePlayer);
			opLogSave = new OpLogSaveState();
			opLogSave.Save();
			// Saved are the blue and red mobile-force commanders' platoons plus player platoons in
			// a task force, minus slaves and any carrying a PlatoonDontSaveModule.
			var allRelevantPlts = new List<PlatoonCore>();
			allRelevantPlts.AddRange(WarfareInitNexus.active.wfCmdrs.blueMobForce.commander.subordinatePlatoons);
			allRelevantPlts.AddRange(WarfareInitNexus.active.wfCmdrs.redMobForce.commander.subordinatePlatoons);
			allRelevantPlts.AddRange(WarfareInitNexus.active.wfCmdrs.player.subordinatePlatoons.Where(p => p.taskForce != null));
			allRelevantPlts.RemoveAll(p => p.GetComponentInChildren<PlatoonDontSaveModule>() != null);
			allRelevantPlts.RemoveAll(p => p.isSlave);
			platoonSaves = new List<PlatoonSaveState>();
			platoonSaves.AddRange(allRelevantPlts.Select(p => new PlatoonSaveState(p)));
			bgSaves = new BattlegroupsSaveState();
			bgSaves.Save();
			killSaves = new KillsSaveState();
			killSaves.Save();
			eventCardSaves = new EventCardSaveState();
			eventCardSaves.Save();
			var campDesc = GUIDManager.GuidToSO<WarfareCampaignDescriptor>(campSave.campDescGUID);
			stageSave = new WarfareStageSaveState(campDesc.stages[stageID], false);
			stageSave.Save();
			timeLimitSaves = new List<TimeLimitSaveState>();
			timeLimitSaves = WarfareGameMode.active.gmSetup.phaseSave.timeLimitSaves.ToList();
			// Every Save counts one more phase on this stage; AdvanceStage resets it to zero.
			phaseCountOnStage++;
			isCleanFile = false;
			hasChanges = false;
		}

		public void Load()
		{
			if (!isCleanFile)
			{
				// Wreck records are reconciled against the platoon saves before the stage loads.
				stageSave.wreckSave.Deconflict(this.platoonSaves);
			}
			stageSave.Load();
			playerSave.Load();
			eventCardSaves.Load();
			if (!isCleanFile)
			{
				bgSaves.Load();
				foreach (var pltSave in platoonSaves)
				{
					pltSave.Load();
				}
				killSaves.Load();
			}
		}

		public void AdvanceStage(WarfareStageDescriptor stageDesc, int phaseID, bool isStageTotalControl)
		{
			stageID++;
			phaseCountOnStage = 0;
			for (int i = 0; i < timeLimitSaves.Count; i++)
			{
				bool newlyReleased;
				timeLimitSaves[i].ProcessStage(stageID, out newlyReleased);
			}
			int refundEPs = 0;
			// Sites of the stage being left are priced with the new stage's build list before
			// stageSave can be replaced below; two sites priced 10 and 15 refund 25 EPs.
			for (int i = 0; i < stageSave.pltSiteSaves.Count; i++)
			{
				var pltSiteSave = stageSave.pltSiteSaves[i];
				refundEPs += PltSiteManager.GetPrice(pltSiteSave.type, stageDesc.playerBuildList);
			}
			if (refundEPs > 0)
			{
				playerSave.EPs += refundEPs;
				OpLogManager.active.AddCurrencyLog(new[] { "LS_OpLog_EPRefund" }, phaseID, eSides.Blue, CurrencyOpLog.eEventType.Gain, CurrencyOpLog.eCurrency.EP, refundEPs, -1);
			}
			for (int i = 0; i < platoonSaves.Count; i++)
			{
				var save = platoonSaves[i];
				// Player platoons return to their task-force stacks, refunding invested DPs and
				// leftover SPs; other platoon saves are dropped with the list below.
				if (save.isPlayerPlt)
				{
					var actStack = playerSave.tfStacks[save.tfIndex].stacks[save.stackIndex];
					UndeployStack(actStack, save, false);
				}
			}
			platoonSaves = new List<PlatoonSaveState>();
			bgSaves.Clear();
			if (isStageTotalControl)
				ClearStage();
			var prevStageDesc = GUIDManager.GuidToSO<WarfareStageDescriptor>(stageSave.stageDescGUID);
			// prevStageDesc comes from the current stageSave, so this check must precede its
			// replacement; on the same map the save is kept and cleared against the new operation
			// points.
			if (stageDesc.mapDescriptor == prevStageDesc.mapDescriptor)
			{
				var opMap = stageDesc.GetOpPointArray();
				stageSave.SameMapClear(opMap, true);
			}
			else
			{
				//map changed, so no more resupply for you
				stageSave = new WarfareStageSaveState(stageDesc, true);
			}
			// The reward is indexed by campaign difficulty and granted only when positive and
			// outside a scene; its log also goes into opLogSave.
			var stageOPs = stageDesc.OPsForCompletion[(int)RegimentManager.active.slotRecord.campSaveState.difficulty];
			if (stageOPs > 0 && !GameQueries.isInScene)
			{
				playerSave.OPs += stageOPs;
				var stageLog = OpLogManager.active.AddCurrencyLog(new[] { "LS_OpLog_StageDone" }, phaseID, eSides.Blue, CurrencyOpLog.eEventType.Gain, CurrencyOpLog.eCurrency.OP, stageOPs, -1);
				opLogSave.nodeLogs.Add(stageLog);
			}
			hasChanges = true;
		}

		/// <summary>
		/// Adds the VP and OP pools of every zone node that has such data to the player's totals.
		/// </summary>
		protected virtual void ClearStage()
		{
			foreach (var nodeSave in stageSave.zoneSave.nodeRecords)
			{
				if (nodeSave.hasVPData)
				{
					playerSave.VPs += nodeSave.vpData.VPPool;
				}
				if (nodeSave.hasOPData)
				{
					playerSave.OPs += nodeSave.opData.OPPool;
				}
			}
		}

		public void UndeployStack(StackSaveState stackSave, PlatoonSaveState pltSave, bool ammoRestore)
		{
			stackSave.UndeployStack(pltSave, ammoRestore);
			// Runs after the stack is undeployed: the platoon's invested points go back to free
			// DPs and its leftover supply points to SPs.
			playerSave.freeDPs += Mathf.FloorToInt(pltSave.pointsInvested);
			playerSave.SPs += pltSave.supPointsLeft;
		}
    }
}
