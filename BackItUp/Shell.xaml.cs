using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using BackItUp.Infrastructure;
using BackItUp.Infrastructure.CommonUtility;
using BackItUp.Infrastructure.Interface;
using BIUCore;
using BIUCore.Models;
using Microsoft.Practices.Prism.Regions;

namespace BackItUp
{
    /// <summary>
    /// The main window. It holds the regions the modules navigate in: "MainRegion" (012's RegionNames) and
    /// "HomeActionRegion" (068's HomeRegionNames); each shows its region's active view. Home leads to the home
    /// view, beneath which alone the home action region shows.
    /// </summary>
    [Export]
    public partial class Shell : Window
    {
        [ImportingConstructor]
        public Shell(IRegionManager regionManager)
        {
            InitializeComponent();
            AddRegion(regionManager, RegionNames.MainRegion, mainRegion).ActiveViewChanged += OnMainViewChanged;
            AddRegion(regionManager, "HomeActionRegion", homeActionRegion);
        }

        /// <summary>
        /// The main region's view (its view model) is the ViewController's current view; the home action region
        /// shows beneath the home view only.
        /// </summary>
        private void OnMainViewChanged(object sender, EventArgs e)
        {
            var view = mainRegion.Content as FrameworkElement;
            ViewController.Instance.CurrentView = view == null ? null : view.DataContext as IViewInfo;
            homeActionRegion.Visibility = ViewController.Instance.CurrentView != null && ViewController.Instance.CurrentView.ViewName == "HomeView" ? Visibility.Visible : Visibility.Collapsed;
        }

        private void Home_Click(object sender, RoutedEventArgs e)
        {
            ViewController.Instance.GotoHomeView(null);
        }

        /// <summary>Whether the user has said yes to closing (the shell then closes once the stopped job has ended).</summary>
        private bool closeConfirmed;

        /// <summary>Whether a close waits for the stopped job's end.</summary>
        private bool waitingForJob;

        /// <summary>
        /// Closing ends the program (the application shuts down with its main window), so it asks first (012's alert,
        /// whose text says when a job runs): no keeps the shell open; yes stops the running job, and the shell closes
        /// once the job has ended.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (!closeConfirmed && !ApplicationActionUtility.GetIsCloseFromAlert())
            {
                e.Cancel = true;
            }
            else
            {
                closeConfirmed = true;
                var running = DataManager.UIJobManagerInstance.RunningJob;
                if (running != null)
                {
                    e.Cancel = true;
                    // Another close while the stopped job ends waits for the same end.
                    if (!waitingForJob)
                    {
                        waitingForJob = true;
                        running.JobStatus.JobEndEventHandler += (sender, args) => Dispatcher.BeginInvoke(new Action(() => { waitingForJob = false; if (e.Cancel) Close(); }));
                        DataManager.UIJobManagerInstance.ForceStop(running);
                        // A job that ended before the handler was added closes the shell now.
                        e.Cancel = running.JobStatus.RunningState != JobState.NotRunning;
                    }
                }
            }
            base.OnClosing(e);
        }

        private static Region AddRegion(IRegionManager regionManager, string name, ContentControl host)
        {
            var region = new Region(name);
            region.ActiveViewChanged += (sender, e) => host.Content = region.ActiveViews.FirstOrDefault();
            regionManager.Regions.Add(region);
            return region;
        }
    }
}
