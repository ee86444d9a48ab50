/*
 * Controls the campaign regiment manager screen for one phase. Init binds a save slot and phase
 * index, rolls back pending changes to that phase and initializes the manager panel, point packs,
 * task force shop and event cards. It then raises PhaseSaveChanged, the event the other panels
 * subscribe to. Each purchase method deducts OPs, mutates the phase save and raises that event,
 * and stage advances raise it too. The manager's own handler flags the phase save as changed,
 * which enables the rollback button. Launch writes the slot to files, clears non-head saves and
 * loads the selected stage's map.
 */
using meldefen.Localization;
using meldefen.Regiments.GameModes;
using meldefen.Regiments.SaveStates;
using meldefen.Regiments.SceneManagement;
using meldefen.Regiments.Shopping;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.Menu.GUI.CampaignMenu
{
    public class RegimentManager : MonoBehaviour
    {
        /* static vars & props. */
        private static SingletonAccessor<RegimentManager> ia = new SingletonAccessor<RegimentManager>();
        public static RegimentManager active { get { return RegimentManager.ia.instance; } }

        /* unity inspector vars */
        public Button launchButton;
        public Button toEventsButton;
        public Button rollbackButton;

        /* properties */
        public WarfareSaveSlotRecord slotRecord { get; protected set; }
        /// <summary>
        /// Index into the slot's adjPhaseSaves for the phase being managed.
        /// </summary>
        public int phaseID { get; protected set; }
        public PhaseSaveState phaseSave { get; protected set; }

        /* events */
        public EventList<System.Action> PhaseSaveChanged;

        /* operational functions */
        private void Awake()
        {
            // Created in Awake so the list exists before this component's own OnEnable subscribes
            // to it.
            this.PhaseSaveChanged = new EventList<System.Action>();
        }
        private void OnEnable()
        {
            this.launchButton.onClick.AddListener(this.LaunchButtonHandler);
            this.toEventsButton.onClick.AddListener(this.ToEventsButtonHandler);
            this.rollbackButton.onClick.AddListener(this.RollbackButtonHandler);

            this.PhaseSaveChanged += this.PhaseSaveChangedHandler;
        }
        private void OnDisable()
        {
            this.launchButton.onClick.RemoveListener(this.LaunchButtonHandler);
            this.toEventsButton.onClick.RemoveListener(this.ToEventsButtonHandler);
            this.rollbackButton.onClick.RemoveListener(this.RollbackButtonHandler);

            this.PhaseSaveChanged -= this.PhaseSaveChangedHandler;
        }
        private void PhaseSaveChangedHandler()
        {
            // Any raise of PhaseSaveChanged marks the phase as modified, which is what makes the
            // rollback button interactable in Update.
            this.phaseSave.hasChanges = true;
        }
        public void Init(WarfareSaveSlotRecord slotRecord, int phaseID)
        {
            this.slotRecord = slotRecord;
            this.phaseID = phaseID;
            this.phaseSave = slotRecord.adjPhaseSaves[phaseID];
            // Reopening a phase discards edits left unsaved from an earlier visit before any panel
            // reads the save.
            if (this.phaseSave.hasChanges)
            {
                slotRecord.RollbackChanges(phaseID);
            }
            RegimentManagerPanel.active.Init(this.slotRecord, this.phaseSave, this.phaseID);
            RegManagerPointPacks.active.Init(this.slotRecord, this.phaseSave);
            RegManagerTFShopPanel.active.Init(this.phaseSave);
            RegManagerEventCards.active.Init(this.phaseSave.eventCardSaves, this.slotRecord.campDesc.wfParameters, this.slotRecord.campSaveState.advRulesData);

            // Keeps the initial refresh broadcast from counting as an edit, so a freshly opened
            // phase starts with rollback disabled.
            var savedChanges = this.phaseSave.hasChanges;
            if(this.PhaseSaveChanged != null) { this.PhaseSaveChanged.Invoke(); }
            this.phaseSave.hasChanges = savedChanges; //Order matters, the invoke will trigger this to set to true.
        }
        private void Update()
        {
            // update buttons
            this.rollbackButton.interactable = (this.phaseSave != null) && (this.phaseSave.hasChanges == true);
            // Launch is possible only once an event card has been chosen.
            this.launchButton.interactable = (RegManagerEventCards.active.selectedCard != null);

            // debug shortcuts
            #region DEBUG
            if (GameQueries.isInScene == false && GLOBALOVERRIDES.AreDebugActionsAllowed)
            {
                // Debug keys work outside a scene only. P advances the stage. = adds 100 OPs, or
                // 100 VPs with LeftShift held. - removes 100 OPs or VPs, floored at zero.
                if (Input.GetKeyDown(KeyCode.P))
                {
                    this.AdvanceStage();
                }
                if (Input.GetKeyDown(KeyCode.Equals))
                {
                    if (Input.GetKey(KeyCode.LeftShift))
                    {
                        this.phaseSave.playerSave.VPs += 100;
                    }
                    else
                    {
                        RegManagerOperationPoints.active.AddOPs(100);
                    }
                    if (PhaseSaveChanged != null) { PhaseSaveChanged.Invoke(); }
                }
                else if (Input.GetKeyDown(KeyCode.Minus))
                {
                    if (Input.GetKey(KeyCode.LeftShift))
                    {
                        // Floors at zero, so 60 VPs become 0 rather than -40.
                        this.phaseSave.playerSave.VPs = Mathf.Max(0, this.phaseSave.playerSave.VPs - 100);
                    }
                    else
                    {
                        this.phaseSave.playerSave.OPs = Mathf.Max(0, this.phaseSave.playerSave.OPs - 100);
                    }
                    if (PhaseSaveChanged != null) { PhaseSaveChanged.Invoke(); }
                }
            }
            #endregion // DEBUG
        }

        /* input handlers */
        private void LaunchButtonHandler()
        {
            // A phase behind the campaign's progress is being relaunched, so the player must
            // confirm; the message shows 1-based numbers, e.g. phaseID 0 with progress 2 reads as
            // phase 1 and phase 3.
            if (this.slotRecord.campSaveState.phaseProgress > this.phaseID)
            {
                var warningText = LocalizationManager.GetFormatString("LS_NonHeadPhaseWarning", this.phaseID+1, this.slotRecord.campSaveState.phaseProgress+1);
                YesNoWindowController.active.Show(warningText, "LS_Yes", "LS_No");
                // Subscribes after showing the window; the decision handler removes itself so one
                // answer triggers at most one launch.
                YesNoWindowController.active.OnDecision += this.YesNoWindowDecisionHandler;
            }
            else
            {
                this.Launch();
            }
        }
        private void ToEventsButtonHandler()
        {
            RegimentManagerPanel.active.SetView(RegimentManagerPanel.eViewState.Events);
        }
        private void RollbackButtonHandler()
        {
            this.slotRecord.RollbackChanges(this.phaseID);
            if(PhaseSaveChanged != null) { this.PhaseSaveChanged.Invoke(); }
            // Cleared after the invoke because the event's handler would otherwise leave the phase
            // flagged as changed.
            this.phaseSave.hasChanges = false;
        }
        private void YesNoWindowDecisionHandler(bool decision)
        {
            // Unsubscribes before acting, so later decisions in the shared window do not reach
            // this handler.
            YesNoWindowController.active.OnDecision -= this.YesNoWindowDecisionHandler;
            if (decision)
            {
                this.Launch();
            }
        }
        public void Launch()
        {
            var gmSetup = new WarfareGameModeSetup(this.slotRecord, this.phaseID);
            gmSetup.eventCards = RegManagerEventCards.active.GetPhaseCardSet();
            // Files are written before non-head saves are cleared and before the map starts
            // loading.
            this.slotRecord.SaveToFiles();
            this.slotRecord.ClearNonHeadSaves(this.phaseID);

            MapLoadingController.active.LoadMap(
                gmSetup.stageDesc.mapDescriptor,
                this.slotRecord.campDesc.wfParameters,
                gmSetup,
                null);
        }
        /// <summary>
        /// If the current stage still holds unclaimed VPs the player must confirm first. On the
        /// last stage there is no following stage to advance to, and nothing happens.
        /// </summary>
        public void AdvanceStage()
        {
            // On the last stage there is nothing to advance to; for example, with 3 stages and
            // stageID 2, 2 + 1 ≥ 3 returns.
            if (this.phaseSave.stageID + 1 >= this.slotRecord.campDesc.stages.Count) return;
            // Any VPs still counted for the current stage require confirmation through the yes/no
            // window instead of advancing at once.
            if(active.GetStageVPSum(this.slotRecord, this.phaseSave, this.phaseSave.stageID) > 0)
            {
                YesNoWindowController.active.Show("LS_WFMoveToNextStage_VPLeft", "LS_Yes", "LS_No");
                YesNoWindowController.active.OnDecision += this.UnclaimedVPsWindowDecisionHandler;
            }
            else
            {
                this.phaseSave.AdvanceStage(this.slotRecord.campDesc.stages[this.phaseSave.stageID + 1], this.phaseID, false);
                if ((PhaseSaveChanged != null) == true)
                {
                    this.PhaseSaveChanged.Invoke();
                }
            }
        }
        private void UnclaimedVPsWindowDecisionHandler(bool result)
        {
            YesNoWindowController.active.OnDecision -= this.UnclaimedVPsWindowDecisionHandler;
            if (result)
            {
                // Reads stageID when the answer arrives, advancing from whatever stage is current
                // at that moment.
                this.phaseSave.AdvanceStage(this.slotRecord.campDesc.stages[this.phaseSave.stageID + 1], this.phaseID, false);
                if ((PhaseSaveChanged != null) == true)
                {
                    this.PhaseSaveChanged.Invoke();
                }
            }
        }

        /* phase manager functions */
        public void RestoreStack(StackSaveState stackSave, PlatoonParameters pltParams)
        {
            // Same refill rule as the platoon item's button: the missing units, clamped to
            // 0…maxUnitCount, priced per unit and scaled by OPPerDP.
            var unitCount = stackSave.maxSize - stackSave.totalCount;
            unitCount = Mathf.Clamp(unitCount, 0, pltParams.maxUnitCount);
            int price = Mathf.RoundToInt(unitCount * pltParams.campaignPricePerUnit * RegManagerOperationPoints.active.OPPerDP);
            RegManagerOperationPoints.active.DeductOP(price);
            // The refill is added to stackCount.
            stackSave.stackCount += unitCount;
            if (PhaseSaveChanged != null) { PhaseSaveChanged.Invoke(); }
        }
        public void BuyTaskForce(TaskForceArticleInstance tfai)
        {
            var tfp = tfai.parameters;
            // The count taken before the add is the index where the new task force's stacks are
            // stored; for example, with two bought task forces, the new stacks go to tfStacks[2].
            var boughtTFsCount = phaseSave.playerSave.boughtTFs.Count;
            var guid = GUIDManager.SOtoGuid(tfp);
            phaseSave.playerSave.boughtTFs.ExclAdd(guid);
            phaseSave.playerSave.availableShopTFs.ExplRemove(guid); // remove from available tfs
            // One fresh stack per platoon article of the bought task force.
            PlayerSaveState.TFStacks newTFStacks = new PlayerSaveState.TFStacks(tfp.pltArticles.Count);
            for (int i = 0; i < tfp.pltArticles.Count; i++)
            {
                newTFStacks.stacks[i] = new StackSaveState(tfp.pltArticles[i]);
            }
            phaseSave.playerSave.tfStacks[boughtTFsCount] = newTFStacks;
            RegManagerOperationPoints.active.DeductOP(tfp.OP_price);
            if (this.PhaseSaveChanged != null) { this.PhaseSaveChanged.Invoke(); }
        }
        public void UpgradeTaskforce(RegManagerTaskForceItem tfItem)
        {
            var currentTF = tfItem.tfParams;
            var upgTF = tfItem.tfParams.upgradeTF;
            var guid = GUIDManager.SOtoGuid(upgTF);
            // tfID is the slot used both in boughtTFs and in tfStacks, so the upgrade replaces the
            // task force in place.
            var tfID = tfItem.tfID;

            // Set Upgrade TF and update TF data
            phaseSave.playerSave.boughtTFs[tfID] = guid;
            var oldStackSaves = phaseSave.playerSave.tfStacks[tfID];
            PlayerSaveState.TFStacks newStackSaves = new PlayerSaveState.TFStacks(upgTF.pltArticles.Count);
            for (int i = 0; i < upgTF.pltArticles.Count; i++)
            {
                // Articles that the upgrade adds beyond the old stack count start as fresh stacks.
                // Old stacks at indexes beyond the upgrade's article count are not carried over.
                if (i >= oldStackSaves.stacks.Length)
                {
                    newStackSaves.stacks[i] = new StackSaveState(upgTF.pltArticles[i]);
                }
                else
                {
                    var oldStackSave = oldStackSaves.stacks[i];
                    // A deployed platoon is undeployed and its save removed before its stack is
                    // replaced, so no platoon save points at a discarded stack.
                    if (oldStackSave.hasDeployedPlt)
                    {
                        var pltSave = FindPlatoonSave(tfID, i);
                        phaseSave.UndeployStack(oldStackSave, pltSave, true);
                        phaseSave.platoonSaves.Remove(pltSave);
                    }
                    newStackSaves.stacks[i] = new StackSaveState(upgTF.pltArticles[i]);
                    // Carries persistent stack data across, passing the new and old articles at
                    // the same index.
                    newStackSaves.stacks[i].TakePersistentData(oldStackSave, upgTF.pltArticles[i], currentTF.pltArticles[i]);
                }
            }
            phaseSave.playerSave.tfStacks[tfID] = newStackSaves;
            RegManagerOperationPoints.active.DeductOP(upgTF.OP_price);
            if(this.PhaseSaveChanged != null) { this.PhaseSaveChanged.Invoke(); }
        }
        private PlatoonSaveState FindPlatoonSave(int tfID, int stackID)
        {
            // Returns the first player platoon at that task force and stack index, or null when
            // List.Find matches nothing.
            return this.phaseSave.platoonSaves.Find(ps => ps.isPlayerPlt == true && ps.tfIndex == tfID && ps.stackIndex == stackID);
        }
        public void BuyDPPack(int amount, int OPprice)
        {
            RegManagerOperationPoints.active.DeductOP(OPprice);
            // A DP pack raises both the cap and the free pool by the same amount.
            this.phaseSave.playerSave.maxDPs += amount;
            this.phaseSave.playerSave.freeDPs += amount;
            if (this.PhaseSaveChanged != null) { this.PhaseSaveChanged.Invoke(); }
        }
        public void BuySPPack(int amount, int OPprice)
        {
            RegManagerOperationPoints.active.DeductOP(OPprice);
            this.phaseSave.playerSave.SPs += amount;
            if (this.PhaseSaveChanged != null) { this.PhaseSaveChanged.Invoke(); }
        }
        public void BuyTALevel(int OPprice)
        {
            RegManagerOperationPoints.active.DeductOP(OPprice);
            this.phaseSave.playerSave.RegLevel_TAs++;
            if (this.PhaseSaveChanged != null) { this.PhaseSaveChanged.Invoke(); }
        }
        public void BuyObstPack(int amount, int OPprice)
        {
            RegManagerOperationPoints.active.DeductOP(OPprice);
            this.phaseSave.playerSave.EPs += amount;
            if (this.PhaseSaveChanged != null) { this.PhaseSaveChanged.Invoke(); }
        }

        /// <summary>
        /// Convenience overload for the bound phase's current stage.
        /// </summary>
        public int GetStageVPSum()
        {
            return GetStageVPSum(this.slotRecord, this.phaseSave, this.phaseSave.stageID);
        }
        public int GetStageVPSum(WarfareSaveSlotRecord slotRecord, PhaseSaveState phaseSave, int stageID)
        {
            var result = 0;
            var stage = slotRecord.campDesc.stages[stageID];
            // Passed stages count 0; the current stage uses the descriptor's full sum while
            // untouched, otherwise the save's remaining sum; later stages count their full
            // descriptor sum.
            if (phaseSave.stageID > stageID)
            {
                result = 0;
            }
            else if(phaseSave.stageID == stageID)
            {
                if (phaseSave.stageSave.isCleanStage)
                {
                    result = stage.GetVPSum();
                }
                else
                {
                    result = phaseSave.stageSave.GetVPSum(phaseSave, stage);
                }
            }
            else
            {
                result = stage.GetVPSum();
            }
            return result;
        }
    }
}
