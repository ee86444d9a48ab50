using System;
using System.Collections.Generic;
using System.Reflection;
using meldefen.Player;
using meldefen.Regiments;
using meldefen.Regiments.Menu.GUI.CampaignMenu;
using meldefen.Regiments.GameModes;
using meldefen.Regiments.SaveStates;
using meldefen.Regiments.SceneManagement;
using UnityEngine;
using Xunit;

namespace meldefen.Tests
{
    public class ProcOpTests : LaunchHarness
    {
        bool Shows(eCanvasMarkers marker) =>
            EngineLoop.RunUntil(() => scene.menuGroups[marker].GetComponent<CanvasGroup>().alpha == 1f, 500);

        /// <summary>
        /// The main menu's ProcOp button opens the slots menu with its eight slots; an empty slot
        /// opens the setup screen, which holds that slot for the new run.
        /// </summary>
        [Fact]
        public void TheSlotsMenuShowsEightSlotsAndAnEmptyOneOpensTheSetupHoldingIt()
        {
            Launch();
            scene.procOpButton.onClick.Invoke();
            Assert.True(Shows(eCanvasMarkers.ProcOpSlots));
            Assert.Equal(8, scene.procOpSlotsLayout.childCount);

            scene.procOpSlotsLayout.GetChild(1).GetComponent<ProcOpSaveSlot>().button.onClick.Invoke();

            Assert.True(Shows(eCanvasMarkers.ProcOpSetup));
            var held = typeof(ProcOpRunSetupPanel).GetField("slotRecord", BindingFlags.Instance | BindingFlags.NonPublic)
                .GetValue(ProcOpRunSetupPanel.active);
            Assert.Same(ProcOpSaveManager.active.GetSlot(eSaveSlot.Slot2), held);
            Assert.Empty(errors);
        }

        /// <summary>
        /// The debug loading manager's ProcOp loader inits its slot and loads a ProcOp battle on
        /// the placeholder map: the mode's factory makes the stage's zones from its point array
        /// and the slot's phase save is the ProcOp slot's, the campaign's slot staying empty. The
        /// path stops where the phase save loads its stage save: ProcOp's code never builds one
        /// (its stage parameters' save is left unwritten with the run generator), so the zone
        /// state it reads has no records.
        /// </summary>
        [Fact]
        public void AProcOpBattleLoadsFromTheDebugLoaderAsFarAsItsStageSave()
        {
            scene = MainMenuScene.Build(s =>
            {
                s.steamManager.DISABLE_STEAMSTUFF = true;
                s.debugLoading.debugLoader = s.procOpDebugLoader;
                s.debugLoading.autoloadMode = DebugLoadingManager.eAutoloadMode.Single;
            });
            AwaitPostSetup(3000);

            Assert.Same(scene.map, MapLoadingController.active.activeScene);
            Assert.Same(scene.procOpDebugLoader.gmSetup, ProcOpGameMode.active.gmSetup);
            Assert.Equal(3, ProcOpGMZoneManager.active.allNodeZones.Count);
            Assert.Same(ProcOpSaveManager.active.GetSlot(eSaveSlot.Slot3).adjPhaseSaves[0], ProcOpGameMode.active.gmSetup.phaseSave);
            Assert.True(WarfareSaveManager.active.GetSlot(eSaveSlot.Slot3).isEmptySlot);
            Assert.Contains("ZonesSaveState.Load", Assert.Single(errors));
        }
    }
}
