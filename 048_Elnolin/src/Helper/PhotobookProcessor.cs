/*
 * Lets a command line carrying the PhotoProducts switch open the Photobook product selection view.
 * The PreProcess handler claims the command line only when Photobook is supported, licensed and
 * requested. View selection then runs at once or waits for plugin loading to complete. It is
 * queued onto the UI dispatcher and asks the user before leaving a non-empty current view.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ellemex;
using Ellemex.License;
using Ellemex.Library.Extensions;
using Ellemex.MediaHome.Plugin;
using Ellemex.MediaHome.Services;
using Elnolin.Helper;
using Elnolin.Resources;
using Elnolin.Sdk;
using Elnolin.Sdk.Dialogs;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;

/// <summary>
/// 处理Photobook传递过来的命令行参数<br />
/// PhotobookProcessor在ArgumentProcessor.PreProcess事件添加Handle，插件加载完成后再切换到Photobook视图。
/// </summary>
namespace Elnolin.Helper
{
    using Sdk.Helper;
    using Sdk.Modes;

    static class PhotobookProcessor
    {
        private const string PhotoProductsKey = "PhotoProducts";

        /// <summary>
        /// 初始化Processor,需在MainApp启动时调用
        /// </summary>
        public static void Initialize()
        {
            ArgumentProcessor.PreProcess += ArgumentProcessor_PreProcess;
        }

        private static void ArgumentProcessor_PreProcess(object sender, Ellemex.MediaHome.Services.ProcessCommandLineEventArgs e)
        {
            // The event is marked handled with a true result only when ProcessArguments accepts
            // the command line; otherwise it is left untouched.
            if (ProcessArguments(e.Arguments, e.Switches))
            {
                e.Handled = true;
                e.Result = true;
            }
        }
        private static bool ProcessArguments(ReadOnlyCollection<string> arguments, IDictionary<string, string> switches)
        {
            if (arguments == null)
                throw new ArgumentNullException("arguments");
            if (switches == null)
                throw new ArgumentNullException("switches");
            // Checks run in this order: platform support, then the Photobook license limitation,
            // then the switch itself. Any failure returns false without touching the view.
            if (!RegistryHelper.IsPhotobookSupported)
                return false;
            bool valid = LicenseHelper.GetLimitation(
                LicenseLimitationId.ProductPhotobook,
                GetLimitation_Flag.LF_IGNOREEVAL);
            if (!valid)
                return false;
            if (!switches.ContainsKey(PhotoProductsKey))
                return false;
            // Returns true even when the view switch is deferred to PluginsLoadingCompleted, so
            // the command line counts as handled before the view changes.
            var appPluginsLoading = CompositionHelper.Default.Container.GetExportedValue<IAppPluginsLoading>();
            if (appPluginsLoading.IsPluginsLoadingCompleted)
                SelectView();
            else
                appPluginsLoading.PluginsLoadingCompleted += appPluginsLoading_PluginsLoadingCompleted;
            return true;
        }

        /// <summary>
        /// Unsubscribes itself first, so each deferred request switches the view only once.
        /// </summary>
        private static void appPluginsLoading_PluginsLoadingCompleted(object sender, EventArgs e)
        {
            ((IAppPluginsLoading)sender).PluginsLoadingCompleted -= appPluginsLoading_PluginsLoadingCompleted;
            SelectView();
        }
        private static void SelectView()
        {
            var mainview = CompositionHelper.Default.Container.GetExportedValue<IMainViewModel>();

            var currentModeViewType = mainview.ViewMode;
            // A Photobook view mode is already showing, so there is nothing to do and no prompt.
            if (PhotobookViewMode.IsInPhotobookView(currentModeViewType))
                return;

            // BeginInvoke queues the work on the application's UI dispatcher and returns at once;
            // the lambda captures mainview and the mode read above.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                bool OkToProceed = true;
                // With no current view mode the switch goes ahead without asking; otherwise a
                // Yes/No box with Yes as the default decides.
                if (!string.IsNullOrEmpty(currentModeViewType))
                {
                    OkToProceed = UXMessageBox.Show(
                             System.Windows.Application.Current.FindActiveWindow(),
                             Strings.IDS_PHOTOBOOKPROCESSOR_MESSAGE_TEXT,
                             Sdk.Resources.Strings.IDS_APP_TITLE,
                             MessageBoxButton.YesNo,
                             null,
                             MessageBoxResult.Yes) == MessageBoxResult.Yes;
                }

                if (OkToProceed)
                {
                    // The content mode is set only after the Photobook browsing view is selected.
                    // If that fails, the image library view is tried instead and its result is
                    // ignored.
                    if (mainview.TrySelectView("Photobook.Browsing"))
                    {
                        mainview.CurrentViewModel.ContentViewMode = "Photobook.ProductSelection";
                    }
                    else
                    {
                        mainview.TrySelectView("MainViewMode.ImageLibrary");
                    }
                }
            }));
        }
    }
}
