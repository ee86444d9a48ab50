/*
 * Draws the victory-point bar with three markers for the minor, major and total victory
 * thresholds. Init passes the player's VPs and the campaign thresholds to SetLevels, and Test
 * passes fixed values with testVPs. SetLevels scales the fill and all three markers against one
 * bar maximum and places the markers by the bar parent's width.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using meldefen.Regiments.SaveStates;
using meldefen.Regiments.GameModes;
using meldefen.Regiments.GUI;
using meldefen.Localization;

namespace meldefen.Regiments.Menu.GUI.CampaignMenu
{
	public class VPBarPanel : MonoBehaviour
	{
		/// <summary>
		/// Headroom multiplier that stretches the bar maximum past the thresholds.
		/// </summary>
		public float barAdjustCoeff = 1.07f;
		public float barLimit = 250f;

    public TextMeshProUGUI vpCount;

    public Image vpBar;
    public RectTransform vpBarParent;

    public RectTransform vpMarker1;
    public RectTransform vpMarker2;
    public RectTransform vpMarker3;

    public TextMeshProUGUI vpLevel1;
    public TextMeshProUGUI vpLevel2;
    public TextMeshProUGUI vpLevel3;

    public int testVPs = 201;

    public void Init(WarfareSaveSlotRecord slotRecord, PhaseSaveState phaseSave)
    {
      WarfareCampaignDescriptor desc = slotRecord.campDesc;
      SetLevels(phaseSave.playerSave.VPs, desc.VP_MaxTotal_ForReference, desc.VP_TotalVictory, desc.VP_MajorVictory, desc.VP_MinorVictory, barAdjustCoeff);
    }

    private void Test()
    {
    	SetLevels(testVPs, 250, 230, 200, 170, barAdjustCoeff);
    }

    private void SetLevels(int vps, int maxTotal, int vp_Total, int vp_Major, int vp_Minor, float barAdjustCoeff = 1.1f)
    {
      // Test values: max(230 + 20, 250) * 1.07 = 267.5. The minor threshold 170 gives about 0.636,
      // so on a 500-wide bar its marker sits near x = 318, and 201 VPs fill about 0.751. The +20
      // keeps the total marker short of the end when maxTotal is lower.
      float barMax = Mathf.Max(vp_Total + 20, maxTotal) * barAdjustCoeff;
      float vpMinorCoeff = vp_Minor / barMax;
      float vpMajorCoeff = vp_Major / barMax;
      float vpTotalCoeff = vp_Total / barMax;
      
      float vpBarWidth = vpBarParent.rect.width;
      // The fill uses barMax like the markers, so the fill and the markers are on the same scale.
      vpBar.fillAmount = vps / barMax;

			// The count text is optional; the level labels and markers below are not.
			if(vpCount != null)
				vpCount.text = vps.ToString();

      vpLevel1.text = vp_Minor.ToString();
      vpLevel2.text = vp_Major.ToString();
      vpLevel3.text = vp_Total.ToString();

      // Each marker's x is its threshold coefficient times the parent's width.
      vpMarker1.anchoredPosition = vpMarker1.anchoredPosition.CopySetX(vpMinorCoeff * vpBarWidth);
      vpMarker2.anchoredPosition = vpMarker2.anchoredPosition.CopySetX(vpMajorCoeff * vpBarWidth);
      vpMarker3.anchoredPosition = vpMarker3.anchoredPosition.CopySetX(vpTotalCoeff * vpBarWidth);
    }

	}
}
