/*
 * Sets the text of a TooltipCaller on the same GameObject from one localization ID. This happens
 * at Start, on enable, on language change and whenever SetID is called.
 */
using UnityEngine;
using meldefen.Regiments;
using meldefen.Regiments.GUI.Tooltips;

namespace meldefen.Localization
{
    public class L10NTooltipReplacer : L10NReplacerBase
    {
        [SerializeField]
        private string identifier = "";

        TooltipCaller _tooltip;
        TooltipCaller tooltip
        {
            get
            {
                if (_tooltip == null)
                {
                    _tooltip = GetComponent<TooltipCaller>();
                }
                return _tooltip;
            }
        }

        void Start() { UpdateText(); }

        public void SetID(string locID)
        {
            this.identifier = locID;
            UpdateText();
        }

        protected override void LanguageChangedHandler(eLanguages lang)
        {
            UpdateText();
        }

        void UpdateText()
        {
            // An empty ID leaves the tooltip's current text untouched.
            if (identifier.Length == 0)
                return;

            tooltip.text = LocalizationManager.GetString(identifier);
        }
    }
}
