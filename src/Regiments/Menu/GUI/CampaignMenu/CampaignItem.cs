/*
 * Shows one operation in the campaign list, with a background colour and up to four marks that
 * reflect save progress. SetItem stores the descriptor, fills the name, date and chapter labels
 * and refreshes availability. The same refresh runs on each ProgressSaveChanged event, which Start
 * subscribes to. A click, handled only while the item is enabled, passes the descriptor to
 * CampaignSelection.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using TMPro;
using meldefen.Fadeables;
using meldefen.Localization;
using meldefen.Regiments.SaveStates;
using meldefen.Regiments.GameModes;

namespace meldefen.Regiments.Menu.GUI.CampaignMenu
{
    public class CampaignItem : MonoBehaviour
    {
        public TextMeshProUGUI chapterLabel;
        public L10NTextReplacer itemName;
        public L10NTextReplacer dates;
        public Image completionBkg;

        public Color availableColor;
        public Color completeColor;

        public GameObject mark1;
        public GameObject mark2;
        public GameObject mark3;
        public GameObject mark4;

        public Button button;

        WarfareCampaignDescriptor campDesc;

        private void Start()
        {
            WarfareSaveManager.active.progress.ProgressSaveChanged += UpdateAvailability;
        }

        private void OnDestroy()
        {
            if ( WarfareSaveManager.active != null && WarfareSaveManager.active.progress != null )
            {
                WarfareSaveManager.active.progress.ProgressSaveChanged -= UpdateAvailability;
            }
        }

        private void OnEnable()
        {
            button.onClick.AddListener( ButtonClickedHandler );
        }

        private void OnDisable()
        {
            button.onClick.RemoveListener( ButtonClickedHandler );
        }

        private void ButtonClickedHandler()
        {
            CampaignSelection.active.SelectItem( campDesc );
        }

        public void SetItem( WarfareCampaignDescriptor campDesc )
        {
            this.campDesc = campDesc;

            itemName.SetID( campDesc.operationNameLocID );
            // The date parts are joined with spaces here, whereas the info panel passes a newline
            // before the year.
            dates.SetID( campDesc.dates, " ", campDesc.month, " ", campDesc.dateYear );

            chapterLabel.text = campDesc.chapterID;

            UpdateAvailability();
        }

        private void UpdateAvailability()
        {
            // The progress event can fire before SetItem has stored a descriptor.
            if ( campDesc == null ) { return; }

            ProgressSaveState.OpStateRecord record = WarfareSaveManager.active.progress.Find( campDesc );

            bool playedAndWon = WarfareSaveManager.active.progress.IsCompleted( campDesc );
            bool prereqOpsDone = campDesc.prerequisite == null || WarfareSaveManager.active.progress.IsCompleted( campDesc.prerequisite );

            // In demo builds only operations listed in demoOps count as unlocked, whatever their
            // prerequisite.
            if ( GLOBALOVERRIDES.IS_DEMO && !GLOBALOVERRIDES.active.demoOps.Contains( campDesc ) )
            {
                prereqOpsDone = false;
            }

            // Dummy entries are never clickable, even when unlocked.
            button.interactable = !campDesc.IS_DUMMY && prereqOpsDone;

            // There are three looks: a completed operation gets completeColor and difficulty
            // marks, an unlocked one gets availableColor, and a locked one gets a clear
            // background. Marks show only for completed operations.
            if ( playedAndWon )
            {
                completionBkg.color = completeColor;

                // Mark n shows when the recorded maximum difficulty, cast to int, is at least n-1.
                // For example, 2 shows marks 1 to 3 and hides mark 4. A skipped operation shows no
                // marks.
                int diff = (int)record.maxDifficulty;

                mark1.SetActive( !record.wasSkipped && !( diff < 0 ) );
                mark2.SetActive( !record.wasSkipped && !( diff < 1 ) );
                mark3.SetActive( !record.wasSkipped && !( diff < 2 ) );
                mark4.SetActive( !record.wasSkipped && !( diff < 3 ) );
            }
            else if ( prereqOpsDone )
            {
                completionBkg.color = availableColor;
                mark1.SetActive( false );
                mark2.SetActive( false );
                mark3.SetActive( false );
                mark4.SetActive( false );
            }
            else
            {
                completionBkg.color = Color.clear;
                mark1.SetActive( false );
                mark2.SetActive( false );
                mark3.SetActive( false );
                mark4.SetActive( false );
            }
        }
    }
}
