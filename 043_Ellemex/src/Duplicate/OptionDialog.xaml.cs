/*
 * Hosts the options window: it builds the general and detection tabs, preselects one and, on OK,
 * applies every distinct option interface of the visible tabs once they all report they can apply.
 * Closing without a successful save reverts those interfaces instead, steered by the revertOnClose
 * flag that SaveAndClose and Self_Closed share. Leaving a tab calls its OnDeactivated, and F1
 * opens either the help application or the about box.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ellemex.CSharpGuide;
using Ellemex.DuplicateManager;
using Ellemex.DuplicateManager.Duplicate;
using Ellemex.Framework.UXLibrary.Controls;
using Ellemex.License;
using Ellemex.Duplicate.Controls.OptionTabs;
using Ellemex.Duplicate.Helper;

namespace Ellemex.Duplicate
{
    /// <summary>
    /// Interaction logic for OptionDialog.xaml
    /// </summary>
    public partial class OptionDialog : ToolWindow
    {
        /// <summary>
        /// -1 means no tab was requested; LoadTabs then uses the tabs' own default flag.
        /// </summary>
        public OptionDialog(int defaultTabs = -1)
        {
            this.InitializeComponent();
            DefaultTabIndex = defaultTabs;
            // LoadTabs reads DefaultTabIndex to pick the selected tab, so the index must be set
            // first.
            LoadTabs();
     
            this.Owner = Application.Current.MainWindow;
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            this.Loaded += OptionDialog_Loaded;
            this.Unloaded += OptionDialog_UnLoaded;
        }

        public int DefaultTabIndex { get; set; }


        private void OptionDialog_Loaded(object sender, RoutedEventArgs e)
        {
            GAnalyticsHelper.TrackPageView("Options view", null);
            // Attached on Loaded and detached on Unloaded, so F1 is handled only while the dialog
            // is loaded.
            this.PreviewKeyDown += OptionDialog_PreviewKeyDown;
        }
        private void OptionDialog_UnLoaded(object sender, RoutedEventArgs e)
        {
             this.PreviewKeyDown -= OptionDialog_PreviewKeyDown;
        }


        internal List<OptionTab> CurrentTabs
        {
            get { return (List<OptionTab>)GetValue(CurrentTabsProperty); }
            private set { SetValue(CurrentTabsProperty, value); }
        }

        public static readonly DependencyProperty CurrentTabsProperty = DependencyProperty.Register("CurrentTabs", typeof(List<OptionTab>), typeof(OptionDialog));

        /// <summary>
        /// While true, closing reverts; SaveAndClose clears it before closing and Self_Closed sets
        /// it back afterwards.
        /// </summary>
        private bool revertOnClose = true;



        public void LoadTabs()
        {
            CurrentTabs = new List<OptionTab>()
            {
                new Controls.OptionTabs.GeneralOptionTab(),
                new Controls.OptionTabs.DetectionOptionTab(),
            };

            foreach(var tab in CurrentTabs)
            {
                tab.IsSelected = false;
                if(tab is IOptionsTab)
                {
                    ((IOptionsTab)tab).TabPropertyChanged += tab_TabPropertyChanged;
                }
            }

            OptionTab t = null;

            // With the two tabs here, index 1 selects the detection tab; -1, 0 or 2 fall back to
            // the first visible tab with IsDefaultSelected, and if no tab has it nothing is
            // selected.
            if (DefaultTabIndex != -1 && CurrentTabs.Count > DefaultTabIndex && DefaultTabIndex > 0)
            {
                t = CurrentTabs.ElementAt(DefaultTabIndex);
            }
            else
            {
                t = CurrentTabs.FirstOrDefault(tab => tab.Visibility == Visibility.Visible && tab.IsDefaultSelected);
            }

            if (t != null)
            {
                OptionTabControl.SelectedItem = t;
            }

            // Subscribed after the initial selection, so that selection triggers no OnDeactivated
            // call.
            OptionTabControl.SelectionChanged += OptionTabControl_SelectionChanged;
        }

        void OptionTabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            IOptionsTab removedTabModel = e.RemovedItems.OfType<IOptionsTab>().FirstOrDefault();
            if (removedTabModel != null)
            {
                removedTabModel.OnDeactivated();
            }
        }


        void tab_TabPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
          
        }

        public bool SaveAndClose()
        {
            if (!CanApply())
            {
                return false;
            }

            // Cleared before Close so that Self_Closed skips Revert; Apply then runs after the
            // window has closed.
            revertOnClose = false;
            this.Close();
            Apply();
            return true;
        }

        private void Apply()
        {
            try
            {
                // Distinct applies an option interface shared by several visible tabs only once;
                // an exception ends the loop and is traced.
                foreach (var tab in CurrentTabs.Where(t => t.Visibility == Visibility.Visible).SelectMany(t => t.GetOptionInterfaces()).Distinct())
                {
                    if (tab != null)
                    {
                        tab.Apply();
                    }
                }
            }
            catch (Exception exception)
            {
                MHStackTrace.Instance.Trace(exception);
            }
        }

        private bool CanApply()
        {
            try
            {
                // The && short-circuit stops calling CanApply after the first false: with results
                // true, false, true, the third interface is never asked.
                return CurrentTabs.Where(t => t.Visibility == Visibility.Visible).SelectMany(t => t.GetOptionInterfaces()).Distinct().
                    Aggregate(true, (result, tab) => result && tab.CanApply());
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
                return true;
            }
        }

        private void Revert()
        {
            try
            {
                // Reverts the same distinct set of interfaces that Apply would apply.
                foreach (var tab in CurrentTabs.Where(t => t.Visibility == Visibility.Visible).SelectMany(t => t.GetOptionInterfaces()).Distinct())
                {
                    if (tab != null)
                    {
                        tab.Revert();
                    }
                }
            }
            catch (Exception exception)
            {
                MHStackTrace.Instance.Trace(exception);
            }
        }

        private void Self_Closed(object sender, EventArgs e)
        {
            // If the dialog is closed without saving, revert all changes made through the dialog.
            if (revertOnClose)
            {
                // The previous cursor is saved so it can be restored after Revert.
                Cursor previousCursor = this.Cursor;
                this.Cursor = System.Windows.Input.Cursors.Wait;

                Revert();
                this.Cursor = previousCursor;
            }
            else
            {
                revertOnClose = true;
            }

        }

        private void OptionDialog_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.F1)
            {
                // If the help application is missing or this check fails, the about box opens
                // modally over the main window instead.
                bool installEllemexStart = TorsaLia.EllemexLicenseWrap.License_Check((int)EllemexApplicationId.EllemexApp_NKH, (int)EllemexFeatureId.KnowHow_WEB);

                if (License.IsEllemexKnownHowInstalled() && installEllemexStart)
                {
                    License.LaunchEllemexKnownHow();
                    GAnalyticsHelper.TrackLevelTwoEvent("Happend Screen", "EllemexKnowHow PLUS", "Click Ellemex KnowHow PLUS");
                }
                else
                {
                    Window aboutBox = new Framework.Wpf.UI.AboutBox();
                    aboutBox.Owner = Application.Current.MainWindow;
                    aboutBox.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    aboutBox.ShowDialog();
                }            

                // Marked handled so that F1 goes no further.
                e.Handled = true;
            }
        }

        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            this.SaveAndClose();
        }
    }
}
