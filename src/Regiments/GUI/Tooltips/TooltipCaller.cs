/*
 * On hover, shows a fixed text in the shared button tooltip at the chosen pivot. Null or empty
 * text shows nothing, while hiding always runs.
 */
using UnityEngine.EventSystems;

namespace meldefen.Regiments.GUI.Tooltips
{
    public class TooltipCaller : TooltipCallerBase
    {
        public string text;
        public TooltipBase.eTooltipPivot pivot;

        public override void ShowPopUp()
        {
            if (text != null && text.Length > 0)
            {
                ButtonTooltip.instance.Show(text);
                ButtonTooltip.instance.SetPivot(pivot);
            }
        }

        public override void HidePopUp()
        {
            ButtonTooltip.instance.Hide();
        }
    }
}
