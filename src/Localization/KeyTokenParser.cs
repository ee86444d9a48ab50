/*
 * Replaces KEY_ tokens in localized text with decorated key names. The constructor fills a table
 * that maps each token to a function building its replacement. TryParseString finds each KEY_
 * occurrence, and ParseToken matches it against that table. The function runs only at that moment,
 * so hotkey entries read the controls settings fetched at the start of the same call. Some entries
 * return another KEY_ token instead of text, and the scan resolves that token on its next
 * iteration.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using meldefen.Regiments;
using meldefen.Regiments.Settings;

namespace meldefen.Localization
{
    public class KeyTokenParser
    {
        private const string keySignature = "KEY_";
        /// <summary>
        /// Maps each token to a function that builds its replacement. Entries are functions rather
        /// than strings, so entries reading controls see the settings current at each parse.
        /// </summary>
        private Dictionary<string, Func<string>> keyDictionary;
        /// <summary>
        /// Set at the start of each TryParseString call. The table's functions read it and run only
        /// inside that call.
        /// </summary>
        private ControlsSettings controls;
        private readonly char[] stopSymbols = { ' ', ',', '.', ';', ':', '?', '!', '-', '(', ')', '<', '>', '[', ']' };
        private string keyColorStr;

        public KeyTokenParser()
        {
            // Hex form of the RGB color (1, 0.9, 0.1). Decor uses it to color every key label.
            keyColorStr = ColorExtensions.ToHex(new Color(1, 0.9f, 0.1f));

            keyDictionary = new Dictionary<string, Func<string>>();
            //#TEST
            keyDictionary.Add("KEY_TEST", () => Decor("Test Key"));
            //KEYS
            keyDictionary.Add("KEY_LMB", () => Decor("LS_Key_LMB"));
            keyDictionary.Add("KEY_RMB", () => Decor("LS_Key_RMB"));
            keyDictionary.Add("KEY_MMB", () => Decor("LS_Key_MMB"));
            keyDictionary.Add("KEY_Wheel", () => Decor("LS_Key_Wheel"));
            keyDictionary.Add("KEY_Shift", () => Decor("Shift"));
            keyDictionary.Add("KEY_Ctrl", () => Decor("Ctrl"));
            keyDictionary.Add("KEY_Alt", () => Decor("Alt"));

            keyDictionary.Add("KEY_CamControls_Fwd", () => Decor(controls.Hotkey_CamForward));
            keyDictionary.Add("KEY_CamControls_Back", () => Decor(controls.Hotkey_CamBackward));
            keyDictionary.Add("KEY_CamControls_Left", () => Decor(controls.Hotkey_CamLeft));
            keyDictionary.Add("KEY_CamControls_Right", () => Decor(controls.Hotkey_CamRight));
            keyDictionary.Add("KEY_CamControls_Up", () => Decor(controls.Hotkey_CamUp));
            keyDictionary.Add("KEY_CamControls_Down", () => Decor(controls.Hotkey_CamDown));
            // Returns a bare token instead of text. TryParseString finds it on its next pass and
            // replaces it with the decorated mouse label.
            keyDictionary.Add("KEY_CamControls_HoldMove", () => "KEY_MMB");
            keyDictionary.Add("KEY_CamControls_HoldRotate_Key", () => Decor(controls.Hotkey_CamRotation));
            // When the second rotate key is the middle mouse button, this defers to KEY_MMB so it
            // gets the mouse label. Otherwise it shows the KeyCode name.
            keyDictionary.Add("KEY_CamControls_HoldRotate_Mouse", () => (controls.Hotkey_CamRotation2 == KeyCode.Mouse2) ? "KEY_MMB" : Decor(controls.Hotkey_CamRotation2));
            keyDictionary.Add("KEY_CamControls_ZoomScroll", () => "KEY_Wheel");

            keyDictionary.Add("KEY_ModeAlt", () => Decor(controls.Hotkey_AltMod));
            keyDictionary.Add("KEY_Hotkey_Reverse", () => Decor(controls.Hotkey_Reverse));
            keyDictionary.Add("KEY_Hotkey_FastMove", () => Decor(controls.Hotkey_FastMove));
            keyDictionary.Add("KEY_Hotkey_Retreat", () => Decor(controls.Hotkey_Retreat));
            keyDictionary.Add("KEY_Hotkey_Attack", () => Decor(controls.Hotkey_Attack));
            keyDictionary.Add("KEY_Hotkey_Rotate", () => Decor(controls.Hotkey_Rotate));
            keyDictionary.Add("KEY_Hotkey_LOSTool", () => Decor(controls.Hotkey_LOSTool));
            keyDictionary.Add("KEY_Hotkey_ArtyAttack", () => Decor(controls.Hotkey_ArtyAttack));
            keyDictionary.Add("KEY_Hotkey_ChangeMode", () => Decor(controls.Hotkey_SwitchMode));
            keyDictionary.Add("KEY_Hotkey_ChangeFiringMode", () => Decor(controls.Hotkey_FireMode));
            keyDictionary.Add("KEY_Hotkey_Stop", () => Decor(controls.Hotkey_Stop));
            keyDictionary.Add("KEY_Hotkey_Pause", () => Decor(controls.Hotkey_Pause));
            keyDictionary.Add("KEY_ControlGroups", () => Decor("Ctrl + 1,2...9"));
        }

        public bool TryParseString(ref string item)
        {
            controls = SettingsManager.active.controlsSettings;

            int offset = 0;
            bool replaced = false;
            // offset is not advanced after a replacement, so the search resumes at the same
            // position. A replacement that is itself a token, such as KEY_MMB, is therefore
            // resolved next.
            while ((offset = item.IndexOf(keySignature, offset)) != -1)
            {
                Func<string> locString = null;
                string locToken = null;
                // A KEY_ with no matching table entry ends the scan. Tokens further along stay as
                // they are, and the flag keeps its current value.
                if (ParseToken(ref item, offset, out locString, out locToken) == false)
                    break;

                string newString = locString();

                // A function yielding "----" or an empty string leaves the token in place and
                // stops the scan. The call then returns false, even if earlier tokens were
                // replaced.
                if (newString == "----" || newString.Length == 0)
                {
                    newString = locToken;
                    item = item.Replace(locToken, newString);
                    replaced = false;
                    break;
                }
                else
                {
                    // Replace swaps every occurrence of the token in the string, not only the one
                    // at offset.
                    item = item.Replace(locToken, newString);
                    replaced = true;
                }
            }

            return replaced;
        }

        private string Decor(string str)
        {
            // Wraps the text with SqrBrkts, then colors it with keyColorStr.
            return str.SqrBrkts().TagColor(keyColorStr);
        }
        private string Decor(KeyCode keyCode)
        {
            // Uses the enum name, so KeyCode.Space gives "Space".
            return Decor(keyCode.ToString());
        }

        /// <summary>
        /// Grows a candidate one character at a time from just after the prefix and stops at the
        /// first candidate found in the table, so the shortest matching key wins. For "Hold
        /// KEY_Shift" with tokenStart 5, it tries KEY_S, KEY_Sh and so on up to KEY_Shift. Returns
        /// false if the end of item comes first; item is only read.
        /// </summary>
        private bool ParseToken(ref string item, int tokenStart, out Func<string> locString, out string locToken)
        {
            locToken = keySignature;
            locString = null;
            int offset = tokenStart + keySignature.Length;
            while (offset < item.Length)
            {
                locToken += item.Substring(offset, 1);
                if (keyDictionary.TryGetValue(locToken, out locString))
                    return true;

                offset++;
            }

            // The Key was not found
            return false;
        }
    }
    
}
