using System;
using System.Collections.Generic;
using System.Linq;
using meldefen.Player;
using meldefen.Regiments;
using meldefen.Regiments.GameModes;
using meldefen.Regiments.GUI.PlayerGUI;
using meldefen.Regiments.Menu.GUI;
using meldefen.Regiments.Menu.GUI.CampaignMenu;
using meldefen.Regiments.SaveStates;
using meldefen.Regiments.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace meldefen.Tests
{
    public class CampaignTests : LaunchHarness
    {
        public CampaignTests() : base(errorLogsCount: true) { }

        static T Find<T>(eCanvasMarkers screen, MainMenuScene scene) where T : Component =>
            scene.menuGroups[screen].GetComponentsInChildren<T>(true).First();

        static CampaignSaveSlot Slot(MainMenuScene scene, int index) =>
            scene.menuGroups[eCanvasMarkers.CampaignSlots].GetComponentsInChildren<CampaignSaveSlot>(true)[index];

        static void Click(Button button)
        {
            button.onClick.Invoke();
            EngineLoop.RunFrames(5);
        }

        /// <summary>The campaign button, slot 1, the campaign, hard difficulty, accept.</summary>
        void NewCampaignInSlotOne(MainMenuScene scene)
        {
            Click(scene.campaignButton);
            Assert.Equal(1f, scene.menuGroups[eCanvasMarkers.CampaignSlots].targetT);

            Click(Slot(scene, 0).button);
            Assert.Equal(1f, scene.menuGroups[eCanvasMarkers.CampaignSelection].targetT);
            Click(Find<CampaignItem>(eCanvasMarkers.CampaignSelection, scene).button);
            Click(Find<CampaignSelectionDifficultyLevels>(eCanvasMarkers.CampaignSelection, scene).hardButton);
            Click(Find<CampaignInfoPanel>(eCanvasMarkers.CampaignSelection, scene).acceptButton);
            NoErrors();
        }

        /// <summary>
        /// From the main menu: the campaign button, slot 1, the campaign, difficulty, accept; the
        /// phase screen of phase 1; a supply pack bought; an event card picked; launch loads the stage's map and the
        /// mode, made from the phase's save, sets the stage up with its zones, whose save loads
        /// back into them with one record each.
        /// </summary>
        [Fact]
        public void ANewCampaignInSlotOneOpensItsPhaseScreenAndLaunchesTheMap()
        {
            var scene = Launch(null);
            NewCampaignInSlotOne(scene);

            Assert.Equal(1f, scene.menuGroups[eCanvasMarkers.PhaseManagement].targetT);
            var slot = WarfareSaveManager.active.GetSlot(eSaveSlot.Slot1);
            Assert.Same(scene.campaign, slot.campDesc);
            Assert.Equal(eModeDifficulty.Hard, slot.campSaveState.difficulty);
            Assert.Same(slot, RegimentManager.active.slotRecord);
            Assert.False(RegimentManager.active.launchButton.interactable);

            var player = RegimentManager.active.phaseSave.playerSave;
            int ops = player.OPs, sps = player.SPs;
            Click(RegManagerPointPacks.active.spButton);
            NoErrors();
            Assert.True(player.OPs < ops && player.SPs > sps, $"OPs {ops} -> {player.OPs}, SPs {sps} -> {player.SPs}");

            var cards = RegManagerEventCards.active;
            Assert.Equal(scene.campaign.eventCards.Count, cards.cardHand.Count);
            Click(cards.cardVisuals[1].button);
            Assert.Same(cards.cardHand[1], cards.selectedCard);
            Assert.True(RegimentManager.active.launchButton.interactable);

            Click(RegimentManager.active.launchButton);
            Assert.True(EngineLoop.RunUntil(() => errors.Count > 0 || GameController.active?.gmSetup is WarfareGameModeSetup { phaseSave: { } }, 1000));
            NoErrors();
            Assert.Same(scene.map, MapLoadingController.active.activeScene);
            Assert.Same(scene.campaign.wfParameters, GameController.active.gmParams);
            var setup = (WarfareGameModeSetup)GameController.active.gmSetup;
            Assert.Equal(eSaveSlot.Slot1, setup.saveSlotToUse);
            Assert.Equal(new[] { cards.cardHand[1] }, setup.eventCards);
            Assert.Equal(0, setup.stageID);
            // The mode is made: the stage's three nodes become zones.
            AwaitPostSetup();
            NoErrors();
            Assert.Equal(3, WarfareGMZoneManager.active.allNodeZones.Count);
            // A zone save loaded back into the zones keeps one record per zone.
            var zoneSave = new ZonesSaveState();
            zoneSave.Save(WarfareGMZoneManager.active.allNodeZones);
            zoneSave.Load(WarfareGMZoneManager.active.allNodeZones, setup.phaseID);
            Assert.Equal(3, zoneSave.nodeRecords.Count);
        }

        /// <summary>
        /// A relaunch on the same save folder shows slot 1 in use and continues it at its phase;
        /// clearing the slot (confirmed) empties it, on disk too.
        /// </summary>
        [Fact]
        public void ASavedSlotIsInUseOnRelaunchAndClearingItEmptiesIt()
        {
            var saveFolder = GameRestart.Run();
            NewCampaignInSlotOne(Launch(saveFolder));

            var scene = Launch(saveFolder);
            string emptyLabel = Slot(scene, 1).opLabel.text.text;
            Assert.NotEqual(emptyLabel, Slot(scene, 0).opLabel.text.text);
            Click(scene.campaignButton);
            Click(Slot(scene, 0).button);
            Assert.Equal(1f, scene.menuGroups[eCanvasMarkers.CampaignPhases].targetT);
            var phases = CampaignMenuPhasesList.active.phaseSaves.Where(p => p.gameObject.activeSelf).ToList();
            Assert.Single(phases);
            Click(phases[0].button);
            Assert.Equal(1f, scene.menuGroups[eCanvasMarkers.PhaseManagement].targetT);
            Assert.Equal(0, RegimentManager.active.phaseID);
            Assert.Same(scene.campaign, RegimentManager.active.slotRecord.campDesc);

            Click(Slot(scene, 0).clearButton.button);
            Click(YesNoWindowController.active.yesButton);
            NoErrors();
            Assert.True(WarfareSaveManager.active.GetSlot(eSaveSlot.Slot1).isEmptySlot);
            Assert.Equal(emptyLabel, Slot(scene, 0).opLabel.text.text);

            Launch(saveFolder);
            Assert.True(WarfareSaveManager.active.GetSlot(eSaveSlot.Slot1).isEmptySlot);
        }

        /// <summary>
        /// Picks an event card that changes nothing and launches the phase; the battle loads, the pause key
        /// resumes it, its time limit ends it, and past the post-battle screen the post-phase menu
        /// shows.
        /// </summary>
        void PlayPhase(MainMenuScene scene)
        {
            var cards = RegManagerEventCards.active;
            Click(cards.cardVisuals[cards.cardHand.FindIndex(c => c is NoEventsCardParameters)].button);
            Click(RegimentManager.active.launchButton);
            AwaitPostSetup();
            NoErrors();
            var pauseKey = SettingsManager.active.controlsSettings.Hotkey_Pause;
            Input.SetKey(pauseKey, true);
            EngineLoop.RunFrame();
            Input.SetKey(pauseKey, false);
            Assert.True(EngineLoop.RunUntil(() => errors.Count > 0 || GameController.active.isEndOfSession, 5000));
            var postBattle = scene.menuGroups[eCanvasMarkers.PostBattleStats];
            Assert.True(EngineLoop.RunUntil(() => errors.Count > 0 || postBattle.isVisible, 200));
            postBattle.GetComponentInChildren<PostBattleToMenuButton>().GetComponentInChildren<Button>().onClick.Invoke();
            Assert.True(EngineLoop.RunUntil(() => errors.Count > 0 || PostPhaseMenu.active.fcg.isVisible, 1000));
            NoErrors();
        }

        /// <summary>
        /// The first phase runs to its end, the post-phase menu's proceed saves and opens the next
        /// phase (the second stage); a relaunch on the same save folder continues the slot at that
        /// phase, whose end finishes the operation: the results show and the progress file holds
        /// the operation.
        /// </summary>
        [Fact]
        public void ACampaignRunsItsPhasesToItsResults()
        {
            var saveFolder = GameRestart.Run();
            var scene = Launch(saveFolder);
            NewCampaignInSlotOne(scene);
            PlayPhase(scene);
            Assert.True(PostPhaseMenu.active.proceedButton.gameObject.activeSelf);
            Click(PostPhaseMenu.active.proceedButton);
            Assert.True(EngineLoop.RunUntil(() => errors.Count > 0 || MapLoadingController.active.isUnloadingComplete, 1000));
            EngineLoop.RunFrames(5);
            NoErrors();
            Assert.Equal(1f, scene.menuGroups[eCanvasMarkers.PhaseManagement].targetT);
            Assert.Equal(1, RegimentManager.active.phaseID);
            Assert.Equal(1, RegimentManager.active.phaseSave.stageID);

            scene = Launch(saveFolder);
            Click(scene.campaignButton);
            Click(Slot(scene, 0).button);
            var phases = CampaignMenuPhasesList.active.phaseSaves.Where(p => p.gameObject.activeSelf).ToList();
            Assert.Equal(2, phases.Count);
            Click(phases[1].button);
            PlayPhase(scene);
            Assert.True(PostPhaseMenu.active.toResultsButton.gameObject.activeSelf);
            Click(PostPhaseMenu.active.toResultsButton);
            Assert.True(EngineLoop.RunUntil(() => errors.Count > 0 || scene.menuGroups[eCanvasMarkers.CampaignResults].targetT == 1f, 1000));
            NoErrors();
            Assert.True(WarfareSaveManager.active.GetSlot(eSaveSlot.Slot1).campSaveState.isFinished);

            scene = Launch(saveFolder);
            Assert.NotNull(WarfareSaveManager.active.progress.Find(scene.campaign));
        }
    }
}
