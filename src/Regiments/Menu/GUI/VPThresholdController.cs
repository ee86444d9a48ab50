/*
 * Places three threshold markers and their labels along a victory-point bar. Init turns fractions
 * of maxTotal into point values, and SetLevels floors them, scales them against the bar width, and
 * positions markers 1 to 3 for minor, major and total.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI.Extensions;

namespace meldefen.Regiments.Menu.GUI
{
public class VPThresholdController : MonoBehaviour
{
	public RectTransform vpBarParent;
	public RectTransform vpMarker1;
	public RectTransform vpMarker2;
	public RectTransform vpMarker3;

	public TextMeshProUGUI vpLevel1;
	public TextMeshProUGUI vpLevel2;
	public TextMeshProUGUI vpLevel3;

	public float barAdjustCoeff = 1.07f;
	public float barLimit = 250f;
	public int testMaxVPs = 1500;

	public void Init( int maxTotal , float totalFrac , float majorFrac , float minorFrac )
	{
		SetLevels( maxTotal, maxTotal * totalFrac, maxTotal * majorFrac, maxTotal * minorFrac, barAdjustCoeff );
	}

	void Test()
	{
		SetLevels( testMaxVPs, testMaxVPs * 1f, testMaxVPs * 0.7f, testMaxVPs * 0.5f, barAdjustCoeff );
	}

	void SetLevels( int maxTotal, float vp_Total, float vp_Major, float vp_Minor, float barAdjustCoeff )
	{
		vp_Total = Mathf.Floor( vp_Total );
		vp_Major = Mathf.Floor( vp_Major );
		vp_Minor = Mathf.Floor( vp_Minor );

		// The divisor is the larger of total+20 and maxTotal, multiplied by barAdjustCoeff, which
		// keeps the total marker short of the bar's end. With the Test values 1500, 1500, 1050 and
		// 750: max(1520, 1500) * 1.07 = 1626.4. That gives coefficients of about 0.461, 0.646 and
		// 0.922, so on a 500-wide bar the markers sit near 231, 323 and 461.
		float barAdjust = Mathf.Max( vp_Total + 20, maxTotal ) * barAdjustCoeff;
		float minorCoeff = vp_Minor / barAdjust;
		float majorCoeff = vp_Major / barAdjust;
		float totalCoeff = vp_Total / barAdjust;

		float max_Bar_Width = vpBarParent.rect.width;

		vpLevel1.text = vp_Minor.ToString();
		vpLevel2.text = vp_Major.ToString();
		vpLevel3.text = vp_Total.ToString();

		vpMarker1.anchoredPosition = vpMarker1.anchoredPosition.CopySetX( minorCoeff * max_Bar_Width );
		vpMarker2.anchoredPosition = vpMarker2.anchoredPosition.CopySetX( majorCoeff * max_Bar_Width );
		vpMarker3.anchoredPosition = vpMarker3.anchoredPosition.CopySetX( totalCoeff * max_Bar_Width );
	}
}
}
