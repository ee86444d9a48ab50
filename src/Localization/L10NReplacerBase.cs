/*
 * Base for components that refresh their text on language changes. Enabling applies the current
 * language at once and subscribes; disabling unsubscribes. Subclasses that override these methods
 * must call the base.
 */
using UnityEngine;
using meldefen.Regiments;

namespace meldefen.Localization
{
    public abstract class L10NReplacerBase : MonoBehaviour
    {
        protected abstract void LanguageChangedHandler(eLanguages lang);

        protected virtual void OnEnable()
        {
            LanguageChangedHandler(LocalizationManager.active.currentLanguage);
            LocalizationManager.active.LanguageChanged += LanguageChangedHandler;
        }
        protected virtual void OnDisable()
        {
            LocalizationManager.active.LanguageChanged -= LanguageChangedHandler;
        }



        /// <summary>
        /// Reapplies the current language without waiting for an event.
        /// </summary>
        public void ForceUpdate()
        {
            LanguageChangedHandler(LocalizationManager.active.currentLanguage);
        }

    }
}
