/*
 * Shows one point of the campaign stage track. Init computes the stage's VP sum and compares
 * stageID with the phase's current stage: earlier stages show as passed, the current one as
 * active, and later ones as not reached. A later stage counts as available when it is an open exit
 * from the current stage. Only then does it get a clickable button, rotation, pinger and tooltip.
 * A click advances the campaign stage through RegimentManager. Init can run again on the same pip,
 * because it removes the click listener before it may add it back, so handlers never pile up.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using meldefen.Regiments.SaveStates;
using meldefen.Regiments;
using meldefen.Regiments.GameModes;
using meldefen.Localization;
using meldefen.Regiments.GUI;
using meldefen.Regiments.GUI.Tooltips;

namespace meldefen.Regiments.Menu.GUI.CampaignMenu
{
	public class StagePip : MonoBehaviour
	{
	  public eState state{get; protected set;}

	  public WarfareStageDescriptor stageDesc{get; protected set;}

		public int stageID{get; protected set;}


    public Sprite stageSprite;
    public Sprite stageSprite_Dashed;
    public Color colorActive;
    public Color colorAvailable;
    public Color colorUnavailable;

    [Space(10)]
    public UIPinger_Expand pinger;

    public RectTransform connectionTr;
    public Image pointIcon;
    public UIRotator uiRot;

    public TextMeshProUGUI vpCount;
    public GameObject vpLabelGO;
    public L10NTextReplacer nameLabel;
    public Button button;
    public TooltipCaller tooltip;
    
	  public void Init(WarfareSaveSlotRecord slotRecord, PhaseSaveState phaseSave, int stageID)
		{
			// Overwritten below by the campaign's stage list entry for stageID, which is the
			// descriptor the rest of Init uses.
			stageDesc = GUIDManager.GuidToSO<WarfareStageDescriptor>(phaseSave.stageSave.stageDescGUID);

			// Removing first keeps a repeated Init from registering the handler twice.
			button.onClick.RemoveListener(StageButtonHandler);
			this.stageID = stageID;

			vpSum = RegimentManager.active.GetStageVPSum(slotRecord, phaseSave, stageID);
			hasUnclaimedVPs = vpSum > 0;
			vpLabelGO.SetActive(true);

			pinger.Hide();

			stageDesc = slotRecord.campDesc.stages[stageID];
      nameLabel.SetID(stageDesc.locID);
			// Passed stages hide their VP label, and their name uses colorAvailable halved.
			// Dividing a Color by 2 halves all four channels, alpha included.
			if(phaseSave.stageID > stageID)
			{
				state = eState.Passed;
				vpLabelGO.SetActive(false);
				pointIcon.sprite = stageSprite;
				pointIcon.color = colorUnavailable;
        nameLabel.text.color = colorAvailable / 2f;
        uiRot.enabled = false;
				button.interactable = false ;
				button.onClick.RemoveListener(StageButtonHandler);
				tooltip.enabled = false;
				return;
			}

			// The current stage shows its VPs in colorActive but cannot be clicked.
			if(phaseSave.stageID == stageID)
			{
				state = eState.Active;
				vpCount.text = vpSum.ToString();
		    uiRot.enabled = false;
				pointIcon.sprite = stageSprite;
				pointIcon.color = colorActive;
        nameLabel.text.color = colorActive;
				button.interactable = false ;
				button.onClick.RemoveListener(StageButtonHandler);
				tooltip.enabled = false;
				return;
			}
			state = eState.NotReached;
			vpCount.text = vpSum.ToString();
			pointIcon.sprite = stageSprite_Dashed;

			// Availability depends on the current stage, this stage and the VPs this stage
			// requires as an exit.
			bool isAvailable = phaseSave.stageSave.IsExitAvailable(phaseSave.stageID, stageID, stageDesc.VPsAsExit);
			// Available stages are drawn in colorActive and rotate. Unavailable ones use
			// colorAvailable and stay still.
			pointIcon.color = isAvailable ? colorActive : colorAvailable;
			uiRot.enabled = isAvailable;
      nameLabel.text.color = colorAvailable;

			if(isAvailable)
			{
				button.interactable = true ;
				button.onClick.AddListener(StageButtonHandler);
				pinger.Show(1f);
			}
			else
			{
				button.interactable = false ;
				button.onClick.RemoveListener(StageButtonHandler);
				pinger.Hide();
			}

			tooltip.enabled = isAvailable;
		} //Init()

		private bool hasUnclaimedVPs;
		private int vpSum;

    

    private void StageButtonHandler()
    {
    	RegimentManager.active.AdvanceStage();
    } //StageButtonHandler()
    

    /// <summary>
    /// Only Init sets this state: stages below the current one are Passed, the current one is
    /// Active, and the rest are NotReached.
    /// </summary>
    public enum eState
		{
			NotReached,
			Active,
			Passed
		}
	}



}
