/*
 * Provides one shared CommandBinding for the Help command, built in the static constructor.
 * BindAll registers it as a class binding on every Window and Popup, and Bind attaches it to a
 * single element. Executing it only invokes the delegate set through SetDelegateHelpCommand.
 * CanExecute always reports true, so Help stays enabled wherever the binding applies.
 * CommandHandler holds a further flow, chosen by a boolean global resource: it either tries to
 * open a help app and shows a help-not-available dialog on failure, or it shows the AboutBox.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Ellemex.Framework.Toolkit;
using Ellemex.Framework.UXLibrary;
using System.Diagnostics;
using System.Windows.Controls.Primitives;
using System.Windows;
using System.IO;

namespace Ellemex.Framework.Wpf.UI
{
    /// <summary>
    /// Handles the registration of a command binding for Help commands on 
    /// all windows/popups, so that help commands of all controls work.
    /// 
    /// Call <see cref="Wpf.UI.HelpCommandBinding.SetDelegateHelpCommand" /> to add additional handler for help commands.
    /// Call <see cref="Wpf.UI.HelpCommandBinding.Bind" /> to register additional custom controls for handling Help. 
    /// </summary>
    public class HelpCommandBinding
    {
        /// <summary>
        /// Set on the first call to ReplaceHelpNotInstallWebLinkId so the format string is
        /// formatted only once; formatting it again would run on text that was already substituted.
        /// </summary>
        static bool isWebLinkIdReplaced = false;
        public delegate void DelegateHelpCommand();
        /// <summary>
        /// Holds a single handler; each SetDelegateHelpCommand call replaces the previous one
        /// instead of adding to it.
        /// </summary>
        public static DelegateHelpCommand mDelegateHelpCommand;

        static CommandBinding HelpBinding { get; set; }

        static HelpCommandBinding ()
        {
            HelpBinding = new CommandBinding (ApplicationCommands.Help, CommandHandlerForLiveGuide, CanExecuteHandler);
        }

        public static void BindAll ()
        {
            Logger.Debug ("Registering class command on help binding");
            // Class bindings apply to all instances, so a Help command routed from any element
            // inside a window or popup reaches this binding.
            CommandManager.RegisterClassCommandBinding (typeof (Window), HelpBinding);
            CommandManager.RegisterClassCommandBinding (typeof (Popup), HelpBinding);
        }

        public static void Bind (UIElement element)
        {
            // Needed only for elements whose Help command does not route through a Window or
            // Popup.
            element.CommandBindings.Add (HelpBinding);
        }

        static string FindHelpNotInstallWebLinkId()
        {
            // fallback to default one in case no resource is availale
            string webLinkId = "3";

            System.Windows.Application app = System.Windows.Application.Current;
            object webLinkIdResource = app.TryFindResource ("Ellemex.Global.HelpNotInstallWebLinkId");
            if (webLinkIdResource != null && webLinkIdResource is string) {
                webLinkId = webLinkIdResource as string;
            }

            return webLinkId;
        }

        static void ReplaceHelpNotInstallWebLinkId()
        {
            if (isWebLinkIdReplaced == false) {
                isWebLinkIdReplaced = true;
                // ResourceDictionary returns null for a missing key, so a missing format leaves
                // the dictionary unchanged.
                object helpNotInstalledFormat = WpfUIGlobalDictionaryHook.Dictionary["Ellemex.Framework.Wpf.UI.HelpNotInstalled5"];
                if (helpNotInstalledFormat != null) {
                    // The link id fills the {0} slot; for example, with the fallback id the result
                    // is the format text with 3 in that place. The result overwrites the format
                    // entry.
                    WpfUIGlobalDictionaryHook.Dictionary["Ellemex.Framework.Wpf.UI.HelpNotInstalled5"] = string.Format(helpNotInstalledFormat.ToString(), FindHelpNotInstallWebLinkId()); 
                }
            }
        }

        public static void SetDelegateHelpCommand(DelegateHelpCommand helpCommand)
        {
            mDelegateHelpCommand = helpCommand;
        }

        static void CommandHandlerForLiveGuide(object sender, ExecutedRoutedEventArgs e)
        {
          // With no delegate set, the command does nothing, and in either case the event is not
          // marked handled.
          if (mDelegateHelpCommand != null)
            mDelegateHelpCommand.Invoke();
        }


        static void CommandHandler (object sender, ExecutedRoutedEventArgs e)
        {
            // FindResource throws if the key is missing, and the cast throws if the value is not a
            // bool. True selects the help-launch flow and false shows the AboutBox.
            bool checkEllemexIAMAllowedLicenseLimitation = (bool)Application.Current.FindResource("Ellemex.Global.CheckEllemexIAMAllowedLicenseLimitation");
            if (checkEllemexIAMAllowedLicenseLimitation) {
                Logger.Debug("Executing help command handler");
                bool openSucceeded = false;
                HelpLauncherExceptionReason reason = HelpLauncherExceptionReason.AppUnavailable;
                string productId = null;
                try {
                    Logger.Debug("Trying to launch Knowhow");
                    var application = EllemexApplicationEssential.Current;
                    if (application == null) {
                        throw new NotImplementedException ("Launching Knowhow of non-EllemexApplication-based programs is not implemented");
                    }
                    productId = application.Name;
                    // The help app counts as installed only when its package folder exists under
                    // the local application data folder. Only then is it started through its URI
                    // scheme.
                    var knowhowPath = Path.Combine(Environment.GetEnvironmentVariable("LocalAppData"), @"Packages\EllemexAG.EllemexKnowHow_k5ye2zvjqqeaw");
                    if (string.IsNullOrEmpty(knowhowPath) ||
                      !Directory.Exists(knowhowPath)) {

                      Logger.Debug("Got empty Knowhow path");
                      openSucceeded = false;
                    } else {
                      Process.Start("neroknowhow://");
                      openSucceeded = true;
                    }
                } catch (System.ComponentModel.Win32Exception ecx) {
                    Logger.Debug("Launching KnowHow failed with exception", ecx);
                    reason = HelpLauncherExceptionReason.AppUnavailable;
                }

                if (openSucceeded) {
                    Logger.Debug("Launching KnowHow succeeded");
                    e.Handled = true;
                } else {
                    Logger.Debug("Launching KnowHow failed", reason);

                    // Show default reason string
                    string messageWhyHelpNotAvailable = null;
                    switch (reason) {
                    case HelpLauncherExceptionReason.AppUnavailable:
                        ReplaceHelpNotInstallWebLinkId();
                        messageWhyHelpNotAvailable = "Ellemex.Framework.Wpf.UI.HelpNotInstalled5";
                        break;
                    case HelpLauncherExceptionReason.SecurityViolation:
                        messageWhyHelpNotAvailable = "Ellemex.Framework.Wpf.UI.CannotLoadHelp";
                        break;
                    }

                    // Climbs the logical Parent chain to the topmost FrameworkElement. That
                    // element becomes the dialog owner only if it is a Window; otherwise the cast
                    // gives null.
                    FrameworkElement parentElement = e.Source as FrameworkElement;
                    while (parentElement != null && parentElement.Parent != null) {
                        parentElement = parentElement.Parent as FrameworkElement;
                    }

                    // show appropriate dialog if it's not installed yet.
                    if (reason == HelpLauncherExceptionReason.AppUnavailable) {
                        var title = WpfUIGlobalDictionaryHook.Dictionary["Ellemex.Framework.Wpf.UI.HelpNotInstalled4"].ToString();
                        var openKnowhowButtonNameResKey = "Ellemex.Framework.Wpf.UI.HelpNotInstalled3";
                        var textSourceForOuput = TextSource.Bbcode(TextSource.DynamicCompound(TextSource.String("[LINEBREAK][CONTENT]"),
                            new { HEADER = "Ellemex.Framework.Wpf.UI.HelpNotAvailableMessageHeader", CONTENT = messageWhyHelpNotAvailable }));
                        var textSourceForButtonName = TextSource.Bbcode(TextSource.DynamicCompound(TextSource.String("[LINEBREAK][CONTENT]")
                            , new { CONTENT = openKnowhowButtonNameResKey }));

                        Ellemex.Framework.UXLibrary.Dialogs.ShowKnowHow.Show(textSourceForButtonName, textSourceForOuput, title, productId, parentElement as Window);
                    } else {
                        var title = WpfUIGlobalDictionaryHook.Dictionary["Ellemex.Framework.Wpf.UI.HelpNotInstalled4"].ToString();
                        var openKnowhowButtonNameResKey = "Ellemex.Framework.Wpf.UI.HelpNotInstalled3";
                        var textSourceForOuput = TextSource.Bbcode(TextSource.DynamicCompound(TextSource.String("[B][HEADER][/B][LINEBREAK][CONTENT]"),
                            new { HEADER = "Ellemex.Framework.Wpf.UI.HelpNotAvailableMessageHeader", CONTENT = messageWhyHelpNotAvailable }));
                        var textSourceForButtonName = TextSource.Bbcode(TextSource.DynamicCompound(TextSource.String("[LINEBREAK][CONTENT]")
                            , new { CONTENT = openKnowhowButtonNameResKey }));

                        Ellemex.Framework.UXLibrary.Dialogs.ShowKnowHow.Show(textSourceForButtonName, textSourceForOuput, title, productId, parentElement as Window);
                    }

                    return;
                }
            } else {
                // Shown modally and centred on the application's main window when an application
                // exists.
                AboutBox ab = new AboutBox();
                if (ab != null) {
                    System.Windows.Application app = System.Windows.Application.Current;
                    if (app != null) {
                        ab.Owner = app.MainWindow;
                    }

                    ab.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    ab.ShowDialog();
                }
            }
        }


        static void CanExecuteHandler (object sender, CanExecuteRoutedEventArgs e)
        {
            // Marking the query handled stops it from routing further, so Help is reported
            // executable wherever this binding is reached.
            e.CanExecute = true;
            e.Handled = true;
        }

    }
}
