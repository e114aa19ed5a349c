/*
 * Offers links to companion app store pages. Each button builds a URL with the campaign value
 * "PC2017" and passes it to Process.Start, which hands it to the shell's default handler. The
 * Apple link also uses the UI culture given to the constructor to pick a store country code.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics.CodeAnalysis;

namespace Elnolin.Sdk.Dialogs
{
    using Ellemex.Framework.UXLibrary.Controls;
    using Resources = Elnolin.Sdk.Resources.Strings;

    /// <summary>
    /// Interaction logic for KnowHowDialog.xaml
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "KnowHow")]
    public partial class KnowHowDialog
    {
        private readonly string uiCulture;

        public KnowHowDialog(string uiCulture)
        {
            this.uiCulture = uiCulture;

            // DataContext is set to the dialog itself before InitializeComponent, so XAML bindings
            // such as LinkText resolve against this instance.
            DataContext = this;
            InitializeComponent();
        }

        public string LinkText
        {
            get { return Sdk.Resources.Strings.IDS_KNOW_HOW_LINK; }
        }

        private void Windows_Click(object sender, RoutedEventArgs e)
        {
            // Windows 10 and later get a store-protocol URI that opens the store app, while older
            // versions get an https web page. Both carry the same cid value.
            if (Environment.OSVersion.Version.Major >= 10)
            {
                var campaignWithYear = string.Format(CultureInfo.CurrentCulture, "PC{0}", 2017);
                Process.Start(string.Format(CultureInfo.CurrentCulture, "ms-windows-store://pdp/?PRODUCTID=YOUR_STORE_PRODUCT_ID&cid={0}", campaignWithYear));
            }
            else
            {
                var campaignWithYear = string.Format(CultureInfo.CurrentCulture, "PC{0}", 2017);
                Process.Start(string.Format(CultureInfo.CurrentCulture, "https://www.microsoft.com/store/apps/example-companion/YOUR_STORE_PRODUCT_ID?cid={0}", campaignWithYear));
            }
        }

        private void Google_Click(object sender, RoutedEventArgs e)
        {
            var campaignWithYear = string.Format(
                CultureInfo.CurrentCulture,
                "PC{0}",
                2017);
            // The campaign value becomes the utm_source part of the URL-encoded referrer
            // parameter.
            Process.Start(string.Format(CultureInfo.CurrentCulture, "https://play.google.com/store/apps/details?id=com.example.companion&referrer=utm_source%3D{0}%26utm_medium%3Ddescription%26utm_campaign%3DPopup", campaignWithYear));
        }

        private void Apple_Click(object sender, RoutedEventArgs e)
        {
            var countryMapping = new Dictionary<string, string>()
                                 {
                                     { "en-us", "us" },
                                     { "cs-cz", "cz" },
                                     { "de-de", "de" },
                                     { "es-es", "es" },
                                     { "fr-fr", "fr" },
                                     { "it-it", "it" },
                                     { "ja-jp", "jp" },
                                     { "ko-kr", "kr" },
                                     { "nl-nl", "nl" },
                                     { "pl-pl", "pl" },
                                     { "pt-br", "br" },
                                     { "pt-pt", "pt" },
                                     { "ru-ru", "ru" },
                                     { "sv-se", "se" },
                                     { "zh-cn", "cn" },
                                     { "zh-tw", "tw" }
                                 };

            var countryCode = "us";
            // The default comparer makes this lookup case-sensitive, so only lowercase keys like
            // "de-de" match. "de-DE", or any culture not listed, falls back to "us". A null
            // uiCulture makes ContainsKey throw.
            if (countryMapping.ContainsKey(uiCulture))
            {
                countryCode = countryMapping[uiCulture];
            }

            var campaignWithYear = string.Format(
                CultureInfo.CurrentCulture,
                "PC{0}",
                2017);
            // For uiCulture "fr-fr" this fills {0} with "fr" and {2} with "PC2017", and {1} takes
            // the fixed literal passed in.
            string link = string.Format(CultureInfo.CurrentCulture, "https://itunes.apple.com/{0}/app/apple-store/id{1}?pt=YOUR_PROVIDER_TOKEN&ct={2}&mt=8", countryCode, "YOUR_APP_STORE_ID", campaignWithYear);
            Process.Start(link);
        }
    }
}
