/*
 * Brings the application's main window back to the foreground, asks the user to confirm leaving
 * the application, and closes the windows that the main window owns. ResetMainWindowStatus
 * restores a minimized or hidden main window. It then tells the shell through the Prism event
 * aggregator that the window is visible again, using the private NotifyShellVisibilityState, and
 * activates the window. GetIsCloseFromAlert picks its prompt by whether a job is running and
 * reports the user's answer. NotifyMainWindowClose runs the close command of each owned
 * NormalWindow. Failures are logged to the UI logger and are not rethrown.
 */
using System;
using System.Windows;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.ServiceLocation;
using BackItUp.Infrastructure;
using static BIUCore.DataManager;
using Utilities.Common;
using BackItUp.Theme;
using BackItUp.Theme.Events;
using BackItUp.Theme.Controls;
using BackItUp.Theme.CustomControl;
using BackItUp.Theme.Models;
using BackItUp.NLogger;

namespace BackItUp.Infrastructure.CommonUtility
{
    public class ApplicationActionUtility
    {
        #region Utilities for Application and Windows
        /// <summary>
        /// Set mainwindow to initial state
        /// </summary>
        public static void ResetMainWindowStatus(bool effectVisibility = true)
        {
            try
            {
                // The analytics event is sent on every call, before the checks below, so it is
                // recorded even when there is no main window to restore.
                AnalyticsHelper.TrackEvent("Application", "exit%20PC%20application");

                // Without a running application or a main window nothing can be restored, and the
                // shell visibility notice is skipped as well.
                if (Application.Current == null || Application.Current.MainWindow == null) return;

                if (Application.Current.MainWindow.WindowState == WindowState.Minimized)
                {
                    Application.Current.MainWindow.WindowState = WindowState.Normal;
                }

                // Passing false leaves a hidden or collapsed window as it is, but the
                // visible-state notice and Activate below still run.
                if (effectVisibility)
                {
                    if (Application.Current.MainWindow.Visibility == Visibility.Hidden || Application.Current.MainWindow.Visibility == Visibility.Collapsed)
                    {
                        Application.Current.MainWindow.Visibility = Visibility.Visible;
                    }
                }
                // A failure while publishing the notice or activating the window is logged here;
                // the outer catch covers the window state changes above.
                try
                {
                    NotifyShellVisibilityState(Visibility.Visible);
                    Application.Current.MainWindow.Activate();
                }
                catch (Exception ex)
                {
                    LogHelper.UILogger.Error("OnExitApplication", ex);
                }
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Error("OnExitApplication", ex);
            }
        }

        /// <summary>
        /// When user close the window, show the alert and ask user to confirm.
        /// </summary>
        public static bool GetIsCloseFromAlert()
        {
            // Starts as true, so if loading the strings or showing the dialog throws, the caller
            // is told to go ahead and close.
            bool result=true;
            try 
	        {	        
                string displayText = string.Empty;
                if (UIJobManagerInstance.RunningJob != null)
                {
                    displayText = ResourceProvider.LoadString("IDS_EXIT_APP_WITH_JOB_RUNNING");
                }
                else
                {
                    displayText = ResourceProvider.LoadString("IDS_EXIT_APP_WITHOUT_JOB_RUNNING"); 
                }
                bool? dialogResult = TaskDialogHelper.ShowTaskDialog(string.Empty, displayText, ResourceProvider.LoadString("IDS_YES"), ResourceProvider.LoadString("IDS_NO"), string.Empty);
                // Only an explicit true answer keeps result true; false and null both turn it into
                // false.
                if (!(dialogResult ?? false))
                {
                    result=false;
                }
	        }
	        catch (Exception ex)
	        { 
		        LogHelper.UILogger.Error("GetIsCloseFromAlert", ex);
            }
            return result;
        }


        public static void NotifyMainWindowClose()
        {
            if (Application.Current == null || Application.Current.MainWindow == null)
                return;

            // Only windows whose Owner is the main window are visited, and among those only
            // NormalWindow instances are closed. Each one is closed through its own
            // CloseWindowCommand with a null parameter, not through Window.Close; other owned
            // windows stay open.
            foreach (var item in Application.Current.Windows)
            {
                if (item != null && ((Window)item).Owner == Application.Current.MainWindow)
                {
                    NormalWindow normalWindow=item as NormalWindow;
                    if (normalWindow != null)
                    {
                        normalWindow.CloseWindowCommand.Execute(null);
                    }
                }
            }
        }

        private static void NotifyShellVisibilityState(Visibility visibility)
        {
            try
            {
                if (ServiceLocator.Current == null)
                    return;

                // ServiceLocator must already be configured; if resolving the aggregator throws,
                // the catch logs it and no event is published.
                IEventAggregator eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
                if (eventAggregator != null)
                {
                    ShellContentChangedEvent shellContentEvent = eventAggregator.GetEvent<ShellContentChangedEvent>();
                    if (shellContentEvent != null)
                    {
                        // Subscribers receive the new visibility and, when a view is current, its
                        // ViewName; otherwise CurrentViewName keeps its default.
                        var shellContent = new ShellContent();
                        shellContent.Visibility = visibility;
                        if (ViewController.Instance.CurrentView != null)
                            shellContent.CurrentViewName = ViewController.Instance.CurrentView.ViewName;
                        shellContentEvent.Publish(shellContent);

                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Error("NotifyShellVisibilityState", ex);
            }
        }
        #endregion
    }
}
