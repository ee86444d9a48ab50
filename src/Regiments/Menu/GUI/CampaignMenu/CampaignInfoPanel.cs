/*
 * Shows the details of one selected operation and turns its accept and skip buttons into actions.
 * SetDesc fades the panel in, stores the descriptor and fills every label and image from it. The
 * button handlers later act on that stored descriptor, so SetDesc must run before either button is
 * clicked. Accept hands the operation to CampaignSelection. Skip first asks for confirmation
 * through the shared yes/no window, and only on a yes does it mark the operation skipped in save
 * progress and clear the selection.
 */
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
    public class CampaignInfoPanel : MonoBehaviour
    {
        // operation item transition canvas group
        public IndependentFadeableCanvasGroup ifcg;

        public Button acceptButton;
        public Button skipButton;

        public L10NTextReplacer campaignName;
        public L10NTextReplacer campaignShortDesc;
        public Image campaignImage;
        public Image coalitionImage;

        [Space(10f)]
        public L10NTextReplacer campaignLongDesc;
        public L10NTextReplacer campaignObjectives;
        public L10NTextReplacer campaignTimeLimits;

        public L10NTextReplacer dateValue;
        public L10NTextReplacer campaignUnit;
        public L10NTextReplacer parentUnit;

        /// <summary>
        /// Set by SetDesc and read by both button handlers; it stays null until SetDesc first runs.
        /// </summary>
        private WarfareCampaignDescriptor campDesc;

        private L10NString LS_Query;
        private L10NString LS_Yes;
        private L10NString LS_No;

        private void OnEnable()
        {
            acceptButton.onClick.AddListener(AcceptButtonHandler);
            skipButton.onClick.AddListener(SkipButtonHandler);

            // The three dialog strings are built each time the panel is enabled, so they exist
            // before any skip click uses them.
            LS_Query = new L10NString( "LS_SkipOperationHint" );
            LS_Yes = new L10NString( "LS_Yes" );
            LS_No = new L10NString( "LS_No" );
        }

        private void OnDisable()
        {
            acceptButton.onClick.RemoveListener(AcceptButtonHandler);
            skipButton.onClick.RemoveListener(SkipButtonHandler);
        }

        public void SetDesc( WarfareCampaignDescriptor campDesc )
        {
            ifcg.FadeIn( 0.15f );
            this.campDesc = campDesc;

            campaignName.SetID( campDesc.operationNameLocID );
            campaignShortDesc.SetID( campDesc.operationDescLocID );
            campaignLongDesc.SetID( campDesc.operationLongDescLocID );
            // The heading key, a newline and the operation's own key are passed to SetID as
            // separate parts.
            campaignObjectives.SetID( "LS_OpDesc_Objectives", "\n", campDesc.objectivesLocID );
            campaignTimeLimits.SetID( "LS_OpDesc_TimeLimit", "\n", campDesc.timeLimitsLocID );

            campaignUnit.SetID( campDesc.formationDescLocID );
            parentUnit.SetID( campDesc.parentDescLocID );

            dateValue.SetID( campDesc.dates, " ", campDesc.month, "\n", campDesc.dateYear );

            campaignImage.sprite = campDesc.campImage;

            coalitionImage.sprite = campDesc.coalitionImage;

            // The skip button shows only when save progress does not list the operation as
            // completed and the descriptor allows skipping; both conditions must hold.
            skipButton.gameObject.SetActive( !WarfareSaveManager.active.progress.IsCompleted( campDesc ) && campDesc.isSkippable );
        }
        public void Hide()
        {
            ifcg.FadeOut( 0.15f );
        }

        private void AcceptButtonHandler()
        {
            CampaignSelection.active.ItemAccepted( campDesc );
        }

        private void SkipButtonHandler()
        {
            YesNoWindowController.active.Show( LS_Query, LS_Yes, LS_No );
            // The handler removes itself on its first call, so this subscription lasts for one
            // decision only.
            YesNoWindowController.active.OnDecision += WindowDecisionHandler;
        }

        private void WindowDecisionHandler( bool result )
        {
            YesNoWindowController.active.OnDecision -= WindowDecisionHandler;

            // A no answer leaves progress and the selection untouched.
            if ( !result ) { return; }
            // The skip is recorded in progress before the selection is cleared.
            WarfareSaveManager.active.progress.Skip( campDesc );
            CampaignSelection.active.ClearItem();
        }
    }
}
