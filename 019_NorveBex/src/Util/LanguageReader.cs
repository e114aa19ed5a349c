/*
 * Works out the language name for the UI. It takes the OS user default UI culture or a subclass
 * override, reduces it to its two-letter language, maps that to one fixed regional culture, and
 * returns it with an underscore. The base override returns null, so the base class alone follows
 * the OS language.
 */
using System;
using System.Globalization;

namespace NorveBex.Util
{
    internal class LanguageReader
    {
        /// <summary>Returns null if derived class can't find a reasonable language
        /// Note that derived class shouldn't give abosulte value, it should calculate that by Win32 API itself.</summary>
        protected virtual CultureInfo ReadLanguageNameOverride() => null;

        protected string ReadLanguageName()
        {
            // The OS language is read first, even when an override will win.
            var los = new CultureInfo(RegLanguageReader.Kernel32API.GetUserDefaultUILanguage());
            var loc = ReadLanguageNameOverride();
            // A non-null override takes priority over the OS language.
            return SantilizeLanguageName(loc ?? los);
        }

        protected string SantilizeLanguageName(CultureInfo cultureInfo)
        {
            // Only the two-letter code picks the branch, so fr-CA and fr-FR both give fr-FR; the
            // full name is checked only for Portuguese and Chinese.
            var lang = cultureInfo.TwoLetterISOLanguageName.ToString();
            string outputLangName = null;

            switch (lang)
            {
                case "cs":
                    outputLangName = "cs-CZ";
                    break;
                case "da":
                    outputLangName = "da-DK";
                    break;
                case "de":
                    outputLangName = "de-DE";
                    break;
                case "el":
                    outputLangName = "el-GR";
                    break;
                case "en":
                    outputLangName = "en-US";
                    break;
                case "es":
                    outputLangName = "es-ES";
                    break;
                case "fi":
                    outputLangName = "fi-FI";
                    break;
                case "fr":
                    outputLangName = "fr-FR";
                    break;
                case "hu":
                    outputLangName = "hu-HU";
                    break;
                case "it":
                    outputLangName = "it-IT";
                    break;
                case "ja":
                    outputLangName = "ja-JP";
                    break;
                case "ko":
                    outputLangName = "ko-KR";
                    break;
                case "nb":
                    outputLangName = "nb-NO";
                    break;
                case "nl":
                    outputLangName = "nl-NL";
                    break;
                case "pl":
                    outputLangName = "pl-PL";
                    break;
                case "pt":
                    // Only exactly pt-BR keeps Brazil; any other Portuguese name, e.g. pt-AO,
                    // becomes pt-PT.
                    outputLangName = cultureInfo.Name == "pt-BR" ? "pt-BR" : "pt-PT";
                    break;
                case "ru":
                    outputLangName = "ru-RU";
                    break;
                case "sv":
                    outputLangName = "sv-SE";
                    break;
                case "th":
                    outputLangName = "th-TH";
                    break;
                case "tr":
                    outputLangName = "tr-TR";
                    break;
                case "zh":
                    // zh-CN and zh-SG give zh-CN; any other Chinese name, such as zh-HK or
                    // zh-Hans, gives zh-TW.
                    outputLangName = cultureInfo.Name.ToString() == "zh-CN" ? "zh-CN"
                     : cultureInfo.Name.ToString() == "zh-SG" ? "zh-CN" : "zh-TW";
                    break;
                default:
                    // Languages outside the list fall back to en-US.
                    outputLangName = "en-US";
                    break;
            }
            // The hyphen becomes an underscore, e.g. ja-JP returns "ja_JP", the form
            // LanguageLoader puts into its resource name.
            return outputLangName.Replace("-", "_");
        }

        public string GetSantializedLanugageName() => ReadLanguageName();
    }
}
