/*
 * Shows a grouped list with a scroll-to-end control and two alternative scroll bars, and sends a
 * double-click or Return to the data context's default action. Loaded subscribes to the list's
 * property changes, the settings' property changes and size changes, and Unloaded removes them, so
 * the control reacts only while it is in the tree. The saved ScrollBarMode setting decides whether
 * the dynamic slider or the direct scroll bar is shown. The button flips and saves that setting,
 * and the settings handler then swaps the bars. The scroll-to-end control is shown only while the
 * list reports CanScrollContent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Ellemex.Library.Diagnostics;

using Elnolin.Helper;
using Elnolin.Properties;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;
using Elnolin.ViewModels;

namespace Elnolin.Views
{
    /// <summary>
    /// Interaction logic for BIUShareMediaItemDetailThumbnailView.xaml
    /// </summary>
    public partial class BIUShareMediaItemDetailThumbnailView
    {
        /// <summary>
        /// Runs once per type, before the first instance, to set a trace mark and set up designer
        /// support.
        /// </summary>
        static BIUShareMediaItemDetailThumbnailView()
        {
            Trace.SetMark(typeof(MediaItemMusicOverThumbnailView).FullName + " (.cctor)");
            DesignerSupport.Initialize();
        }

        public BIUShareMediaItemDetailThumbnailView()
        {
            Trace.SetMark(this.GetType().FullName + " (.ctor)");

            this.InitializeComponent();

            this.Loaded += self_Loaded;
            this.Unloaded += self_Unloaded;
            // The scroll-to-end button lies over the list, outside its scroll viewer: its request comes here.
            this.CommandBindings.Add(new CommandBinding(System.Windows.Controls.Primitives.ScrollBar.ScrollToBottomCommand, (sender, e) => this.GroupingListBox.ScrollToEnd()));
        }

        private void self_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            // Zero-height resizes are skipped. For any other size, the final visibility comes from
            // SetScrollToEndControl, which reads CanScrollContent after the toggle.
            if (e.NewSize.Height > 0)
            {
                this.ScrollToEndControl.Visibility = this.ScrollToEndControl.Visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
                this.SetScrollToEndControl();
            }
        }

        void self_Unloaded(object sender, RoutedEventArgs e)
        {
            this.SizeChanged -= self_SizeChanged;
            Settings.Default.PropertyChanged -= this.Settings_PropertyChanged;
            this.GroupingListBox.PropertyChanged -= this.GroupingListBox_PropertyChanged;
        }

        void self_Loaded(object sender, RoutedEventArgs e)
        {
            this.GroupingListBox.PropertyChanged += GroupingListBox_PropertyChanged;
            Settings.Default.PropertyChanged += this.Settings_PropertyChanged;
            this.SizeChanged += self_SizeChanged;

            // Both are applied once on load so the bars and the scroll-to-end control are correct
            // before any change event arrives.
            this.UpdateScrollBarMode();
            this.SetScrollToEndControl();
        }

        private void GroupingListBox_PropertyChanged(object sender, Sdk.GroupingList.GroupListEventArgs e)
        {
            // The string must match the list's property name exactly, or the scroll-to-end control
            // stops following the list's scroll state.
            if(e.PropertyName == "CanScrollContent")
            {
                this.SetScrollToEndControl();
            }
        }

        void Settings_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ScrollBarMode")
            {
                this.UpdateScrollBarMode();
            }
        }

        private void SetScrollToEndControl()
        {
            this.ScrollToEndControl.Visibility = this.GroupingListBox.CanScrollContent ? Visibility.Visible : Visibility.Collapsed;
        }

        private void UpdateScrollBarMode()
        {
            ScrollBarMode scrollBarMode = Settings.Default.ScrollBarMode;
            // Only Direct and Dynamic are handled. Any other value leaves both bars as they were.
            switch (scrollBarMode)
            {
                case ScrollBarMode.Direct:
                    this.dynamicSlider.Visibility = Visibility.Collapsed;
                    this.directScrollBar.Visibility = Visibility.Visible;
                    break;

                case ScrollBarMode.Dynamic:
                    this.dynamicSlider.Visibility = Visibility.Visible;
                    this.directScrollBar.Visibility = Visibility.Collapsed;
                    break;
            }
        }

        private void ListItem_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Ctrl and Shift double-clicks are left to the list for selection. A plain
            // double-click is marked handled so it goes no further, then runs the default action.
            if (!Keyboard.Modifiers.HasFlag(ModifierKeys.Control) && !Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))
            {
                e.Handled = true;
                this.DefaultAction();
            }
        }

        private void GroupingListBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Unlike the double-click, Return is not marked handled.
            if (e.Key == Key.Return)
            {
                this.DefaultAction();
            }
        }

        private void DefaultAction()
        {
            // Any data context that is not a TimelineBrowsingViewModelBase, including null, makes
            // the default action do nothing.
            TimelineBrowsingViewModelBase viewModel = this.DataContext as TimelineBrowsingViewModelBase;
            if(viewModel != null)
            {
                viewModel.DefaultAction();
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Flips Direct to Dynamic and Dynamic to Direct. Setting the value raises the settings
            // PropertyChanged, which updates the bars while the view is loaded.
            ScrollBarMode scrollBarMode = Settings.Default.ScrollBarMode;
            switch (scrollBarMode)
            {
                case ScrollBarMode.Direct:
                    Settings.Default.ScrollBarMode = ScrollBarMode.Dynamic;
                    break;

                case ScrollBarMode.Dynamic:
                    Settings.Default.ScrollBarMode = ScrollBarMode.Direct;
                    break;
            }
            // Save writes the new mode to the user settings so it is still in effect next time.
            Settings.Default.Save();
        }
    }
}
