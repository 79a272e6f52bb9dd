/*
 * Maps Unity system languages to two-letter uppercase codes through a static table. Languages
 * missing from the table fall back to "EN". GamesMenu lowercases the result for its request URL.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Alvario.Languages
{

	public class LanguageHelper : object
	{
        /// <summary>
        /// Several keys share a code: English and Unknown both give "EN", and Chinese,
        /// ChineseSimplified and ChineseTraditional all give "ZH".
        /// </summary>
        private static readonly Dictionary<SystemLanguage, string> Languages = new Dictionary<SystemLanguage, string>
        {
            {SystemLanguage.Afrikaans, "AF"},
            {SystemLanguage.Arabic, "AR"},
            {SystemLanguage.Basque, "EU"},
            {SystemLanguage.Belarusian, "BY"},
            {SystemLanguage.Bulgarian, "BG"},
            {SystemLanguage.Catalan, "CA"},
            {SystemLanguage.Chinese, "ZH"},
            {SystemLanguage.Czech, "CS"},
            {SystemLanguage.Danish, "DA"},
            {SystemLanguage.Dutch, "NL"},
            {SystemLanguage.English, "EN"},
            {SystemLanguage.Estonian, "ET"},
            {SystemLanguage.Faroese, "FO"},
            {SystemLanguage.Finnish, "FI"},
            {SystemLanguage.French, "FR"},
            {SystemLanguage.German, "DE"},
            {SystemLanguage.Greek, "EL"},
            {SystemLanguage.Hebrew, "IW"},
            {SystemLanguage.Hungarian, "HU"},
            {SystemLanguage.Icelandic, "IS"},
            {SystemLanguage.Indonesian, "IN"},
            {SystemLanguage.Italian, "IT"},
            {SystemLanguage.Japanese, "JA"},
            {SystemLanguage.Korean, "KO"},
            {SystemLanguage.Latvian, "LV"},
            {SystemLanguage.Lithuanian, "LT"},
            {SystemLanguage.Norwegian, "NO"},
            {SystemLanguage.Polish, "PL"},
            {SystemLanguage.Portuguese, "PT"},
            {SystemLanguage.Romanian, "RO"},
            {SystemLanguage.Russian, "RU"},
            {SystemLanguage.SerboCroatian, "HR"},
            {SystemLanguage.Slovak, "SK"},
            {SystemLanguage.Slovenian, "SL"},
            {SystemLanguage.Spanish, "ES"},
            {SystemLanguage.Swedish, "SV"},
            {SystemLanguage.Thai, "TH"},
            {SystemLanguage.Turkish, "TR"},
            {SystemLanguage.Ukrainian, "UK"},
            {SystemLanguage.Unknown, "EN"},
            {SystemLanguage.Vietnamese, "VI"},
            {SystemLanguage.ChineseSimplified, "ZH"},
            {SystemLanguage.ChineseTraditional, "ZH"}
        };

        public static string GetLanguageCode(SystemLanguage language)
        {
            // Falls back to "EN" for any SystemLanguage value without an entry, for example one
            // added to the enum later.
            return Languages.ContainsKey(language) ? Languages[language] : "EN";
        }

        public static ICollection<SystemLanguage> GetAvailableLanguages()
        {
            // Returns a live view of the static dictionary's keys, not a copy.
            return Languages.Keys;
        }

	    public static ICollection<string> GetAvailableLanguageCodes()
	    {
            // Duplicates are kept: "EN" appears twice and "ZH" three times, so callers wanting
            // distinct codes must filter.
            return Languages.Values;
	    }
    }
}
