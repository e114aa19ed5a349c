/*
 * Thumbnail view for grouped images and videos. It keeps a scroll-to-end button and two
 * alternative scroll controls in step with the grouping list and the application settings. Loaded
 * subscribes to the list's CanScrollContent changes, to the global settings and to SizeChanged,
 * and Unloaded removes all three. The button is shown only while the list can scroll. Which scroll
 * control is visible follows the ScrollBarMode setting, which a button click flips and saves. A
 * double-click without Control or Shift, or the Return key, runs the view model's
 * PlayFilesCommand.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Controls;
using Elnolin.Sdk.GroupingList;
using Elnolin.Sdk.ViewModels;
using Elnolin.Properties;
using Elnolin.ViewModels;

namespace Elnolin.Views
{
    /// <summary>
    /// The image and video grouping view for the thumbnail view.
    /// Also has a scroll to end feature.
    /// </summary>
    public partial class BackItUpImageVideoGroupingThumbnailView : UserControl
    {
        public BackItUpImageVideoGroupingThumbnailView()
        {
            InitializeComponent();
            Loaded += self_Loaded;
            Unloaded += self_Unloaded;
            // The scroll-to-end button lies over the list, outside its scroll viewer: its request comes here.
            CommandBindings.Add(new CommandBinding(System.Windows.Controls.Primitives.ScrollBar.ScrollToBottomCommand, (sender, e) => GroupingListBox.ScrollToEnd()));
        }
        /// <summary>
        /// Attached in Loaded rather than in the constructor, so resizes are handled only while the
        /// view is loaded.
        /// </summary>
        void self_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.NewSize.Height > 0)
            {
                // Recalculate the visibility of the scroll to end button
                ScrollToEndControl.Visibility = ScrollToEndControl.Visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
                // Whatever the toggle above set, the final visibility always comes from
                // CanScrollContent.
                SetScrollToEndControl();
            }

        }
        void self_Unloaded(object sender, RoutedEventArgs e)
        {
            // Settings.Default lives for the whole application, so leaving this handler attached
            // would keep the settings holding this unloaded view.
            SizeChanged -= self_SizeChanged;
            //HACK: Strong Link to Application Global settings!
            Settings.Default.PropertyChanged -= this.Settings_PropertyChanged;
            GroupingListBox.PropertyChanged -= GroupingListBox_PropertyChanged;
        }

        void self_Loaded(object sender, RoutedEventArgs e)
        {
            GroupingListBox.PropertyChanged += GroupingListBox_PropertyChanged;
            Settings.Default.PropertyChanged += this.Settings_PropertyChanged;
            this.SizeChanged += self_SizeChanged;
            // The settings handler fires only on change, so the current mode and button state are
            // applied once on load.
            this.UpdateScrollBarMode();
            SetScrollToEndControl();
        }

        void GroupingListBox_PropertyChanged(object sender, GroupListEventArgs e)
        {
            if (e.PropertyName == "CanScrollContent")
            {
                SetScrollToEndControl();
            }
        }

        void Settings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ScrollBarMode")
            {
                this.UpdateScrollBarMode();
            }
        }

        void SetScrollToEndControl()
        {
            // The button is visible only while the list can scroll, and collapsed otherwise.
            ScrollToEndControl.Visibility = GroupingListBox.CanScrollContent
                ? Visibility.Visible : Visibility.Collapsed;
        }

        void UpdateScrollBarMode()
        {
            // DynamicMove shows the direct scroll bar and DirectMove shows the dynamic slider. Any
            // other value leaves both controls as they are.
            switch ((ScrollBarMode)Settings.Default.ScrollBarMode)
            {
                case ScrollBarMode.DynamicMove:
                    dynamicSlider.Visibility = Visibility.Collapsed;
                    directScrollBar.Visibility = Visibility.Visible;
                    break;
                case ScrollBarMode.DirectMove:
                    dynamicSlider.Visibility = Visibility.Visible;
                    directScrollBar.Visibility = Visibility.Collapsed;
                    break;
            }
        }

        void ListItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double-click with Control or Shift is left unhandled so selection handling can
            // process it. Only a plain double-click is consumed and plays files.
            if (!Keyboard.Modifiers.HasFlag(ModifierKeys.Control) &&
                !Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))
            {
                e.Handled = true;
                this.DefaultAction();
            }
        }

        void GroupingListBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Return triggers the action whatever modifiers are held, and the key event is not
            // marked handled.
            if (e.Key == Key.Return)
                this.DefaultAction();
        }

        void DefaultAction()
        {
            ICommand command = null;

            BackItUpBrowsingViewModelBase viewModel = DataContext as BackItUpBrowsingViewModelBase;
            if (viewModel != null)
            {
                // The default action plays files. It is skipped when DataContext is not a browsing
                // view model.
                command = viewModel.PlayFilesCommand;
            }
            // Execute our 'default' action.
            if (command != null && command.CanExecute(null))
                command.Execute(null);
        }

        /// <summary>
        /// Flips between the two modes and saves. Setting the value raises the settings'
        /// PropertyChanged event, which reaches Settings_PropertyChanged and updates the visible
        /// control.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            switch ((ScrollBarMode)Settings.Default.ScrollBarMode)
            {
                case ScrollBarMode.DynamicMove:
                    Settings.Default.ScrollBarMode = ScrollBarMode.DirectMove;
                    break;
                case ScrollBarMode.DirectMove:
                    Settings.Default.ScrollBarMode = ScrollBarMode.DynamicMove;
                    break;
            }
            Settings.Default.Save();
        }
    }
}
