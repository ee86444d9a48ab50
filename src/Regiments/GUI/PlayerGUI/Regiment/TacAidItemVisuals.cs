/*
 * Holds the parts of a tactical aid item: the name, counter text, icon and tooltip. Show and Hide
 * switch the item body, the name object and the tooltip together. The two objects go through
 * SetActiveLazy, and the tooltip through its enabled flag.
 */
using meldefen.Localization;
using meldefen.Regiments.GUI.Tooltips;

using TMPro;

using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.PlayerGUI.Regiment
{
    public class TacAidItemVisuals : MonoBehaviour
    {
        public L10NTextReplacer nameText;

        public TextMeshProUGUI counterText;

        public Image icon;

        public TacAidTooltipCaller toolTip;

        public GameObject mainItemObject;

        public GameObject nameObject;

        //---

        public void Show()
        {
            mainItemObject.SetActiveLazy(true);

            nameObject.SetActiveLazy(true);

            toolTip.enabled = true;
        }

        public void Hide()
        {
            mainItemObject.SetActiveLazy(false);

            nameObject.SetActiveLazy(false);

            toolTip.enabled = false;
        }
    }
}
