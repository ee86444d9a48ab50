/*
 * Keeps the player commander's campaign state between phases as plain serializable fields:
 * identity, cosmetic and income assets as GUID strings, point pools, bought and shop task forces,
 * and per-task-force platoon stacks. Init seeds a new state from the starting commander setup and
 * difficulty. Save copies it from the live PlayerCommander. Load writes it back into the commander
 * found at the stored side and slot. Load depends on tfStacks keeping the same index order as the
 * task forces that commander.Init rebuilds from boughtTFs, so Save and Load must keep that
 * pairing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using meldefen.Regiments.Commanders;
using meldefen.Regiments.GameModes;
using meldefen.Regiments.Shopping;

namespace meldefen.Regiments.SaveStates
{
    [Serializable]
    public class PlayerSaveState
    {
        #region Lifecycle
        public PlayerSaveState()
        {
        }
        //////////////////////////////////////////////////////////////////////////
        public void Init(CombinedCmdrSetup playerCmdrSetup, OpStartingPoints startPoints, eModeDifficulty difficulty)
        {
            // A new run always starts in Slot1; Load later uses side and commanderSlot to find the
            // commander it restores into.
            this.side = playerCmdrSetup.side;
            this.commanderSlot = eCommanderSlots.Slot1;
            this.coalition = playerCmdrSetup.forceSetup.coalition;
            this.additionalID = playerCmdrSetup.additionalID;

            // stubs
            this.camoParams = GUIDManager.SOtoGuid(playerCmdrSetup.forceSetup.camoParams);
            this.decalParams = GUIDManager.SOtoGuid(playerCmdrSetup.forceSetup.decalParams);
            this.RegLevel_TAs = 1;
            this.income = GUIDManager.SOtoGuid(playerCmdrSetup.income);

            // Free and maximum DPs both start at the difficulty's starting value, so a new run
            // begins with no DPs committed.
            this.freeDPs = this.maxDPs = startPoints.GetStartDPs(difficulty);
            this.SPs = startPoints.GetStartSPs(difficulty);
            this.TPs = startPoints.GetStartTPs(difficulty);
            this.OPs = startPoints.GetStartOPs(difficulty);
            this.EPs = startPoints.GetStartEPs(difficulty);

            TaskForceParameters mainBodyParams = playerCmdrSetup.forceSetup.mainBody;
            // Only the main body starts as bought; the shop list takes every entry of the setup's
            // taskForces list.
            this.boughtTFs = GUIDManager.SOtoGuid(mainBodyParams).AsList();
            this.availableShopTFs = playerCmdrSetup.forceSetup.taskForces.Select(tf => GUIDManager.SOtoGuid(tf)).ToList();
            // The array always has MAX_OP_TF_COUNT entries; only index 0, the main body, is filled
            // here and the rest stay null.
            this.tfStacks = new TFStacks[GLOBALS.MAX_OP_TF_COUNT];


            // init pltStacks
            this.tfStacks[0] = new TFStacks(mainBodyParams.pltArticles.Count);
            for (int stackIdx = 0; stackIdx < mainBodyParams.pltArticles.Count; ++stackIdx)
            {
                PlatoonArticle pltArticle = mainBodyParams.pltArticles[stackIdx];
                // One stack save per platoon article, in article order, so each stack index
                // matches the main body's pltArticles index.
                this.tfStacks[0].stacks[stackIdx] = new StackSaveState(pltArticle);
            }
        }
        #endregion // Lifecycle

        #region Save & Load
        public void Save(PlayerCommander commander)
        {
            this.coalition = commander.coalition;
            this.side = commander.side;
            this.commanderSlot = commander.slot;
            this.serviceName = commander.serviceName;
            this.locIDs = commander.nameLocIDs.ToArray();

            // stubs
            this.camoParams = GUIDManager.SOtoGuid(commander.camoParams);
            this.decalParams = GUIDManager.SOtoGuid(commander.decalParams);

            // Bought task forces are stored in the commander's taskForces order, which is the
            // order Load passes back to commander.Init.
            this.boughtTFs = commander.taskForces.Select(tf => GUIDManager.SOtoGuid(tf.parameters)).ToList();
            // Articles already bought are left out, so the shop list holds only what can still be
            // bought.
            this.availableShopTFs = commander.tfShop.taskForceArticles.Where(tfa => tfa.isBought == false).Select(tf => GUIDManager.SOtoGuid(tf.parameters)).ToList();

            this.tfOpenSlots = commander.tfShop.freeSlotsCount;

            this.tfStacks = new TFStacks[GLOBALS.MAX_OP_TF_COUNT];
            // tfStacks[i] mirrors taskForces[i], and stacks[j] mirrors that task force's
            // pltStacks[j]; entries past taskForces.Count stay null.
            for (int tfIdx = 0; tfIdx < commander.taskForces.Count; ++tfIdx)
            {
                this.tfStacks[tfIdx] = new TFStacks(commander.taskForces[tfIdx].pltStacks.Count);
                for (int stackIdx = 0; stackIdx < commander.taskForces[tfIdx].pltStacks.Count; ++stackIdx)
                    this.tfStacks[tfIdx].stacks[stackIdx] = new StackSaveState(commander.taskForces[tfIdx].pltStacks[stackIdx]);
            }

            // VPs are always read from the Blue side of the VP bank, and Load writes them back to
            // Blue.
            this.VPs = VPBank.active.BlueVPs;
            this.income = GUIDManager.SOtoGuid(commander.incomeParameters);
            this.maxDPs = commander.deploymentPoints.maxPoints;
            this.freeDPs = commander.deploymentPoints.GetSaveTotals(); // need to save them while the stacks are out
            this.TPs = commander.TAPoints.currentTPs;
            // Supply points are a float at runtime and are rounded up when stored, e.g. 12.2
            // becomes 13.
            this.SPs = Mathf.CeilToInt(commander.supplyPoints.currentSPs);
            this.OPs = commander.operationPoints.currentOPs;
            this.EPs = commander.engPoints.currentEPs;

            this.RegLevel_TAs = commander.RegLevel_TAs;
        }
        //////////////////////////////////////////////////////////////////////////
        public void Load()
        {
            // get the commander
            PlayerCommander commander = CommandersManager.active.GetCommanderAtSlot(this.side, this.commanderSlot) as PlayerCommander;
            // GUID strings are turned back into parameter assets before commander.Init receives
            // them.
            List<TaskForceParameters> boughtTFsList = this.boughtTFs.Select(tfGuid => GUIDManager.GuidToSO<TaskForceParameters>(tfGuid)).ToList();
            List<TaskForceParameters> availableTFsList = this.availableShopTFs.Select(tfGuid => GUIDManager.GuidToSO<TaskForceParameters>(tfGuid)).ToList();
            IncomeParameters incomeParams = GUIDManager.GuidToSO<IncomeParameters>(this.income);
            CamoParameters camoParams = GUIDManager.GuidToSO<CamoParameters>(this.camoParams);
            DecalParameters decalParams = GUIDManager.GuidToSO<DecalParameters>(this.decalParams);

            commander.RegLevel_TAs = this.RegLevel_TAs;

            commander.Init(boughtTFsList, availableTFsList, incomeParams, camoParams, decalParams, this.coalition, null);

            // Rounds free DPs up to a multiple of 5: 23 gives ceil(4.6) = 5, times 5 = 25, while
            // 25 stays 25.
            float dps = Mathf.Ceil(this.freeDPs/5f) * 5f; // Convert freeDPs to nearest 5
            commander.deploymentPoints.SetDPs(dps, this.maxDPs);
            commander.TAPoints.SetTPs(this.TPs);
            commander.supplyPoints.SetSPs(this.SPs);
            commander.operationPoints.Set(this.OPs);
            VPBank.active.SetPoints(eSides.Blue, this.VPs);

            // Actually recreate the tf slots from save
            for (int i = 0; i < this.tfOpenSlots; i++)
                commander.tfShop.OpenTFSlot();

            // Indexes tfStacks by the task forces that Init just rebuilt, so each task force count
            // and stack count must match what Save wrote, or a lookup hits a null entry or runs
            // past an array.
            for (int tfIdx = 0; tfIdx < commander.taskForces.Count; ++tfIdx)
            {
                for (int stackIdx = 0; stackIdx < commander.taskForces[tfIdx].pltStacks.Count; ++stackIdx)
                {
                    var stackSave = this.tfStacks[tfIdx].stacks[stackIdx];
                    commander.taskForces[tfIdx].pltStacks[stackIdx].Init(stackSave);
                }
            }

            // This check only guards against a null commander, which would have failed earlier.
            if (commander != null)
            {
                commander.engPoints.SetEPs(this.EPs);
            }
        }
        #endregion Save & Load

        #region Data
        // these five things are not stored as bytes because it would make the file less viewable
        public eSides side;
        public eCommanderSlots commanderSlot;
        public eCoalitions coalition;
        public string serviceName;
        public string[] locIDs;
        public string additionalID;

        public string income;
        /// <summary>
        /// ProcOpPhaseSaveState.UndeployStack raises this value when it undeploys stacks inside the
        /// save.
        /// </summary>
        public int freeDPs;
        public int TPs = 0;
        public int SPs;
        public int OPs = 0;
        public int EPs = 0;
        public int maxDPs;
        public int RegLevel_TAs = 0;
        /// <summary>
        /// ProcOpPhaseSaveState.ClearStage adds each zone's VP pool here and its OP pool to OPs.
        /// </summary>
        public int VPs = 0;

        public string camoParams;
        public string decalParams;

        public List<string> boughtTFs;
        public List<string> availableShopTFs;
        /// <summary>
        /// Number of extra task force slots; Load calls OpenTFSlot once for each.
        /// </summary>
        public int tfOpenSlots = 0;

        /// <summary>
        /// Wraps one task force's stacks so the save holds an array of arrays in a form JsonUtility
        /// can serialize, because JsonUtility does not handle jagged arrays directly.
        /// </summary>
        [Serializable]
        public class TFStacks
        {
            public StackSaveState[] stacks;
            public TFStacks(int capacity)
            {
                this.stacks = new StackSaveState[capacity];
            }
        }
        public TFStacks[] tfStacks;

        #endregion Data
    }
}
