/*
 * Subtitle recognition languages, each tagged with a native-language Description and a Generic
 * culture code in language-REGION form. Auto uses a localizable key instead of a Description.
 * Values are set explicitly, so inserting a member does not shift the others. The numbers are
 * offset by one from TranslateLanguage because Auto takes 0 here: English is 5 here and 4 there,
 * so casting one enum's number to the other picks the wrong language.
 */
using DorleRex.Helper;
using System.ComponentModel;

namespace DorleRex.ViewModels
{
    public enum SubtitleLanguage
    {
        /// <summary>
        /// Auto's Generic value is the plain word auto rather than a culture code.
        /// </summary>
        [LocalizableDescription("IDS_AUTO")]
        [Generic("auto")]
        Auto = 0,

        [Description("Česky")]
        [Generic("cs-CZ")]
        Czech = 1, 

        [Description("Dansk")]
        [Generic("da-DK")]
        Danish = 2, 

        [Description("Deutsch")]
        [Generic("de-DE")]
        German = 3,

        [Description("Ελληνικά")]
        [Generic("el-GR")]
        Greek = 4,

        [Description("English")]
        [Generic("en-US")]
        English = 5, 

        [Description("Español")]
        [Generic("es-ES")]
        Spanish = 6, 

        [Description("Français")]
        [Generic("fr-FR")]
        French = 7, 

        [Description("Italiano")]
        [Generic("it-IT")]
        Italian = 8, 

        [Description("Magyar")]
        [Generic("hu-HU")]
        Hungarian = 9, 

        [Description("Norsk")]
        [Generic("no-NO")]
        Norwegian = 10,

        [Description("Nederlands")]
        [Generic("nl-NL")]
        Dutch = 11, 

        [Description("Polski")]
        [Generic("pl-PL")]
        Polish = 12,

        [Description("Português")]
        [Generic("pt-PT")]
        Portuguese = 13, 

        [Description("Русский")]
        [Generic("ru-RU")]
        Russian = 14, 

        [Description("Suomalainen")]
        [Generic("fi-FI")]
        Finnish = 15,

        [Description("Svenska")]
        [Generic("sv-SE")]
        Swedish = 16, 

        [Description("Türkçe")]
        [Generic("tr-TR")]
        Turkish = 17,


        [Description("日本語")]
        [Generic("ja-JP")]
        Japanese = 18,

        [Description("한국어")]
        [Generic("ko-KR")]
        Korean = 19,  

        [Description("ภาษาไทย")]
        [Generic("th-TH")]
        Thai = 20, 

        [Description("中文")]
        [Generic("zh-CN")]
        Chinese = 21, 

    }
}
