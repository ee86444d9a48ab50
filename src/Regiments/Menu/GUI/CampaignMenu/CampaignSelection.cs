/*
 * Builds the campaign selection list and switches its side panels as the player picks entries. On
 * Start it rebuilds the layout with one row per step from CampaignSelectionList, choosing the
 * prefab by the step's type, then resets the panels through ClearItem. The rows call back through
 * SelectItem, ClearItem and ItemAccepted. ItemAccepted combines the slot given earlier by
 * SetCurrentSlot with the current difficulty and advanced rules. It then hands control to the
 * phases menu. SetCurrentSlot therefore has to run before any campaign is accepted.
 */
using System.Collections.Generic;
using UnityEngine;
using meldefen.Localization;
using meldefen.Fadeables;
using meldefen.Regiments.GameModes;
using meldefen.Regiments.SaveStates;

namespace meldefen.Regiments.Menu.GUI.CampaignMenu
{
    public class CampaignSelection : MonoBehaviour
    {
        public static CampaignSelection active => ia.instance;
        private static SingletonAccessor<CampaignSelection> ia = new SingletonAccessor<CampaignSelection>(false);


        public GameObject campaignItemPrefab;
        public GameObject introItemPrefab;
        public GameObject headerItemPrefab;
        public GameObject emptyItemPrefab;
        public Transform layout;
        public CampaignInfoPanel campInfoPanel;
        public CampaignIntroPanel introPanel;
        public IndependentFadeableCanvasGroup defaultPanel;
        public IndependentFadeableCanvasGroup layoutIfcg;

        /// <summary>
        /// Save slot that an accepted campaign is written into; it stays null until SetCurrentSlot
        /// is called.
        /// </summary>
        private WarfareSaveSlotRecord slotRecord;


        private void Start()
        {
            // Clears any rows left over from an earlier build or placed in the scene, so each step
            // appears only once.
            layout.ClearChildrenImmediate();

            List<CampaignSelectionList.CampaignStepRecord> steps = CampaignSelectionList.active.campaignDesc;
            for (int index = 0; index < steps.Count; index++)
            {
                CampaignSelectionList.CampaignStepRecord rec = steps[index];
                // A step whose type matches none of the four cases adds no row.
                switch (rec.type)
                {
                    case CampaignSelectionList.CampaignStepRecord.eType.Intro:
                        GameObject introGo = Instantiate(introItemPrefab, layout);
                        CampaignIntroItem introLs = introGo.GetComponent<CampaignIntroItem>();
                        introLs.SetItem(rec.introDesc);
                        break;
                    case CampaignSelectionList.CampaignStepRecord.eType.Operation:
                        GameObject opSel = Instantiate(campaignItemPrefab, layout);
                        CampaignItem ls = opSel.GetComponent<CampaignItem>();
                        ls.SetItem(rec.operationDesc);
                        break;
                    case CampaignSelectionList.CampaignStepRecord.eType.Header:
                        GameObject headerGo = Instantiate(headerItemPrefab, layout);
                        L10NTextReplacer text = headerGo.GetComponentInChildren<L10NTextReplacer>();
                        text.SetID(rec.headerLocID);
                        break;
                    case CampaignSelectionList.CampaignStepRecord.eType.Empty:
                        Instantiate(emptyItemPrefab, layout);
                        break;
                }

            }

            // Starts with no entry selected: both detail panels hidden and the default panel
            // shown.
            ClearItem();
        }

        public void SetCurrentSlot(WarfareSaveSlotRecord slotRecord)
        {
            this.slotRecord = slotRecord;
        }

        /// <summary>
        /// A campaign entry shows its info panel and keeps the list visible, while the default
        /// panel fades out.
        /// </summary>
        public void SelectItem(WarfareCampaignDescriptor campDesc)
        {
            campInfoPanel.SetDesc(campDesc);
            introPanel.Hide();

            defaultPanel.FadeOut(0.15f);
            layoutIfcg.FadeIn(0.15f);
        }
        /// <summary>
        /// Unlike the campaign overload, an intro entry also fades the list out, so only the intro
        /// panel stays on screen.
        /// </summary>
        public void SelectItem(IntroSequenceParameters introDesc)
        {
            campInfoPanel.Hide();
            introPanel.SetDesc(introDesc);

            defaultPanel.FadeOut(0.15f);
            layoutIfcg.FadeOut(0.15f);
        }

        public void ClearItem()
        {
            campInfoPanel.Hide();
            introPanel.Hide();

            defaultPanel.FadeIn(0.15f);
            layoutIfcg.FadeIn(0.15f);
        }

        /// <summary>
        /// Fixes the chosen campaign into the slot, then switches screens and prepares the phases.
        /// InitPhases must run before phaseSaves[0] is read, because phaseSaves is filled from the
        /// slot's save.
        /// </summary>
        public void ItemAccepted(WarfareCampaignDescriptor campDesc)
        {
            // GetAdvRulesData also writes the rule settings to PlayerPrefs, so the settings
            // accepted here become the defaults next time.
            slotRecord.Init(campDesc, CampaignSelectionDifficultyLevels.active.difficulty, CampaignSelectionAdvancedRules.active.GetAdvRulesData());

            FadeGroupTransitionManager.active.TransitionTo(eCanvasMarkers.CampaignPhases);
            CampaignMenuPhasesList.active.InitPhases(slotRecord.saveSlot);
            CampaignMenuPhasesList.active.phaseSaves[0].MoveToIntroScreen();
        }



    }
}
