/*
 * Puts localized text into a TextMeshProUGUI on the same GameObject. The IDs and optional per-item
 * replacements come from the inspector or from SetID. UpdateText reruns at Start, on enable, on
 * language change and after every SetID.
 */
using UnityEngine;
using TMPro;
using meldefen.Regiments;

namespace meldefen.Localization
{
    public class L10NTextReplacer : L10NReplacerBase
    {
        [SerializeField]
        private string[] strings;
        
        [SerializeField]
        private string[][] replacements;

        TextMeshProUGUI _text;
        public TextMeshProUGUI text
        {
            get
            {
                // Looked up on first use, then cached.
                if (_text == null)
                {
                    _text = GetComponent<TextMeshProUGUI>();
                }
                return _text;
            }
        }

        void Start() { UpdateText(); }

        public void SetID(params string[] strings)
        {
            SetID(strings, null);
        }

        public void SetID(string str, string[] replacements)
        {
            SetID(str.AsArray(), replacements.AsArray());
        }

        public void SetID(string[] strings, string[][] replacements)
        {
            this.strings = strings;
            this.replacements = replacements;
            UpdateText();
        }

        protected override void LanguageChangedHandler(eLanguages lang)
        {
            UpdateText();
        }

        void UpdateText()
        {
            // Without replacements, the IDs are localized and joined. With them, each item is
            // formatted using its own replacement list.
            if (replacements == null)
                text.text = LocalizationManager.GetString(strings);
            else
                text.text = LocalizationManager.GetFormatString(strings, replacements);
        }
    }
}
