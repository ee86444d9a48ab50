using UnityEngine;

namespace meldefen.Localization
{
    /// <summary>
    /// Holds a translated string that re-translates itself whenever the language changes.
    /// </summary>
    public class L10NString
    {
        public string locStr { get; protected set; }
        //Original Strings
        public string[] items;
        public string[][] replacements;

        public L10NString(params string[] items)
            : this(items, null) { }

        public L10NString(string[] items, string[][] replacements)
        {
            this.items = items;
            this.replacements = replacements;
            if(replacements != null)
            {
                // Each replacements entry pairs with the item at the same index, so there may be
                // fewer but not more.
                if(replacements.Length > items.Length)
                    throw new UnityException($"L10NString Exception: Replacement count {replacements.Length} > Items count {items.Length}");
            }

            // If the manager is not ready yet, locStr stays null until the first language change
            // event.
            if (LocalizationManager.active.isReady)
                UpdateString();

            // The event keeps a reference to this object, so the finalizer cannot run while
            // subscribed.
            LocalizationManager.active.LanguageChanged += LanguageChangedHandler;
        }

        ~L10NString()
        {
            // The manager may be gone first when both are collected together (an unloaded world).
            if (LocalizationManager.active != null)
                LocalizationManager.active.LanguageChanged -= LanguageChangedHandler;
        }

        void UpdateString()
        {
            if (replacements == null)
                this.locStr = LocalizationManager.GetString(items);
            else
                this.locStr = LocalizationManager.GetFormatString(items, replacements);
        }

        private void LanguageChangedHandler(eLanguages lang)
        {
            UpdateString();
        }
    }    
}
