/*
 * Offers links to a mobile player app for iOS and Android from a tool window. When the window
 * loads it creates two badge images from pack resources and exposes them, along with two boolean
 * flags, as dependency properties that bindings can use. The OK button sets a true dialog result
 * and closes the window. Each badge button queues a `Process.Start` of a store link on the
 * window's dispatcher. The iOS link is picked from the current UI culture by the public static
 * `GetIOSWebsiteString`, which other code can call without creating a dialog.
 */
using System;
using System.Windows;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Media;
using Ellemex.MediaLibrary;
using Ellemex;
using Ellemex.Framework.UXLibrary.Controls;
using System.Diagnostics;
using System.Threading;

namespace Elnolin.Sdk.Dialogs
{
  public partial class EllemexStreamingPlayerDialog:ToolWindow
  {
    #region  XAML Properties

    /// <summary>
    /// The iOS badge image is registered without metadata, so it stays null until the Loaded
    /// handler assigns it.
    /// </summary>
    public static readonly DependencyProperty IOSBadgeProperty =
                    DependencyProperty.Register("IOSBadge", typeof(ImageSource), typeof(EllemexStreamingPlayerDialog));
    public static readonly DependencyProperty AndroidBadgeProperty =
                    DependencyProperty.Register("AndroidBadge", typeof(ImageSource), typeof(EllemexStreamingPlayerDialog));
    /// <summary>
    /// The flag is registered without metadata, so its default is false, and the dialog itself
    /// never assigns it.
    /// </summary>
    public static readonly DependencyProperty IsNeverShowMeAgainProperty =
                    DependencyProperty.Register("IsNeverShowMeAgain",
                  typeof(bool), typeof(EllemexStreamingPlayerDialog));
    /// <summary>
    /// This flag is also registered without metadata, so it defaults to false.
    /// </summary>
    public static readonly DependencyProperty IsHideNeverShowMeAgainProperty =
                   DependencyProperty.Register("IsHideNeverShowMeAgain",
                 typeof(bool), typeof(EllemexStreamingPlayerDialog));
    #endregion

    #region  Link for Stream Player
    /// <summary>
    /// This single Android link is used for every culture, unlike the iOS links, which vary by
    /// country.
    /// </summary>
    private const string EllemexStreamPlayerAndroidWebLink = "https://play.google.com/store/apps/details?id=YOUR_APP_ID&referrer=utm_source%3DNMH%26utm_medium%3Ddescription%26utm_campaign%3DPopup";

    /// <summary>
    /// The iOS links differ only in their country path segment; `GetIOSWebsiteString` picks one,
    /// and the US link is also its fallback.
    /// </summary>
    private const string EllemexStreamPlayeriOSWebLinkUS = "https://itunes.apple.com/us/app/apple-store/idYOUR_APP_ID?pt=YOUR_PROVIDER_TOKEN&ct=NMHPopup&mt=8";
    private const string EllemexStreamPlayeriOSWebLinkCZ = "https://itunes.apple.com/cz/app/apple-store/idYOUR_APP_ID?pt=YOUR_PROVIDER_TOKEN&ct=NMHPopup&mt=8";
    private const string EllemexStreamPlayeriOSWebLinkDE = "https://itunes.apple.com/de/app/apple-store/idYOUR_APP_ID?pt=YOUR_PROVIDER_TOKEN&ct=NMHPopup&mt=8";
    private const string EllemexStreamPlayeriOSWebLinkES = "https://itunes.apple.com/es/app/apple-store/idYOUR_APP_ID?pt=YOUR_PROVIDER_TOKEN&ct=NMHPopup&mt=8";
    private const string EllemexStreamPlayeriOSWebLinkFR = "https://itunes.apple.com/fr/app/apple-store/idYOUR_APP_ID?pt=YOUR_PROVIDER_TOKEN&ct=NMHPopup&mt=8";
    private const string EllemexStreamPlayeriOSWebLinkIT = "https://itunes.apple.com/it/app/apple-store/idYOUR_APP_ID?pt=YOUR_PROVIDER_TOKEN&ct=NMHPopup&mt=8";
    private const string EllemexStreamPlayeriOSWebLinkJP = "https://itunes.apple.com/jp/app/apple-store/idYOUR_APP_ID?pt=YOUR_PROVIDER_TOKEN&ct=NMHPopup&mt=8";
    private const string EllemexStreamPlayeriOSWebLinkKR = "https://itunes.apple.com/kr/app/apple-store/idYOUR_APP_ID?pt=YOUR_PROVIDER_TOKEN&ct=NMHPopup&mt=8";
    private const string EllemexStreamPlayeriOSWebLinkNL = "https://itunes.apple.com/nl/app/apple-store/idYOUR_APP_ID?pt=YOUR_PROVIDER_TOKEN&ct=NMHPopup&mt=8";
    private const string EllemexStreamPlayeriOSWebLinkPL = "https://itunes.apple.com/pl/app/apple-store/idYOUR_APP_ID?pt=YOUR_PROVIDER_TOKEN&ct=NMHPopup&mt=8";
    private const string EllemexStreamPlayeriOSWebLinkBR = "https://itunes.apple.com/br/app/apple-store/idYOUR_APP_ID?pt=YOUR_PROVIDER_TOKEN&ct=NMHPopup&mt=8";
    private const string EllemexStreamPlayeriOSWebLinkPT = "https://itunes.apple.com/pt/app/apple-store/idYOUR_APP_ID?pt=YOUR_PROVIDER_TOKEN&ct=NMHPopup&mt=8";
    private const string EllemexStreamPlayeriOSWebLinkRU = "https://itunes.apple.com/ru/app/apple-store/idYOUR_APP_ID?pt=YOUR_PROVIDER_TOKEN&ct=NMHPopup&mt=8";
    private const string EllemexStreamPlayeriOSWebLinkSE = "https://itunes.apple.com/se/app/apple-store/idYOUR_APP_ID?pt=YOUR_PROVIDER_TOKEN&ct=NMHPopup&mt=8";
    private const string EllemexStreamPlayeriOSWebLinkCN = "https://itunes.apple.com/cn/app/apple-store/idYOUR_APP_ID?pt=YOUR_PROVIDER_TOKEN&ct=NMHPopup&mt=8";
    private const string EllemexStreamPlayeriOSWebLinkTW = "https://itunes.apple.com/tw/app/apple-store/idYOUR_APP_ID?pt=YOUR_PROVIDER_TOKEN&ct=NMHPopup&mt=8";
    #endregion

    #region constructor and methods

    /// <summary>
    /// `InitializeComponent` must run first so the XAML content exists, and the badge images are
    /// filled only later, in the Loaded handler.
    /// </summary>
    public EllemexStreamingPlayerDialog()
    {
      InitializeComponent();
      Loaded += new RoutedEventHandler(EllemexStreamingPlayerDialog_Loaded);
    }

    /// <summary>
    /// The iOS badge image is the same US-UK asset for every culture, even though the iOS link it
    /// opens changes with the culture.
    /// </summary>
    private void EllemexStreamingPlayerDialog_Loaded(object sender, RoutedEventArgs e)
    {
      // get the Images
      this.IOSBadge = ImageProvider.CreateImageSource(
        new Uri("pack://application:,,,/MediaHub.Core;Component/Resources/Icons/iOS_Badge_US-UK_135x40.png"), true);

      this.AndroidBadge = ImageProvider.CreateImageSource(
        new Uri("pack://application:,,,/MediaHub.Core;Component/Resources/Icons/android_badge_en.png"), true);
    }

    /// <summary>
    /// `GetValue` returns null until Loaded has run, so bindings see no image before that.
    /// </summary>
    public ImageSource IOSBadge
    {
      get { return (ImageSource)GetValue(IOSBadgeProperty); }
      set { SetValue(IOSBadgeProperty, value); }
    }

    public ImageSource AndroidBadge
    {
      get { return (ImageSource)GetValue(AndroidBadgeProperty); }
      set { SetValue(AndroidBadgeProperty, value); }
    }

    /// <summary>
    /// The cast to bool is safe because a bool dependency property registered without metadata
    /// defaults to false rather than null.
    /// </summary>
    public bool IsNeverShowMeAgain
    {
      get { return (bool)GetValue(IsNeverShowMeAgainProperty); }
      set { SetValue(IsNeverShowMeAgainProperty, value); }
    }

    public bool IsHideNeverShowMeAgain
    {
      get { return (bool)GetValue(IsHideNeverShowMeAgainProperty); }
      set { SetValue(IsHideNeverShowMeAgainProperty, value); }

    }

    /// <summary>
    /// Any exception from setting the result or closing is traced at information level and
    /// swallowed, so the click never surfaces an error, and if setting `DialogResult` throws,
    /// `Close` is not reached.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    private void ok_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        base.DialogResult = true;
        base.Close();
      }

      catch (Exception ex)
      {
        Trace.TraceInformation(ex.ToString());
      }
    }

    #endregion

    /// <summary>
    /// Compares the exact `CurrentUICulture.Name` of the calling thread, so "pt-BR" gives the BR
    /// link and "pt-PT" gives the PT link, while a neutral name such as "de" or another region such
    /// as "en-GB" falls through to the US link.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
    public static string GetIOSWebsiteString()
    {
      string urlToOpen;

      // The culture names use language codes while the links use country codes, so for example
      // "sv-SE" maps to SE, "cs-CZ" to CZ, "ja-JP" to JP and "ko-KR" to KR.
      if (CultureInfo.CurrentUICulture.Name == "en-US")
        urlToOpen = EllemexStreamPlayeriOSWebLinkUS;

      else if (CultureInfo.CurrentUICulture.Name == "cs-CZ")
        urlToOpen = EllemexStreamPlayeriOSWebLinkCZ;

      else if (CultureInfo.CurrentUICulture.Name == "de-DE")
        urlToOpen = EllemexStreamPlayeriOSWebLinkDE;

      else if (CultureInfo.CurrentUICulture.Name == "es-ES")
        urlToOpen = EllemexStreamPlayeriOSWebLinkES;

      else if (CultureInfo.CurrentUICulture.Name == "fr-FR")
        urlToOpen = EllemexStreamPlayeriOSWebLinkFR;

      else if (CultureInfo.CurrentUICulture.Name == "it-IT")
        urlToOpen = EllemexStreamPlayeriOSWebLinkIT;

      else if (CultureInfo.CurrentUICulture.Name == "ja-JP")
        urlToOpen = EllemexStreamPlayeriOSWebLinkJP;

      else if (CultureInfo.CurrentUICulture.Name == "ko-KR")
        urlToOpen = EllemexStreamPlayeriOSWebLinkKR;

      else if (CultureInfo.CurrentUICulture.Name == "nl-NL")
        urlToOpen = EllemexStreamPlayeriOSWebLinkNL;

      else if (CultureInfo.CurrentUICulture.Name == "pl-PL")
        urlToOpen = EllemexStreamPlayeriOSWebLinkPL;

      else if (CultureInfo.CurrentUICulture.Name == "pt-BR")
        urlToOpen = EllemexStreamPlayeriOSWebLinkBR;

      else if (CultureInfo.CurrentUICulture.Name == "pt-PT")
        urlToOpen = EllemexStreamPlayeriOSWebLinkPT;

      else if (CultureInfo.CurrentUICulture.Name == "ru-RU")
        urlToOpen = EllemexStreamPlayeriOSWebLinkRU;

      else if (CultureInfo.CurrentUICulture.Name == "sv-SE")
        urlToOpen = EllemexStreamPlayeriOSWebLinkSE;

      else if (CultureInfo.CurrentUICulture.Name == "zh-CN")
        urlToOpen = EllemexStreamPlayeriOSWebLinkCN;

      else if (CultureInfo.CurrentUICulture.Name == "zh-TW")
        urlToOpen = EllemexStreamPlayeriOSWebLinkTW;

      else
        urlToOpen = EllemexStreamPlayeriOSWebLinkUS;

      return urlToOpen;
    }

    /// <summary>
    /// The delegate is only typed as a `ThreadStart` and never runs on a new thread, because
    /// `Dispatcher.BeginInvoke` queues it to run on this window's dispatcher thread after the click
    /// handler returns.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    private void Btn_iOS_Click(object sender, RoutedEventArgs e)
    {
      // The culture is read when the queued delegate runs, not when the button is clicked, and
      // launch failures are traced and swallowed.
      ThreadStart threadProc = new ThreadStart(delegate()
      {
        try
        {
          Process.Start(GetIOSWebsiteString());
        }
        catch (Exception ex)
        {
          Trace.TraceInformation(ex.ToString());
        }
      });

      this.Dispatcher.BeginInvoke(threadProc);
    }

    /// <summary>
    /// Works like the iOS handler but always passes the one fixed Android link to `Process.Start`.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    private void Btn_Android_Click(object sender, RoutedEventArgs e)
    {
      ThreadStart threadProc = new ThreadStart(delegate()
      {
        try
        {
          Process.Start(EllemexStreamPlayerAndroidWebLink);
        }
        catch (Exception ex)
        {
          Trace.TraceInformation(ex.ToString());
        }
      });

      this.Dispatcher.BeginInvoke(threadProc);
    }
  }
}
