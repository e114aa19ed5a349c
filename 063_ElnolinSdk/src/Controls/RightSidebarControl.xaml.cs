/*
 * Code-behind that forwards the sidebar's width and its tab clicks to the view model held in
 * DataContext. Width is reported only after the control has loaded and is wider than zero. Each
 * tab's mouse-down handler opens its own TabType, and the switch button passes TabType.None.
 */
using Elnolin.Sdk.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Elnolin.Sdk.Controls
{
    public partial class RightSidebarControl : UserControl
    {
        public RightSidebarControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Casts DataContext on each use. A DataContext of another type throws
        /// InvalidCastException, and a null one fails with NullReferenceException at the call.
        /// </summary>
        private IRightSidebarViewModel ViewModel => (IRightSidebarViewModel)DataContext;

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            if (sizeInfo == null)
            {
                throw new ArgumentNullException(nameof(sizeInfo));
            }

            base.OnRenderSizeChanged(sizeInfo);

            if (sizeInfo.WidthChanged)
            {
                // Skips zero widths and layout passes before Loaded. The cast truncates, so a
                // width of 240.7 is sent as 240.
                if (sizeInfo.NewSize.Width > 0 && IsLoaded)
                {
                    ViewModel.SetPanelWidth((int)sizeInfo.NewSize.Width);
                }
            }
        }

        private void tagManagerTab_MouseDown(object sender, MouseButtonEventArgs e)
        {
            ViewModel.OpenSelectedTab(TabType.TagManager);
        }

        private void mediaInfoTab_MouseDown(object sender, MouseButtonEventArgs e)
        {
            ViewModel.OpenSelectedTab(TabType.MediaInfo);
        }

        private void placesTab_MouseDown(object sender, MouseButtonEventArgs e)
        {
            ViewModel.OpenSelectedTab(TabType.Places);
        }

        private void tvShowsTab_MouseDown(object sender, MouseButtonEventArgs e)
        {
            ViewModel.OpenSelectedTab(TabType.TVShows);
        }

        private void switch_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.OpenSelectedTab(TabType.None);
        }
    }
}
