/*
 * Abstract base for option rows, giving each a label localization replacer and a tooltip replacer;
 * SetPopUpHint points the tooltip at a new localization ID.
 */
using meldefen.Localization;
using UnityEngine;

namespace meldefen.Regiments.Menu.GUI
{
    public abstract class OptionElementBase : MonoBehaviour
    {
        [SerializeField]
        protected L10NTextReplacer locTR;
        [SerializeField]
        protected L10NTooltipReplacer tooltipTR;


        public void SetPopUpHint(string locID)
        {
            tooltipTR.SetID(locID);
        }
    }
}
