/*
 * Backs the upgrade information window. The constructor scans the command-line arguments once, and
 * a "km" argument switches the window away from its default product variant. The window is its own
 * DataContext, so XAML bindings read IntroText, Question1 and ImagePath, which each pick
 * variant-specific text or image from that flag. The OK button ends the whole application.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace UpgradeInfo
{
    public partial class MainWindow
    {
        /// <summary>
        /// Defaults to true and only the constructor clears it, so the bound properties give the
        /// same answer for the window's whole lifetime.
        /// </summary>
        private bool isMediaHubUpgrade = true;

        public MainWindow()
        {
            // The argument list includes the executable path. The match is exact and
            // case-sensitive, any position counts, and the flag is settled before
            // InitializeComponent so the first binding reads the final value.
            foreach (string cla in Environment.GetCommandLineArgs())
            {
                if(cla.Equals("km"))
                {
                    isMediaHubUpgrade = false;
                }
            }

            this.InitializeComponent();
            // The properties raise no change notifications, so bindings evaluate them once against
            // this instance.
            this.DataContext = this;
        }

        private void OkButtonClick(object sender, RoutedEventArgs e)
        {
          // Application.Current is null when no WPF Application hosts the window, and shutdown is
          // skipped in that case.
          Application currentApplication = Application.Current;
          if (currentApplication != null)
            currentApplication.Shutdown();
        }

        public string IntroText
        {
            get
            {
                if (isMediaHubUpgrade)
                {
                    // The format string gets the product name as both {0} and {1}. It is formatted
                    // with the thread culture chosen in Main.
                    return string.Format(CultureInfo.CurrentCulture, UpgradeInfo.Resources.Strings.IDS_MH2KWIKAD_INTRO_TEXT, "Ellemex MediaHub", "Ellemex MediaHub");
                }
                else
                {
                    return string.Format(CultureInfo.CurrentCulture, UpgradeInfo.Resources.Strings.IDS_MH2KWIKAD_INTRO_TEXT, "Ellemex Kwik Media", "Ellemex Kwik Media");
                }
            }
        }

        public string Question1
        {
            get
            {
                if (isMediaHubUpgrade)
                {
                    return string.Format(CultureInfo.CurrentCulture, UpgradeInfo.Resources.Strings.IDS_MH2KWIKAD_QUESTION1, "Ellemex MediaHub");
                }
                else
                {
                    return string.Format(CultureInfo.CurrentCulture, UpgradeInfo.Resources.Strings.IDS_MH2KWIKAD_QUESTION1, "Ellemex Kwik Media");
                }
            }
        }

        public string ImagePath
        {
            get
            {
                if (isMediaHubUpgrade)
                {
                    // A pack URI into this assembly's embedded resources.
                    return "/UpgradeInfo;Component/Resources/Images/mediahub-update3-transparent.png";
                }
                else
                {
                    return "/UpgradeInfo;Component/Resources/Images/kwik-update3-transparent.png";
                }
            }
        }

        public static string Answer2Item3
        {
            get
            {
                // Static, so it ignores the variant flag. It fills the item's format string with
                // the separately localized streaming text.
                return string.Format(CultureInfo.CurrentCulture, UpgradeInfo.Resources.Strings.IDS_MH2KWIKAD_ANSWER2_ITEM3, UpgradeInfo.Resources.Strings.IDS_MH2KWIKAD_STREAMING);
            }
        }
    }
}
