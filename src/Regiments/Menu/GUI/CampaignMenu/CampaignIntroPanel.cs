/*
 * Plays an intro sequence as a series of screens, one after another, with an advance button
 * between them. SetDesc stops any running playback, destroys previously spawned screens, sets the
 * header and starts the Show coroutine. Show instantiates every screen prefab up front under
 * screenFolder, then activates the screens in order and waits for each to report isDone. Except
 * after the last screen, it also waits for the advance click, which AdvanceButtonHandler signals
 * through a shared flag. At the end it offers the close button and, if the sequence names
 * operations to proceed to, the button that selects them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

using meldefen.Fadeables;
using meldefen.Localization;
using meldefen.Regiments.SaveStates;

namespace meldefen.Regiments.Menu.GUI.CampaignMenu
{
    public class CampaignIntroPanel : MonoBehaviour
    {
        public L10NTextReplacer header;

        public Transform screenFolder;

        public IndependentFadeableCanvasGroup ifcg;

        IntroSequenceParameters introSequence;

        public Button advanceButton;
        public IndependentFadeableCanvasGroup buttonIfcg;

        public Button toOpsButton;
        public IndependentFadeableCanvasGroup toOpsButtonIfcg;

        public Button closeButton;
        public IndependentFadeableCanvasGroup closeButtonIfcg;

        /// <summary>
        /// Starts as Idle, the enum's first value; Show sets Showing when it starts and Done once
        /// the end buttons are offered.
        /// </summary>
        protected enum eShowState { Idle, Showing, Done }
        protected eShowState state;

        /// <summary>
        /// Written by AdvanceButtonHandler and polled each frame by Show.
        /// </summary>
        private bool nextScreenRequested;

        private Coroutine showRoutine;

        private void Awake()
        {
            // Starts with an empty folder, so only screens spawned by Show sit under it.
            screenFolder.ClearChildrenImmediate();
        }

        private void OnEnable()
        {
            advanceButton.onClick.AddListener( AdvanceButtonHandler );

            toOpsButton.onClick.AddListener( ToOpsButtonHandler );

            closeButton.onClick.AddListener( CloseButtonHandler );
        }

        private void OnDisable()
        {
            advanceButton.onClick.RemoveListener( AdvanceButtonHandler );

            toOpsButton.onClick.RemoveListener( ToOpsButtonHandler );

            closeButton.onClick.RemoveListener( CloseButtonHandler );

            screenFolder.ClearChildrenImmediate();
        }

        public void SetDesc( IntroSequenceParameters introSequence )
        {
            // Stopping the previous coroutine and clearing its screens first keeps a new selection
            // from running alongside the old one or stacking onto its screens.
            if ( showRoutine != null ) StopCoroutine( showRoutine );
            screenFolder.ClearChildrenImmediate();

            ifcg.FadeIn( 0.15f );
            this.introSequence = introSequence;

            header.SetID( introSequence.headerLocID );

            showRoutine = StartCoroutine( Show() );
        }

        public void Hide()
        {
            ifcg.FadeOut( 0.15f );
        }

        private IntroScreenController SpawnScreen( GameObject screenPrefab )
        {
            GameObject screenGO = UnityEngine.Object.Instantiate( screenPrefab, screenFolder );

            return screenGO.GetComponent<IntroScreenController>();
        }

        private IEnumerator Show()
        {
            // The end buttons are switched off at once rather than faded, which hides them if a
            // previous run left them on.
            toOpsButtonIfcg.ForceSwitch( false );
            closeButtonIfcg.ForceSwitch( false );

            state = eShowState.Showing;

            buttonIfcg.FadeOut( 0.15f );

            // All screens are spawned and deactivated up front, and each is activated only when
            // its turn comes; earlier screens are not deactivated again. With an empty screens
            // list the loop is skipped and the end buttons appear straight away.
            List<IntroScreenController> screens = introSequence.screens.Select( s => SpawnScreen( s ) ).ToList();
            screens.ForEach( ( IntroScreenController s ) => {  s.gameObject.SetActive( false ); } );

            for ( int ii = 0; ii < screens.Count; ++ii )
            {
                buttonIfcg.FadeOut( 0.15f );
                advanceButton.interactable = false;


                // Reset for each screen so an advance click from the previous screen does not
                // carry over; the button stays non-interactable while the screen plays.
                nextScreenRequested = false;
                IntroScreenController screen = screens[ ii ];

                screen.gameObject.SetActive( true );

                screen.StartShow();
                while ( !screen.isDone )
                {
                    yield return null;
                }

                // No advance is awaited after the last screen. With three screens, the click is
                // awaited only after screens 0 and 1.
                if ( ii == screens.Count - 1 )
                {
                    buttonIfcg.FadeOut( 0.15f );
                    advanceButton.interactable = false;
                }
                else
                {
                    buttonIfcg.FadeIn( 0.5f );
                    advanceButton.interactable = true;

                    while ( !nextScreenRequested )
                    {
                        yield return null;
                    }
                }
            }

            buttonIfcg.FadeOut( 0.15f );
            advanceButton.interactable = false;

            // The close button is always offered at the end; the operations button is offered only
            // when opsToProceed is set.
            if ( introSequence.opsToProceed != null ) 
            { 
                toOpsButtonIfcg.FadeIn( 0.5f );
            }
            closeButtonIfcg.FadeIn( 0.5f );

            state = eShowState.Done;
        }

        private void AdvanceButtonHandler()
        {
            nextScreenRequested = true;
        }

        private void ToOpsButtonHandler()
        {
            CampaignSelection.active.SelectItem( introSequence.opsToProceed );
        }
        private void CloseButtonHandler()
        {
            CampaignSelection.active.ClearItem();
        }


        private void BackButtonHandler()
        {
        }
    }
}
