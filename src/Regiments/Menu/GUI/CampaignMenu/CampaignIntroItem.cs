/*
 * Lists one intro sequence as a clickable entry whose look and interactivity follow save progress.
 * SetItem stores the sequence, fills its labels and refreshes availability. UpdateAvailability
 * also runs on every ProgressSaveChanged event, which Awake subscribes to. A click passes the
 * stored sequence to CampaignSelection.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using meldefen.Localization;
using meldefen.Regiments.SaveStates;

namespace meldefen.Regiments.Menu.GUI.CampaignMenu
{
    public class CampaignIntroItem : MonoBehaviour
    {
        public L10NTextReplacer itemName;
        public L10NTextReplacer itemDate;
        public Image sideMark;
        public Image txtImg;
        public Button button;

        IntroSequenceParameters introSequence;

        private void Awake()
        {
            WarfareSaveManager.active.progress.ProgressSaveChanged += UpdateAvailability;
            button.onClick.AddListener( ButtonClickedHandler );
        }

        private void OnDestroy()
        {
            if ( NullChecks.isNotNull( WarfareSaveManager.active ) && WarfareSaveManager.active.progress != null )
            {
                WarfareSaveManager.active.progress.ProgressSaveChanged -= UpdateAvailability;
            }

            if ( NullChecks.isNotNull( button ) )
            {
                button.onClick.RemoveListener( ButtonClickedHandler );
            }
        }

        private void ButtonClickedHandler()
        {
            CampaignSelection.active.SelectItem( introSequence );
        }

        public void SetItem( IntroSequenceParameters introSequence )
        {
            this.introSequence = introSequence;

            itemName.SetID( introSequence.headerLocID );
            itemDate.SetID( introSequence.dateLocID );

            UpdateAvailability();
        }

        private void UpdateAvailability()
        {
            // The progress event is subscribed in Awake, so it can fire before SetItem has given
            // this item a sequence.
            if ( introSequence == null ) { return; }

            // Demo builds lock every intro. Otherwise an intro is open when it has no prerequisite
            // or its prerequisite is completed.
            bool available = !GLOBALOVERRIDES.IS_DEMO &&  ( introSequence.prerequisite == null || WarfareSaveManager.active.progress.IsCompleted( introSequence.prerequisite ) );

            button.interactable = available;

            // A locked item hides the side mark fully but only halves the text image's alpha, 1
            // versus 0.5.
            sideMark.color = sideMark.color._SwitchAlpha( available ? 1 : 0 );
            txtImg.color = txtImg.color._SwitchAlpha( available ? 1.0f : 0.5f );
        }
    }
}
