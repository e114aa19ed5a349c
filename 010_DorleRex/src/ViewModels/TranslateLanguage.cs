/*
 * Translation languages with the same Description and Generic culture code pairs as
 * SubtitleLanguage but no Auto member. Every value is one less than its SubtitleLanguage
 * counterpart. For example, Chinese is 20 here and 21 there, so converting between the two needs
 * the Generic code or the name, not a plain cast.
 */
using DorleRex.Helper;
using System.ComponentModel;

namespace DorleRex.ViewModels
{
    public enum TranslateLanguage
    {
        /// <summary>
        /// Czech takes 0 because there is no Auto, so default(TranslateLanguage) is Czech rather
        /// than an automatic choice.
        /// </summary>
        [Description("Česky")]
        [Generic("cs-CZ")]
        Czech = 0,

        [Description("Dansk")]
        [Generic("da-DK")]
        Danish = 1,

        [Description("Deutsch")]
        [Generic("de-DE")]
        German = 2,

        [Description("Ελληνικά")]
        [Generic("el-GR")]
        Greek = 3,

        [Description("English")]
        [Generic("en-US")]
        English = 4,

        [Description("Español")]
        [Generic("es-ES")]
        Spanish = 5,

        [Description("Français")]
        [Generic("fr-FR")]
        French = 6,

        [Description("Italiano")]
        [Generic("it-IT")]
        Italian = 7,

        [Description("Magyar")]
        [Generic("hu-HU")]
        Hungarian = 8,

        [Description("Norsk")]
        [Generic("no-NO")]
        Norwegian = 9,

        [Description("Nederlands")]
        [Generic("nl-NL")]
        Dutch = 10,

        [Description("Polski")]
        [Generic("pl-PL")]
        Polish = 11,

        [Description("Português")]
        [Generic("pt-PT")]
        Portuguese = 12,

        [Description("Русский")]
        [Generic("ru-RU")]
        Russian = 13,

        [Description("Suomalainen")]
        [Generic("fi-FI")]
        Finnish = 14,

        [Description("Svenska")]
        [Generic("sv-SE")]
        Swedish = 15,

        [Description("Türkçe")]
        [Generic("tr-TR")]
        Turkish = 16,

        [Description("日本語")]
        [Generic("ja-JP")]
        Japanese = 17,

        [Description("한국어")]
        [Generic("ko-KR")]
        Korean = 18,

        [Description("ภาษาไทย")]
        [Generic("th-TH")]
        Thai = 19,

        /// <summary>
        /// Chinese is the last member at 20, giving 21 members in all.
        /// </summary>
        [Description("中文")]
        [Generic("zh-CN")]
        Chinese = 20,     
    }
}
