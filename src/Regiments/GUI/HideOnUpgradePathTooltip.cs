/*
 * Fades a group out over 0.15 seconds whenever the active UpgradePathTooltip is shown and back in
 * when it hides; the tooltip must already be available when Start subscribes.
 */
using meldefen.Regiments.GUI.Tooltips;
using UnityEngine;
using meldefen.Fadeables;

namespace meldefen.Regiments.GUI
{
    public class HideOnUpgradePathTooltip : MonoBehaviour
    {

        public FadeGroup fadeGroup;

        void Start()
        {
            UpgradePathTooltip.active.OnShow += PopUpShowHandler;
            UpgradePathTooltip.active.OnHide += PopUpHideHandler;
        }

        private void PopUpShowHandler()
        {
            fadeGroup.FadeOut(0.15f);
        }

        private void PopUpHideHandler()
        {
            fadeGroup.FadeIn(0.15f);
        }
    }
}
