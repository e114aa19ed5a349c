/*
 * Runs at startup on the UI thread and registers the Help binding on all windows and popups. When
 * the current application exists, it may create the system preference monitor that the exit hook
 * later disposes. It then merges the flavour geometry and checks the required global resources;
 * that check throws on a missing, mistyped or unfrozen entry. Without an application only the help
 * binding is set up, and a warning is logged.
 */
using System;
using System.Windows;
using Ellemex.Framework.Toolkit;
using Ellemex.Framework.UXLibrary.Helper.Bbcode;
using Ellemex.Framework.UXLibrary.Helper.Bbcode.Tags;

namespace Ellemex.Framework.Wpf.UI
{
  internal class AppStartHook
  {
    public AppStartHook ()
    {
      Logger.Debug ("Entered startup hook for Wpf.UI");

      HelpCommandBinding.BindAll();
      Logger.Debug ("Registered global help command binding");

      var application = EllemexApplication.Current;
      if (application != null) {

        if (application.EnableSystemPrefsEvents) {
          Logger.Debug ("Enabling system pref change monitoring");
          GlobalObjects.HighContrastModeRecognition = new SystemPrefsChange();
        } else {
          Logger.Debug ("Not enabling system pref change monitoring");
        }

        CreateFlavourResource (application.ApplicationPolicy);

        // Being in the constructor of the object instantiated in the register method
        // we are on UI thread. Instantiate the handler that checks for the presence
        // of UX resources esssential for using Wpf.UI. It is also used for unit testing.
        new ApplicationSpecificsChecker ();
      } else {
        Logger.Warn ("EllemexApplication is not available");
      }

      Logger.Debug ("Exited startup hook for Wpf.UI");
    }

    /// <summary>
    /// Three listed application IDs get no flavour resource. For Essentials, Trial and Lite, the
    /// matching geometry is read from the flavours dictionary and stored under one shared global
    /// key.
    /// </summary>
    private void CreateFlavourResource (IApplicationPolicy policy)
    {
      if (policy.GetApplicationId() == "87" || policy.GetApplicationId() == "143" || policy.GetApplicationId() == "144") {
        return;
      }

      Uri uri = new Uri("pack://application:,,,/Elterix.Wpf.UI;Component/Flavours.xaml");
      ResourceDictionary flavouredDictionary = new ResourceDictionary() { Source = uri };
      object flavourResource = null;

      switch (policy.GetFlavour()) {
      case (Ellemex.Framework.Toolkit.ApplicationFlavour.Essentials):
        flavourResource = flavouredDictionary["EllemexEssentialsFlavourGeometry"];
        break;
      case (Ellemex.Framework.Toolkit.ApplicationFlavour.Trial):
        flavourResource = flavouredDictionary["EllemexTrialFlavourGeometry"];
        break;
      case (Ellemex.Framework.Toolkit.ApplicationFlavour.Lite):
        flavourResource = flavouredDictionary["EllemexLiteFlavourGeometry"];
        break;
      case (Ellemex.Framework.Toolkit.ApplicationFlavour.Show):
        break;
      case (Ellemex.Framework.Toolkit.ApplicationFlavour.Regular):
        break;
      }

      // Show, Regular and any other flavour leave this null, so nothing is merged.
      if (null == flavourResource) {
        return;
      }

      ResourceDictionary flavourApplicationResource = new ResourceDictionary()
      {{"Ellemex.Global.ApplicationFlavourGeometry", flavourResource}};

      // Added as a merged dictionary rather than replacing the hook's dictionary, so the string
      // resources already loaded there stay reachable.
      WpfUIGlobalDictionaryHook.Dictionary.MergedDictionaries.Add(flavourApplicationResource);
    }
  }
}
