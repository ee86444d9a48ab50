/*
 * Keeps the player's operation-point (OP) balance, stored in the phase save, and reads shop prices
 * and pack sizes from the campaign economics, behind a singleton accessor. Every property reads
 * through RegimentManager.active at each access. Its values therefore follow whatever phase save
 * and slot record are current there.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using meldefen.Regiments.SaveStates;
using Sirenix.OdinInspector;
using meldefen.Regiments.GameModes;
using meldefen.Localization;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.GUI;

namespace meldefen.Regiments.Menu.GUI.CampaignMenu
{
  public class RegManagerOperationPoints : MonoBehaviour
  {
    private static SingletonAccessor<RegManagerOperationPoints> ia = new SingletonAccessor<RegManagerOperationPoints>(false);
    public static RegManagerOperationPoints active
    {
      get => ia.instance;
    }

    // ====== access
    public PhaseSaveState phaseSave => RegimentManager.active.phaseSave;
    public WarfareEconomicsParameters econParams => RegimentManager.active.slotRecord.campDesc.economics;
    public int remainingOPs => phaseSave.playerSave.OPs;
    public float OPPerDP => econParams.UnitRestoreOPPerDP;
    public int DPPackPrice => econParams.DPPackPrice;
    public int DPPackSize => econParams.DPPackSize;
    public int PriceIncreaseThreshold => econParams.DPPackPriceIncreaseThreshold;
    public int SPPackPrice => econParams.SPPackPrice;
    public int SPPackSize => econParams.SPPackSize;
    public int TPPackPrice => econParams.TPPackPrice;
    public int EPPackPrice => econParams.EPPackPrice;
    public int EPPackSize => econParams.EPPackSize;


    /// <summary>
    /// Inclusive: a balance of 100 affords a price of 100.
    /// </summary>
    public bool IsAffordable(int OPprice) => remainingOPs  >= OPprice;

    /// <summary>
    /// Adds without any range check. Only DeductOP tests for a negative result.
    /// </summary>
    public void AddOPs(int val)
    {
      phaseSave.playerSave.OPs += val;
    }

    public void SetOPs(int val)
    {
      phaseSave.playerSave.OPs = val;
    }

    /// <summary>
    /// The balance is written before the check, so when the exception is thrown the save already
    /// holds the negative value. Testing IsAffordable first avoids this.
    /// </summary>
    public void DeductOP(int val)
    {
      phaseSave.playerSave.OPs -= val;
      if(phaseSave.playerSave.OPs < 0)
        throw new UnityException("OP Points Exception: Negative value after point deduction");
    }
  } //RegManagerOperationPoints

}
