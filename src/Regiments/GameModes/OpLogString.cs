/*
 * Holds a localization key with optional replacement values and turns them into display text when
 * ToString is called.
 */
using System;
using meldefen.Localization;
using UnityEngine;


namespace meldefen.Regiments.GameModes
{
    [Serializable]
    public class OpLogString
    {
        public string locId;
        public string[] replacements;

        public OpLogString(string locId, string[] replacements = null) {
            this.locId = locId;
            this.replacements = replacements;
        }

        public override string ToString(){
            // A null or empty replacements array gives the plain localized string, and any other
            // array goes through the format lookup.
            if (replacements.IsNullOrEmpty())
                return LocalizationManager.GetString(locId);
            else
                return LocalizationManager.GetFormatString(locId, replacements);
        }
    }
}
