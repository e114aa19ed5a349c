/*
 * Starts the WPF application. Main maps both the formatting culture and the UI culture onto one
 * that has shipped resources and assigns them to the current thread. Only then does it create and
 * run App, returning its exit code. The App constructor also registers a Collapsed visibility
 * value under a fixed key for XAML to reference.
 */
using System;
using System.Globalization;
using System.Threading;

namespace UpgradeInfo
{
    public partial class App
    {
        public App()
        {
            this.InitializeComponent();

            // to allow a XAML control to hide itself if the Windows accessibility flag is not set
            this.Resources.Add("CollapsedInNonHighContrast", System.Windows.Visibility.Collapsed);
        }

        /// <summary>
        /// Exact names are matched case-insensitively through invariant upper-casing, and zh-HK is
        /// redirected to zh-TW. Any other name is resolved through its parent culture. For example,
        /// fr-CA is not listed, its parent is fr, and so the result is fr-FR.
        /// </summary>
        private static CultureInfo GetEffectiveCultureInfo(CultureInfo cultureInfo)
        {
            // thread culture (same as Culture) and Windows culture (same as UICulture) could be different.
            // we have resource projects for cs-cz,da-dk,de-de,el-gr,en-us,es-es,fi-fi,fr-fr,
            // hu-hu,it-it,ja-jp,ko-kr,nb-no,nl-nl,pl-pl,pt-br,pt-pt,ru-ru,sv-se,th-th,tr-tr,zh-cn,zh-tw
            switch (cultureInfo.Name.ToUpperInvariant())
            {
                case "CS-CZ":
                case "DA-DK":
                case "DE-DE":
                case "EL-GR":
                case "EN-US":
                case "ES-ES":
                case "FI-FI":
                case "FR-FR":
                case "HU-HU":
                case "IT-IT":
                case "JA-JP":
                case "KO-KR":
                case "NB-NO":
                case "NL-NL":
                case "PL-PL":
                case "PT-BR":
                case "PT-PT":
                case "RU-RU":
                case "SV-SE":
                case "TH-TH":
                case "TR-TR":
                case "ZH-CN":
                case "ZH-TW":
                    // supported cultures are returned directly
                    return cultureInfo;
                case "ZH-HK":
                    return new CultureInfo("zh-TW");
                default:
                    // For example, en-GB has the parent en, which is not mapped, so it ends at the
                    // en-US default.
                    return App.GetEffectiveCultureInfoByParent(cultureInfo.Parent);
            }
        }

        private static CultureInfo GetEffectiveCultureInfoByParent(CultureInfo cultureInfo)
        {
            // A case-sensitive match on lowercase neutral names. pt maps to pt-PT even though
            // pt-BR is also supported.
            switch (cultureInfo.Name)
            {
                case "de":
                    return new CultureInfo("de-DE");                 
                case "es":
                    return new CultureInfo("es-ES");
                case "fr":
                    return new CultureInfo("fr-FR");
                case "it":
                    return new CultureInfo("it-IT");
                case "nl":
                    return new CultureInfo("nl-NL");
                case "pt":
                    return new CultureInfo("pt-PT");
                case "zh":
                    return new CultureInfo("zh-CN");
                default:
                    return new CultureInfo("en-US");
            }
        }

        /// Application Entry Point.
        [STAThread]
        public static int Main()
        {
            Thread currentThread = Thread.CurrentThread;
            // CurrentCulture drives formatting, such as the window's string.Format calls with
            // CultureInfo.CurrentCulture, while CurrentUICulture selects which localized resources
            // load.
            currentThread.CurrentCulture = GetEffectiveCultureInfo(CultureInfo.CurrentCulture);
            currentThread.CurrentUICulture = GetEffectiveCultureInfo(CultureInfo.CurrentUICulture);

            // The cultures are set before App is constructed, because its constructor's
            // InitializeComponent already loads XAML resources.
            var app = new App();
            return app.Run();
        }
    }
}
