/*
 * Sizes one side's victory bar as a fraction of the width captured at scene set-up. The bar is
 * anchored to startEdge and tinted with the side colour.
 */
using meldefen.Regiments.GameModes;
using meldefen.Regiments.Zones;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.PlayerGUI
{
    public class VictoryBar : SceneBehaviour
    {
        public eSides side;
        public RectTransform barTr;
        public Image barImg;
        float width;
        public RectTransform.Edge startEdge;

        protected override void OnSceneSetUp()
        {
            base.OnSceneSetUp();

            width = Mathf.Abs(barTr.rect.width);
            barImg.color = side.SideToColor();
        }

        public void SetValue(float value01)
        {
            // For example, width 200 and value 0.25 give 50, while value 0 gives the 0.01 minimum
            // instead of zero.
            var barWidth = Mathf.Max(0.01f, width * value01);
            barTr.SetInsetAndSizeFromParentEdge(startEdge, 0, barWidth);
        }
    }
}
