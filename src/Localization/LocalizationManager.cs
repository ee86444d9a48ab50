/*
 * Loads the localization tables and turns string IDs into text in the chosen language. It is a
 * singleton reached through active and also runs in edit mode; enabling it reloads with the
 * language saved in PlayerPrefs. Loading builds fresh parsers, feeds the CSV assets to
 * LocTokenParser, then applies the language, which can raise LanguageChanged for subscribers such
 * as the replacer components. GetString passes each item through both parsers repeatedly until
 * neither changes it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using meldefen.Regiments;
using meldefen.Regiments.Settings;

namespace meldefen.Localization
{
    [ExecuteInEditMode]
    public class LocalizationManager : MonoBehaviour
    {
        public static LocalizationManager active
        {
            get { return instanceAccess.instance; }
        }
        protected static SingletonAccessor<LocalizationManager> instanceAccess = new SingletonAccessor<LocalizationManager>(false);

        /// <summary>
        /// Raised by SetLanguage with the new language. Subscribers re-read their text through
        /// GetString.
        /// </summary>
        public event System.Action<eLanguages> LanguageChanged;

        // Keys of languages in prepared string files
        private readonly List<string> Keys = new List<string>
        {
            "LS_EnglishUS",
            "LS_French",
            "LS_Italian",
            "LS_German",
            "LS_Spanish",
            "LS_Russian",
            "LS_Polish",
            "LS_Chinese",
            "LS_Portuguese",
            "LS_PortugueseBR",
            "LS_Czech"
        };

        /// <summary>
        /// Set once LoadLocalization has built and filled the parsers. GetString reloads while it
        /// is false.
        /// </summary>
        private bool parsersReady;
        private LocTokenParser locTokenParser;
        private KeyTokenParser keyTokenParser;

        public List<TextAsset> locAssets;
        public eLanguages currentLanguage{ get; protected set; }
        public bool isReady { get; protected set; }

        /// <summary>
        /// When true, the fixed list of CSV files under StreamingAssets is read instead of
        /// locAssets.
        /// </summary>
        public bool LOAD_FROM_STEAMINGASSETS = false;

        void OnEnable()
        {
            Reload(false);
        }

        private void Update()
        {
            // Debug shortcut Alt+L forces a reload, so LanguageChanged fires even when the
            // language is unchanged and every subscriber refreshes.
            if (GLOBALOVERRIDES.AreDebugActionsAllowed &&
                    (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt))
                )
            {
                if (Input.GetKeyDown(KeyCode.L))
                {
                    Reload(true);
                }
            }

        }

        //Load from setting manager last save
        public void Reload(bool force = false)
        {
            LoadLocalizationFromPrefs(force);
        }

        public void Reload(eLanguages language, bool force = false)
        {
            LoadLocalization(language, force);
        }

        private void LoadLocalizationFromPrefs(bool force = false)
        {
            // A missing preference gives 0, which is cast to the enum.
            eLanguages lang = (eLanguages)PlayerPrefs.GetInt(SettingsPrefKeys.Language_Language, 0);
            LoadLocalization(lang, force);
        }

        private void LoadLocalization(eLanguages language, bool force = false)
        {
            keyTokenParser = new KeyTokenParser();
            locTokenParser = new LocTokenParser();

            List<TextAsset> instAssets = new List<TextAsset>();
            if (LOAD_FROM_STEAMINGASSETS)
            {
                instAssets.Add(LoadFromFile("LocAsset_Articles.csv"));
                instAssets.Add(LoadFromFile("LocAsset_Campaign.csv"));
                instAssets.Add(LoadFromFile("LocAsset_Core.csv"));
                instAssets.Add(LoadFromFile("LocAsset_Descs.csv"));
                instAssets.Add(LoadFromFile("LocAsset_EventCards.csv"));
                instAssets.Add(LoadFromFile("LocAsset_Hints.csv"));
                instAssets.Add(LoadFromFile("LocAsset_Keys.csv"));
                instAssets.Add(LoadFromFile("LocAsset_OpLog.csv"));
                instAssets.Add(LoadFromFile("LocAsset_Tutorial.csv"));
                instAssets.Add(LoadFromFile("LocAsset_UnitFlavour.csv"));
                instAssets.Add(LoadFromFile("LocAsset_AddBatch4.csv"));
            }
            else
            {
                instAssets.AddRange(locAssets);
            }
            
            locTokenParser.ParseAssetsIntoDictionary(instAssets);
            // Set before the language is applied, because LanguageChanged handlers call GetString,
            // which would otherwise start another Reload. isReady only becomes true after the
            // event.
            parsersReady = true;
            TrySetLanguage(language, force);
            isReady = true;
        }

        public bool TrySetLanguage(eLanguages lang, bool force = false)
        {
            // Without force, choosing the current language does nothing. On a fresh instance,
            // currentLanguage holds the enum's default, so a saved language equal to it raises no
            // event on first load.
            if(force || currentLanguage != lang)
            {
                SetLanguage(lang);
            }
            return true;
        }

        private void SetLanguage(eLanguages lang)
        {
            currentLanguage = lang;
            PlayerPrefs.SetInt(SettingsPrefKeys.Language_Language, (int)currentLanguage);
            
            if(LanguageChanged != null)
                LanguageChanged(currentLanguage);
        }

        public static string GetFormatString(string item, params object[] replacements)
        {
            // Each replacement is converted with ToString and then localized itself, so a
            // replacement may be an ID. A null entry throws.
            string[] translated = replacements.Select(delegate (object r)
            {
                return LocalizationManager.GetString(r.ToString());
            }).ToArray();
            // With no replacements the text is returned unformatted, so braces in it never reach
            // String.Format.
            if (translated.Length == 0)
                return GetString(item);

            string f = GetString(item);
            return System.String.Format(f, translated);
        }

        /// <summary>
        /// Concatenates the formatted items in order. Items past the end of replacements get no
        /// arguments, and replacements must not be null. Each string[] is passed as the object[]
        /// argument list.
        /// </summary>
        public static string GetFormatString(string[] items, string[][] replacements)
        {
            string final = "";
            for (int i = 0; i < items.Length; i++)
            {
                if (replacements.Length > i)
                    final += LocalizationManager.GetFormatString(items[i], replacements[i]);
                else
                    final += LocalizationManager.GetFormatString(items[i], new object[0]);
            }
            return final;
        }

        public static string GetString(params string[] items)
        {
            //This was a Hack because initializing our first string to early broke things, its since been fixed but I am keeping this in to prevent odd bugs.
            if (!active.parsersReady)
                active.Reload();

            string final = "";
            if (items == null) return final;

            for (int i = 0; i < items.Length; i++)
            {
                string item = items[i];
                // Null and empty entries are skipped. The rest are joined with no separator, so
                // GetString("A", "B") yields the result for A followed by that for B.
                if (string.IsNullOrEmpty(item)) 
                    continue;

                final += active.ParseString(item);
            }

            return final;
        }

        private string ParseString(string item)
        {
            bool parsing;
            do
            {
                parsing = false;

                // Passes repeat until one pass in which neither parser reports a replacement.
                // Because || short-circuits, keyTokenParser runs in a pass only when
                // locTokenParser reported none.
                parsing = parsing || locTokenParser.TryParseString(ref item, currentLanguage); //LocToken will always do its thing... but...
                parsing = parsing || keyTokenParser.TryParseString(ref item);
            } while (parsing);

            return item;
        }

        public static List<string> GetLanguageKeys()
        {
            // Returns the manager's own list, not a copy.
            return active.Keys;
        }

        private TextAsset LoadFromFile(string a_FileName)
        {
            // File.ReadAllText below throws if the file is missing.
            string l_FilePath = Path.Combine(Application.streamingAssetsPath, a_FileName);

            // Read the file at a_FilePath
            string l_FileContents;
            l_FileContents = File.ReadAllText(l_FilePath);

            // Create a new TextAsset with the same name
            TextAsset l_Result;
            l_Result = new TextAsset(l_FileContents);
            l_Result.name = a_FileName;

            return l_Result;
        }

    }
}
