/*
 * Loads localization rows from CSV text assets into an in-memory table keyed by identifier, then
 * rewrites strings by swapping each signature-prefixed token for that row's text in the requested
 * language. ParseAssetsIntoDictionary must run before TryParseString; until then the table is
 * empty and GetLocString turns every token into its err_ form. LocRecord holds one row, and LocMap
 * binds its fields to the CSV header names.
 */
using meldefen.Regiments;
using CsvHelper;
using CsvHelper.Configuration;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace meldefen.Localization
{
    public class LocTokenParser
    {
        /// <summary> Signature that declares that string is token. ex. "LS_REGIMENTS_117"</summary>
        const string locSignature = "LS_";
        /// <summary>
        /// A token ends at the first of these characters after the signature, or at the end of the
        /// string; unlisted characters such as tabs or a carriage return stay part of the token.
        /// </summary>
        readonly char[] stopSymbols = { ' ', ',', '.', ';', ':', '?', '!', '(', ')', '<', '>', '[', ']', '\n' };
        /// <summary>
        /// A cell holding exactly this text counts as untranslated in TryParseString, the same as
        /// an empty cell.
        /// </summary>
        public const string unsetString = "----";

        LocalizationManager manager;
        Dictionary<string, LocRecord> dictionary;

        public LocTokenParser()
        {
            manager = LocalizationManager.active;
            dictionary = new Dictionary<string, LocRecord>();
        }

        /// <summary> Remaps Identifier to Localization Dictionary </summary>
        public void ParseAssetsIntoDictionary(List<TextAsset> assets)
        {
            // Parse CSV
            // Add Each Record Into Dictionary
            foreach (TextAsset asset in assets)
            {
                // Only BadDataException is caught, logged with the asset name and raw row, and
                // rethrown, so one bad asset stops the loading of every asset after it.
                try
                {
                    using (StringReader reader = new StringReader(asset.ToString()))
                    {
                        using (CsvReader csv = new CsvReader(reader))
                        {
                            // The first row must be the header, because LocMap matches columns by
                            // name and not by position.
                            csv.Configuration.HasHeaderRecord = true;
                            csv.Configuration.Delimiter = ",";
                            csv.Configuration.RegisterClassMap<LocMap>();
                            // GetRecords yields lazily, so rows are parsed inside the loop below
                            // while both readers are still open.
                            var records = csv.GetRecords<LocRecord>();

                            foreach (var r in records)
                            {
                                if (r.identifier.IsNullOrEmpty())
                                    continue;

                                // Add throws ArgumentException when an identifier repeats, within
                                // one asset or across assets, and the handler below does not catch
                                // it.
                                dictionary.Add(r.identifier, r);
                            }
                        }
                    }
                }
                catch (BadDataException baddata)
                {
                    Debug.LogError("Bad CSV Data. File: " + asset.name + " Row: " + baddata.ReadingContext.RawRow);
                    throw baddata;
                }
            }
        }

        /// <summary> Scan a string and convert valid locs into localized strings</summary>
        public bool TryParseString(ref string item, eLanguages language)
        {
            // The result reflects only the last pass: it is false when no signature is found or a
            // lookup came back unset, even if earlier tokens were already replaced.
            int sigIndex = 0;

            bool success = false;

            while ((sigIndex = item.IndexOf(locSignature, sigIndex)) != -1)
            {
                // For "Hello LS_A, world" the signature is at 6 and the comma at 10, so wordLen is
                // 4 and the token is "LS_A".
                int stopIndex = item.IndexOfAny(stopSymbols, sigIndex);
                stopIndex = (stopIndex == -1) ? item.Length : stopIndex;
                int wordLen = (stopIndex - sigIndex);

                string locToken = item.Substring(sigIndex, wordLen);
                // An identifier missing from the table comes back as its err_ form, which is
                // neither empty nor unset, so it is substituted and counts as success.
                string outItem = GetLocString(locToken, language);

                // NOTE default to EN for cs11 loc values.
                //      Because before CHANGES_TO_POST_CS11 i18n was not finished
                //      and only supported Russian and English. So we can replace
                //      the token with an english string for all of the 10 other
                //      supported languages if we are in CS11
                if (GLOBALOVERRIDES.LOC_DEFAULT_TO_EN)
                {
                    if (outItem == unsetString || outItem.Length == 0)
                    {
                        outItem = GetLocString(locToken, eLanguages.English);
                    }
                }

                // An unset or empty translation leaves this token in place and ends the scan, so
                // tokens after it stay untranslated.
                if (outItem == unsetString || outItem.Length == 0)
                {
                    outItem = locToken;
                    item = item.Replace(locToken, outItem);
                    success = false;
                    break;
                }

                // Only the occurrence found at sigIndex is replaced; later occurrences are found
                // by following passes.
                item = item.Substring(0, sigIndex) + outItem + item.Substring(stopIndex);
                success = true;
            }

            return success;
        }

        string GetLocString(string locToken, eLanguages language)
        {
            // The lookup uses the whole token with its signature, so identifiers in the CSV must
            // carry the signature too.
            if (!dictionary.TryGetValue(locToken, out var locRecord))
            {
                // key not present
                return locToken.Replace(locSignature, "err_");
            }

            // Adding a language needs a case here, a LocRecord field and a LocMap column; any
            // language without a case throws.
            switch (language)
            {
                case eLanguages.English: return locRecord.text_en;
                case eLanguages.Russian: return locRecord.text_rus;
                case eLanguages.German: return locRecord.text_ger;
                case eLanguages.French: return locRecord.text_fre;
                case eLanguages.Italian: return locRecord.text_ita;
                case eLanguages.Spainish_EU: return locRecord.text_spa;
                case eLanguages.Polish: return locRecord.text_pol;
                case eLanguages.Chinese: return locRecord.text_chi;
                case eLanguages.Portuguese: return locRecord.text_por;
                case eLanguages.PortugueseBR: return locRecord.text_por_br;
                case eLanguages.Czech: return locRecord.text_cz;
                default: throw new ArgumentException("language");
            }
        }

        public class LocRecord
        {
            public string identifier;
            public string text_en;
            public string text_rus;
            public string text_fre;
            public string text_ger;
            public string text_ita;
            public string text_spa;
            public string text_pol;
            public string text_chi;
            public string text_por;
            public string text_por_br;
            public string text_cz;
        }
        /// <summary>
        /// Renaming a CSV header requires changing the matching Name here.
        /// </summary>
        class LocMap : ClassMap<LocRecord>
        {
            public LocMap()
            {
                Map(m => m.identifier).Name("Identifier");
                Map(m => m.text_en).Name("en");
                Map(m => m.text_rus).Name("rus");
                Map(m => m.text_fre).Name("fre");
                Map(m => m.text_ger).Name("ger");
                Map(m => m.text_ita).Name("ita");
                Map(m => m.text_spa).Name("spa");
                Map(m => m.text_pol).Name("pol");
                Map(m => m.text_chi).Name("chi");
                Map(m => m.text_por).Name("por");
                Map(m => m.text_por_br).Name("por-br");
                Map(m => m.text_cz).Name("cz");
            }
        }
    }
}
