/*
 * Hosts the store in a WinForms web browser and keeps the view model's reference to that browser
 * in step with the view's lifetime. The constructor configures the browser from settings, installs
 * the script callback object and starts navigation. Loaded and Unloaded attach and detach the key
 * handler and the browser reference. Navigated reports whether the page loaded by setting the view
 * model's offline flag.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using Elnolin.Plugins.AppStore.ViewModels;
using Elnolin.Sdk.Attributes;

namespace Elnolin.Plugins.AppStore.Views
{
    using System.ComponentModel;

    using Ellemex.Framework.MediaLibrary.Helper;

    using Elnolin.Plugins.AppStore.Properties;

    using WinForms = System.Windows.Forms;
    using WinInput = System.Windows.Input;

    [ExportView("AppStore.AppStoreViewModel")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class AppStoreView : UserControl
    {
        public AppStoreView()
        {
            // By the time InitializeComponent returns, DataContext must be an AppStoreViewModel,
            // because the constructor uses the view model below. A null DataContext fails at the
            // IsOffline assignment.
            this.InitializeComponent();
            this.Unloaded += this.AppStoreView_Unloaded;
            this.Loaded += this.AppStoreView_Loaded;

            this.PagesContainer.AllowWebBrowserDrop = Settings.Default.WebBrowser_AllowWebBrowserDrop;
            this.PagesContainer.ScriptErrorsSuppressed = Settings.Default.WebBrowser_ScriptErrorsSuppressed;
            this.PagesContainer.WebBrowserShortcutsEnabled = Settings.Default.WebBrowser_WebBrowserShortcutsEnabled;
            this.PagesContainer.IsWebBrowserContextMenuEnabled = Settings.Default.WebBrowser_IsWebBrowserContextMenuEnabled;

            this.PagesContainer.ObjectForScripting = new ScriptObject(this.PagesContainer);
            this.PagesContainer.PreviewKeyDown += this.PagesContainer_PreviewKeyDown;

            this.ViewModel.IsOffline = false;

            // The browser is handed to the view model before navigation starts, so the start page
            // loads into this browser.
            this.ViewModel.PagesContainer = this.PagesContainer;
            this.ViewModel.NavigateToStartPage();
        }

        private void PagesContainer_PreviewKeyDown(object sender, WinForms.PreviewKeyDownEventArgs e)
        {
            // F1 opens the application's help only when no modifier key is held and the browser's
            // own shortcuts are disabled. The Help command is routed through the main window.
            if (e.KeyCode == WinForms.Keys.F1 && e.Modifiers == WinForms.Keys.None && !this.PagesContainer.WebBrowserShortcutsEnabled)
            {
                var mainWindow = Application.Current?.MainWindow;
                if (mainWindow != null)
                {
                    WinInput.ApplicationCommands.Help.Execute(null, mainWindow);
                }
            }
        }

        private AppStoreViewModel ViewModel => (AppStoreViewModel)this.DataContext;

        private void PagesContainer_Navigated(object sender, WinForms.WebBrowserNavigatedEventArgs e)
        {
            try
            {
                // Reading the domain acts as a probe. If it or the focus call throws, the catch
                // traces the error and marks the view model offline; otherwise the offline flag is
                // cleared.
                var dummy = this.PagesContainer.Document.Domain;

                if (sender is WinForms.Control webBrowserControl)
                {
                    // swallow all exceptions, web browser control does not know how implement this. What it does it drops the focus by setting the focus on the entire form!
                    webBrowserControl.Focus();
                }

                this.ViewModel.IsOffline = false;
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);

                this.ViewModel.IsOffline = true;
            }
        }

        private void PagesContainer_NewWindow(object sender, CancelEventArgs e)
        {
            e.Cancel = Settings.Default.WebBrowser_BlockNewWindow;
        }

        private void AppStoreView_Loaded(object sender, RoutedEventArgs e)
        {
            // Removing the handler before adding it keeps exactly one subscription, since the
            // constructor already subscribed and Loaded can fire again after an unload.
            this.PagesContainer.PreviewKeyDown -= this.PagesContainer_PreviewKeyDown;
            this.PagesContainer.PreviewKeyDown += this.PagesContainer_PreviewKeyDown;

            if (!ReferenceEquals(this.ViewModel.PagesContainer, this.PagesContainer))
            {
                this.ViewModel.PagesContainer = this.PagesContainer;
            }
        }

        private void AppStoreView_Unloaded(object sender, RoutedEventArgs e)
        {
            this.PagesContainer.PreviewKeyDown -= this.PagesContainer_PreviewKeyDown;

            // The reference is cleared only while it still points to this browser, so a view model
            // now bound to another view's browser is left alone.
            if (ReferenceEquals(this.ViewModel.PagesContainer, this.PagesContainer))
            {
                this.ViewModel.PagesContainer = null;
            }
        }
    }
}
