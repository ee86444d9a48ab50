/*
 * Scene-spanning campaign flow controller. Its public methods each start a coroutine on this
 * component: reload the current phase, advance to the next phase's intro screen, or show campaign
 * results. Every coroutine first waits half a real-time second, then reads the current
 * WarfareGameModeSetup and save slot from GameController before unloading, because the data it
 * needs afterwards comes from them. The current game mode setup must be a WarfareGameModeSetup, or
 * the cast gives null and the coroutine throws.
 */
using meldefen.Regiments.GameModes;
using meldefen.Regiments.Menu.GUI.CampaignMenu;
using meldefen.Regiments.SaveStates;
using System.Collections;
using UnityEngine;

namespace meldefen.Regiments.SceneManagement
{
    public class CampaignLoader: MonoBehaviour
    {
        #region ID
        public static CampaignLoader active { get { return ia.instance; } } private static SceneSingletonAccessor<CampaignLoader> ia = new SceneSingletonAccessor<CampaignLoader>(false); //A Multi-Scene Singleton (due to Campaign)
        #endregion

        #region Main
        public void LoadNextPhase()
        {
            StartCoroutine(ProceedPhaseCoroutine());
        }

        public void ToResults()
        {
            StartCoroutine(ToResultsCoroutine());
        }

        public void ReloadCurrentPhase(bool isMidPhase)
        {
            StartCoroutine(ReloadCurrentPhaseCoroutine(isMidPhase));
        }
        #endregion

        #region Coroutines
        /// <summary>
        /// Rebuilds a fresh setup for the same slot and phase after unloading, then loads that
        /// stage's map again.
        /// </summary>
        IEnumerator ReloadCurrentPhaseCoroutine(bool isMidPhase)
        {
            //sleep to let control release events
            yield return new WaitForSecondsRealtime(0.5f);

            //reload old settings so we can reconstruct it
            WarfareGameModeSetup oldGmSetup = GameController.active.gmSetup as WarfareGameModeSetup;
            WarfareSaveSlotRecord slotRecord = WarfareSaveManager.active.GetSlot(oldGmSetup.saveSlotToUse);
            int phaseID = oldGmSetup.phaseID;

            //unload the current stage
            if (isMidPhase)
            {
                GameController.active.EndSession(eSessionEndType.EarlyExit);
                yield return null;
                while (!MapLoadingController.active.isUnloadingComplete)
                    yield return null;
            }
            else
            {
                yield return MapLoadingController.active.UnloadActiveScene();
            }

            //recreate settings
            WarfareGameModeSetup gmSetup = new WarfareGameModeSetup(slotRecord, phaseID);
            // Event cards are carried over so the reloaded phase uses the same cards.
            gmSetup.eventCards = oldGmSetup.eventCards;

            //load map
            MapLoadingController.active.LoadMap(gmSetup.stageDesc.mapDescriptor, slotRecord.campDesc.wfParameters, gmSetup);
        }
        IEnumerator ToResultsCoroutine()
        {
            //sleep to let control release events
            yield return new WaitForSecondsRealtime(0.5f);

            //unload the current stage
            WarfareGameModeSetup gmSetup = GameController.active.gmSetup as WarfareGameModeSetup;
            WarfareSaveSlotRecord slotRecord = WarfareSaveManager.active.GetSlot(gmSetup.saveSlotToUse);

            yield return MapLoadingController.active.UnloadActiveScene();

            // The phase list is rebuilt from the slot before switching canvases, so results and
            // phases show the saved state.
            CampaignMenuPhasesList.active.InitPhases(slotRecord.saveSlot);

            FadeGroupTransitionManager.active.TransitionTo(eCanvasMarkers.CampaignResults);
            WarfareResults.active.Init(slotRecord);
        }


        IEnumerator ProceedPhaseCoroutine()
        {
            //sleep to let control release events
            yield return new WaitForSecondsRealtime(0.5f);

            //unload the current stage
            WarfareGameModeSetup prevGmSetup = GameController.active.gmSetup as WarfareGameModeSetup;
            WarfareSaveSlotRecord prevSlotRecord = WarfareSaveManager.active.GetSlot(prevGmSetup.saveSlotToUse);
            int prevPhaseID = prevGmSetup.phaseID;

            yield return MapLoadingController.active.UnloadActiveScene();

            //Init Campaign Menu
            CampaignMenuPhasesList.active.InitPhases(prevSlotRecord.saveSlot);

            //Show Next Phase Intro
            FadeGroupTransitionManager.active.TransitionTo(eCanvasMarkers.PhaseManagement);
            // The next phase is prevPhaseID + 1. Both the intro panel and the regiment manager are
            // set to it while the map stays unloaded.
            PhaseIntroPanel.active.Init(prevSlotRecord, prevPhaseID + 1);
            RegimentManager.active.Init(prevSlotRecord, prevPhaseID + 1);
        }
        #endregion
    }
}
