/*
 * Fills a TMP dropdown with localized option texts and retranslates them when the language
 * changes. The set methods store the ID list and rebuild all options. The handler inherited from
 * the base class then rewrites each option's text by index and refreshes the shown label.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using meldefen.Regiments;

namespace meldefen.Localization
{
    public class L10NDropdownReplacer : L10NReplacerBase
    {

        [SerializeField]
        private TMP_Dropdown dropdown;
        //locIDs default names
        private List<string> optionsLocIDs;


        void Awake()
        {
            // Falls back to a dropdown on the same GameObject when none was assigned in the
            // inspector.
            if (dropdown == null)
            {
                dropdown = GetComponent<TMP_Dropdown>();
            }
        }
        public void SetOptionsLocIDs(List<string> locIDs)
        {
            // Keeps the caller's list itself, so later changes to that list show up on the next
            // language change.
            optionsLocIDs = locIDs;
            List<string> newOptions = new List<string>();

            for (int n = 0; n < optionsLocIDs.Count; n++)
            {
                string textTranslated = LocalizationManager.GetString(optionsLocIDs[n]);
                newOptions.Add(textTranslated);
            }
            dropdown.ClearOptions();
            dropdown.AddOptions(newOptions);
        }

        public void SetOptionsLocIDs(List<string> locIDs, List<Sprite> sprites)
        {
            optionsLocIDs = locIDs;
            var options = new List<TMP_Dropdown.OptionData>();
            
            for (int n = 0; n < optionsLocIDs.Count; n++)
            {
                string text = LocalizationManager.GetString(optionsLocIDs[n]);
                // sprites needs at least as many entries as locIDs, or this index throws.
                var sprite = sprites[n];
                options.Add(new TMP_Dropdown.OptionData(text, sprite));
            }
            dropdown.ClearOptions();
            dropdown.AddOptions(options);
        }


        protected override void LanguageChangedHandler(eLanguages lang)
        {
            // The base class calls this on enable, which can happen before any IDs are set.
            if (optionsLocIDs == null) return;

            UpdateStrings();
        }

        private void UpdateStrings()
        {
            for (int n = 0; n < dropdown.options.Count; n++)
            {
                // Each option's index is also its index into optionsLocIDs, so options must not
                // outnumber the stored IDs.
                dropdown.options[n].text = LocalizationManager.GetString(optionsLocIDs[n]);
            }
            dropdown.RefreshShownValue();
        }


    }
}
