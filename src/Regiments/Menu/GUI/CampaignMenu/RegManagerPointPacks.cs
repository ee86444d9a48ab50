/*
 * Drives the shop panel where operation points buy packs of DPs, SPs, TA levels and EPs (shown as
 * obstacle clearance). Init stores the slot record, the phase save and the income limits. Each
 * frame, Update has UpdateDiffs recompute pack sizes and prices, then refreshes counts, bars,
 * prices, button visibility and affordability, and the total cost of the bought task forces.
 * Button listeners are attached in OnEnable and removed in OnDisable. Each handler recomputes the
 * diffs before passing amount and price to RegimentManager, and both prices and affordability come
 * from RegManagerOperationPoints.active.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;
using meldefen.Regiments.SaveStates;
using Sirenix.OdinInspector;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.GameModes;
using meldefen.Localization;
using meldefen.Regiments.GUI;
using meldefen.Regiments.GUI.Tooltips;


namespace meldefen.Regiments.Menu.GUI.CampaignMenu
{
  public class RegManagerPointPacks : MonoBehaviour
  {
    private static SingletonAccessor<RegManagerPointPacks> ia = new SingletonAccessor<RegManagerPointPacks>(false);
    public static RegManagerPointPacks active
    {
      get => ia.instance;
    }
    

    // ====== fields ===========================================================================

    public PhaseSaveState phaseSave{get; protected set; }
    /// <summary>
    /// Reads the singleton at each access rather than caching it.
    /// </summary>
    private RegManagerOperationPoints opPoints => RegManagerOperationPoints.active;


    public TextMeshProUGUI totalForceCost;
    public TextMeshProUGUI reglevel_TAs;

    [Space(10)]
    public Image dpBar;
    public TextMeshProUGUI dpCount;
    public TextMeshProUGUI dpPrice;
    public TextMeshProUGUI dpPack;
    public Button dpButton;
    
    [Space(10)]
    public Image spBar;
    public TextMeshProUGUI spCount;
    public TextMeshProUGUI spPrice;
    public TextMeshProUGUI spPack;
    public Button spButton;

    [Space(10)]
    public Image tpBar;
    public TextMeshProUGUI tpCount;
    public TextMeshProUGUI tpPrice;
    public TextMeshProUGUI tpPack;
    public Button tpButton;

    [Space(10)]
    public Image obstBar;
    public TextMeshProUGUI obstCount;
    public TextMeshProUGUI obstPrice;
    public TextMeshProUGUI obstPack;
    public Button obstButton;
    public GameObject noEPsAllowedLabel;
    public CanvasGroup epCG;

    /// <summary>
    /// Amount the next purchase of each resource would add, capped at the gap to that resource's
    /// maximum; set by UpdateDiffs.
    /// </summary>
    private int dpDiff;
    private int spDiff;
    private int tpDiff;
    private int epDiff;

    /// <summary>
    /// OP price of the capped pack above, scaled down when the pack is partial.
    /// </summary>
    private int dpDiffPrice;
    private int spDiffPrice;
    private int tpDiffPrice;
    private int epDiffPrice;

    private WarfareSaveSlotRecord slotRecord;
    private IncomeParameters incomeParams;

    

    /// <summary>
    /// Update does nothing until this runs, because it waits for phaseSave to be set; slotRecord is
    /// set together with it, so Update can read it afterwards.
    /// </summary>
    public void Init(WarfareSaveSlotRecord slotRecord, PhaseSaveState phaseSave)
    {
      this.slotRecord = slotRecord;
      this.phaseSave = phaseSave;
      incomeParams = GUIDManager.GuidToSO<IncomeParameters>(phaseSave.playerSave.income);
    }

    void OnEnable()
    {
      dpButton.onClick.AddListener(DPButtonHandler);
      spButton.onClick.AddListener(SPButtonHandler);
      tpButton.onClick.AddListener(TPButtonHandler);
      obstButton.onClick.AddListener(EPButtonHandler);
    }

    void OnDisable()
    {
      dpButton.onClick.RemoveListener(DPButtonHandler);
      spButton.onClick.RemoveListener(SPButtonHandler);
      tpButton.onClick.RemoveListener(TPButtonHandler);
      obstButton.onClick.RemoveListener(EPButtonHandler);
    }


    void Update()
    {	
      if(phaseSave != null && !slotRecord.isEmptySlot)
      {
        UpdateDiffs();
        // visuals
        float totalDPs = GetTotalDPs();
        WarfareStageDescriptor stageDesc = slotRecord.campDesc.stages[phaseSave.stageID];
        // EPs can be bought only when the stage allows both deployment and building. Otherwise the
        // pack text is "---", the button is hidden, the notice is shown and the group is dimmed to
        // 0.25 alpha.
        bool isObstarcleClearanceAllowed = stageDesc.allowDeployment && stageDesc.allowBuilding;

        // Each TA level is shown as 6.5%: level 2 gives "+ 13.0%". Level 0 shows the placeholder.
        reglevel_TAs.text = phaseSave.playerSave.RegLevel_TAs == 0 ? " --- "
                                                                   : (phaseSave.playerSave.RegLevel_TAs*6.5f).ToString("+ 0.0") + "%";
        // Counts are padded to a width of 4 (3 for EPs) so the columns line up. The TA maximum is
        // fixed at 10 here and in the bar below.
        dpCount.text = totalDPs.ToString("0").PadLeft(4) + " / " + incomeParams.maxDPs.ToString().PadLeft(4);
        spCount.text = phaseSave.playerSave.SPs.ToString("0").PadLeft(4) + " / " + incomeParams.maxSP.ToString().PadLeft(4);
        tpCount.text = phaseSave.playerSave.RegLevel_TAs.ToString("0").PadLeft(4) + " /  " + 10.ToString().PadLeft(4);
        obstCount.text = phaseSave.playerSave.EPs.ToString("0").PadLeft(3) + " /  " + incomeParams.maxEP.ToString().PadLeft(3);

        dpPack.text = string.Format("+{0}", dpDiff);
        spPack.text = string.Format("+{0}", spDiff);
        tpPack.text = string.Format("+{0}", tpDiff);
        obstPack.text = !isObstarcleClearanceAllowed ? "---" : string.Format("+{0}", epDiff);

        dpBar.fillAmount = totalDPs / (float)incomeParams.maxDPs;
        spBar.fillAmount = (float)phaseSave.playerSave.SPs / (float)incomeParams.maxSP;
        tpBar.fillAmount = phaseSave.playerSave.RegLevel_TAs / 10f;
        obstBar.fillAmount = (float)phaseSave.playerSave.EPs / (float)incomeParams.maxEP;

        // button interactability
        RegManagerOperationPoints rmo = RegManagerOperationPoints.active;
        // Affordability only sets interactable; whether a button is shown at all is decided
        // separately below.
        dpButton.interactable = rmo.IsAffordable(dpDiffPrice);
        spButton.interactable = rmo.IsAffordable(spDiffPrice);
        tpButton.interactable = rmo.IsAffordable(tpDiffPrice);
        obstButton.interactable = rmo.IsAffordable(epDiffPrice);

        // set buttons displayed or not
        dpButton.gameObject.SetActiveLazy(dpDiff > 0);
        // A diff of 0 means the resource is already at its maximum, so the button and its pack
        // label are hidden.
        dpPack.transform.parent.gameObject.SetActiveLazy(dpDiff > 0);

        spButton.gameObject.SetActiveLazy(spDiff > 0);
        spPack.transform.parent.gameObject.SetActiveLazy(spDiff > 0);

        // The TA button depends on the level staying below 10, not on tpDiff, which is always 1.
        tpButton.gameObject.SetActiveLazy(phaseSave.playerSave.RegLevel_TAs < 10);
        tpPack.transform.parent.gameObject.SetActiveLazy(phaseSave.playerSave.RegLevel_TAs < 10);

        obstButton.gameObject.SetActiveLazy(isObstarcleClearanceAllowed && epDiff > 0);
        obstPack.transform.parent.gameObject.SetActiveLazy(isObstarcleClearanceAllowed && epDiff > 0);
        noEPsAllowedLabel.SetActiveLazy(!isObstarcleClearanceAllowed);
        epCG.alpha = isObstarcleClearanceAllowed ? 1 : 0.25f;
        

        // update prices

        dpPrice.text = dpDiffPrice.ToString();
        spPrice.text = spDiffPrice.ToString();
        tpPrice.text = tpDiffPrice.ToString();
        obstPrice.text = epDiffPrice.ToString();


        // Resolves every bought task force by GUID each frame and sums the prices of all their
        // platoon articles.
        var allTFparams = phaseSave.playerSave.boughtTFs.Select(tfGuid => GUIDManager.GuidToSO<TaskForceParameters>(tfGuid)).ToList();
        int totalForceCostVal = 0;
        foreach(TaskForceParameters tfp in allTFparams)
        {
          foreach(PlatoonArticle pa in tfp.pltArticles)
          {
            totalForceCostVal += pa.price;
          }
        }

        totalForceCost.text = totalForceCostVal.ToString();
      }
    }

    /// <summary>
    /// Example: maxDPs 100, current 90, pack size 20, pack price 200, threshold 80. The gap is 10,
    /// so dpDiff = Clamp(20, 0, 10) = 10. The base price is 200 + 50 = 250 because 90 &gt;= 80. The
    /// price is round(250 * 10 / 20) = 125.
    /// </summary>
    private void UpdateDiffs()
    {
      int dpDiffToFull = Mathf.Max(0, incomeParams.maxDPs - GetTotalDPs());
      int spDiffToFull = Mathf.Max(0, incomeParams.maxSP - phaseSave.playerSave.SPs);
      int tpDiffToFull = Mathf.Max(0, incomeParams.maxTP - phaseSave.playerSave.TPs);
      int epDiffToFull = Mathf.Max(0, incomeParams.maxEP - phaseSave.playerSave.EPs);

      dpDiff = Mathf.Clamp(opPoints.DPPackSize, 0, dpDiffToFull);
      spDiff = Mathf.Clamp(opPoints.SPPackSize, 0, spDiffToFull);
      // TA is bought one level at a time at a flat price, so no gap or scaling applies to it.
      tpDiff = 1;
      epDiff = Mathf.Clamp(opPoints.EPPackSize, 0, epDiffToFull);

      // A flat surcharge of 50 applies once the DP total reaches the threshold.
      float dpBasePrice = opPoints.DPPackPrice + (GetTotalDPs() >= opPoints.PriceIncreaseThreshold ? 50 : 0);
      // When dpDiff is 0 the factor is 1, so the full base price is shown even though the button
      // is hidden.
      dpDiffPrice = Mathf.RoundToInt(dpBasePrice * (dpDiff == 0 ? 1f : (float)dpDiff / (float)opPoints.DPPackSize ) );
      spDiffPrice = Mathf.RoundToInt(opPoints.SPPackPrice * (spDiff == 0 ? 1f : (float)spDiff / (float)opPoints.SPPackSize) );
      tpDiffPrice = opPoints.TPPackPrice;
      epDiffPrice = Mathf.RoundToInt(opPoints.EPPackPrice * (epDiff == 0 ? 1f : (float)epDiff / (float)opPoints.EPPackSize) );
    }
    
    // ====== etc ======================================================================================================

    private int GetTotalDPs()
    {
      // The value compared against the income limit is the player's maxDPs field.
      return phaseSave.playerSave.maxDPs;
    }

    // == button handlers ==

    private void DPButtonHandler()
    {
      // Recomputing here makes the purchase use amounts that are current at click time rather than
      // the values from the last frame.
      UpdateDiffs();
      if(opPoints.IsAffordable(dpDiffPrice))
        RegimentManager.active.BuyDPPack(dpDiff, dpDiffPrice);
    }

    private void SPButtonHandler()
    {
      UpdateDiffs();
      if(opPoints.IsAffordable(spDiffPrice))
        RegimentManager.active.BuySPPack(spDiff, spDiffPrice);
    }

    private void TPButtonHandler()
    {
      UpdateDiffs();
      if(opPoints.IsAffordable(tpDiffPrice) && phaseSave.playerSave.RegLevel_TAs <= 10)
        RegimentManager.active.BuyTALevel(tpDiffPrice);
    }

    private void EPButtonHandler()
    {
      // The stage's deployment and building check lives only in Update, which hides this button
      // when EPs are not allowed.
      UpdateDiffs();
      if(opPoints.IsAffordable(epDiffPrice))
        RegimentManager.active.BuyObstPack(epDiff, epDiffPrice);
    }
  } // RegManagerPointPacks

}
