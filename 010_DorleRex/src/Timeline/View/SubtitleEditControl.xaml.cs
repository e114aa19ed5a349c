/*
 * Code-behind for a subtitle list editor that ties text boxes, time fields and buttons to the main
 * window's SubtitleViewModel and its SubtitleTrack. Focus events bracket each edit: GotFocus
 * selects the row's item and opens an undo action with StartAction, and LostFocus either closes it
 * with EndAction or checks the new start or end frame, rolling it back to the old frame when the
 * track refuses it. The isSplitClick flag is set between the split button's mouse-down and
 * mouse-up, so Text_LostFocus can skip auto-translation when focus leaves a text box because that
 * button was pressed. Other handlers refresh account data on a worker thread, open a purchase
 * link, block translation controls behind a license check, and open the time-shift dialog.
 */
using CommonUI.Controls;
using Ellemex;
using DorleRex.control;
using DorleRex.Dialog;
using DorleRex.Helper;
using DorleRex.Timeline.ViewModels;
using DorleRex.ViewModels;
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DorleRex.Timeline.View
{
    /// <summary>
    /// SubtitleEditControl.xaml 的交互逻辑
    /// </summary>
    public partial class SubtitleEditControl : UserControl
    {
        /// <summary>
        /// Fallback passed as the second argument to OpenPurchaseLink in Purchase_Click, next to
        /// the link held by the main window.
        /// </summary>
        private const string DefaultLink = "http://www.vendor-site.example/redir.php?id=15942";

        /// <summary>
        /// Registered so XAML bindings can reach playback state; the constructor fills it from the
        /// main window, and ToggleButton_PreviewMouseLeftButtonDown reads IsShowProIcon from it.
        /// </summary>
        public static readonly DependencyProperty VideoPlaybackViewModelProperty = DependencyProperty.Register("VideoPlaybackViewModel", typeof(VideoPlaybackViewModel), typeof(SubtitleEditControl));
        public VideoPlaybackViewModel VideoPlaybackViewModel
        {
            get { return (VideoPlaybackViewModel)GetValue(VideoPlaybackViewModelProperty); }
            set { SetValue(VideoPlaybackViewModelProperty, value); }
        }

        public SubtitleEditControl()
        {
            InitializeComponent();

            // The cast result is used without a null test, so the control must be created while
            // Application.Current.MainWindow is a MainWindow, or the next line throws.
            MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
            DataContext = mainWindow.SubtitleViewModel;
            VideoPlaybackViewModel = mainWindow.VideoPlaybackViewModel;

            // Attaching the key handler on Loaded and detaching it on Unloaded means a control
            // that leaves the tree and is loaded again holds one subscription, not a growing stack
            // of them.
            Loaded += SubtitleEditControl_Loaded;
            Unloaded += SubtitleEditControl_Unloaded;
        }

        private void SubtitleEditControl_Unloaded(object sender, RoutedEventArgs e)
        {
            this.PreviewKeyDown -= SubtitleEditControl_KeyDown;
        }

        private void SubtitleEditControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.PreviewKeyDown += SubtitleEditControl_KeyDown;
        }

        private void SubtitleEditControl_KeyDown(object sender, KeyEventArgs e)
        {
            SubtitleViewModel model = this.DataContext as SubtitleViewModel;
            // PreviewKeyDown tunnels, so Return is seen here before the TimeShowEdit handles it;
            // model is read only after the source and key tests pass, so other keys never touch
            // it.
            if (e.Source is TimeShowEdit && e.Key == Key.Return && model.IsManualEditSubtitle)
            {
                //カーソルを外す
                listborder.Focus();
            }
        }

        /// <summary>
        /// Giving focus to the list border takes it away from any text box in the rows, so that
        /// box's LostFocus handler runs and ends its pending edit.
        /// </summary>
        private void listborder_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            listborder.Focus();
        }

        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            bord.Focus();
        }

        void Text_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Text captured in Text_GotFocus; Text_LostFocus compares the item's current text with it
        /// to decide whether the text changed and needs translating.
        /// </summary>
        String oldText;
        /// <summary>
        /// Brings the row into view, makes the item the only selection on the timeline if it is not
        /// already selected, then opens a PropertyChanged undo action that Text_LostFocus closes
        /// with EndAction.
        /// </summary>
        private void Text_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb != null)
            {
                SubtitleItem item = tb.DataContext as SubtitleItem;
                if (item != null)
                {
                    item.ItemEventHelper.ScrollToView();

                    SubtitleViewModel viewModel = this.DataContext as SubtitleViewModel;
                    // When the item is already selected, clearing and setting the selection again
                    // is skipped.
                    if (viewModel.SubtitleTrack.SelectItem != item)
                    {
                        viewModel.SubtitleTrack.TimelineViewModel.ClearAllSelectors();
                        viewModel.SubtitleTrack.SetSelector(item, true, true);
                    }

                    item.StartAction(UndoType.PropertyChanged);
                    oldText = item.Text;
                }
            }
        }
        /// <summary>
        /// Same selection steps as Text_GotFocus, but the undo action is opened on the item's
        /// TranslateItem, and only when one exists; translateText_LostFocus closes it under the
        /// same null test.
        /// </summary>
        private void translateText_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb != null)
            {
                SubtitleItem item = tb.DataContext as SubtitleItem;
                if (item != null)
                {
                    item.ItemEventHelper.ScrollToView();

                    SubtitleViewModel viewModel = this.DataContext as SubtitleViewModel;
                    if (viewModel.SubtitleTrack.SelectItem != item)
                    {
                        viewModel.SubtitleTrack.TimelineViewModel.ClearAllSelectors();
                        viewModel.SubtitleTrack.SetSelector(item, true, true);
                    }

                    if (item.TranslateItem != null)
                    {
                        item.TranslateItem.StartAction(UndoType.PropertyChanged);
                    }
                }
            }
        }
        /// <summary>
        /// Closes the undo action opened in Text_GotFocus, then asks for a translation only if
        /// auto-translate is on, the text differs from oldText, and the split button is not being
        /// pressed. Example: oldText "Hello" edited to "Hello there" with auto-translate on calls
        /// SubtitleTranslation(item); unchanged text sends nothing.
        /// </summary>
        private void Text_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb != null)
            {
                SubtitleItem item = tb.DataContext as SubtitleItem;
                if (item != null)
                {
                    item.EndAction(true);

                    MainWindow mw = Application.Current.MainWindow as MainWindow;

                    // The split button's mouse-down sets isSplitClick before the text box loses
                    // focus, so a split press does not also start a translation here.
                    if (mw.SubtitleViewModel.IsEnableAutoTranslate && oldText != item.Text && !isSplitClick)
                    {
                        mw.SubtitleViewModel.SubtitleTranslation(item);
                    }
                }
            }
        }
        private void translateText_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb != null)
            {
                SubtitleItem item = tb.DataContext as SubtitleItem;
                if (item != null)
                {
                    if (item.TranslateItem != null)
                    {
                        item.TranslateItem.EndAction(true);
                    }
                }
            }
        }

        /// <summary>
        /// Besides switching panels through ManualEditSubtitle, marks the playback window, when
        /// there is one, as having had the manual subtitle button clicked.
        /// </summary>
        public void ManualEditSubtitleButton_Click(object sender, RoutedEventArgs e)
        {
            ManualEditSubtitle();

            var mw = Application.Current.MainWindow as MainWindow;
            if (mw != null && mw.VideoPlaybackViewModel != null && mw.VideoPlaybackViewModel.PlaybackWindow != null)
            {
                mw.VideoPlaybackViewModel.PlaybackWindow.IsManualSubtitleClicked = true;

            }
        }

        /// <summary>
        /// Selects the text panel and deselects both style panels, so only one of the three flags
        /// is true after the call.
        /// </summary>
        public void ManualEditSubtitle()
        {
            MainWindow mw = Application.Current.MainWindow as MainWindow;
            if (mw != null && mw.SubtitleViewModel != null)
            {
                mw.SubtitleViewModel.IsTextSelected = true;
                mw.SubtitleViewModel.IsSubtitleStyleSelected = false;
                mw.SubtitleViewModel.IsTranslateStyleSelected = false;
            }
        }

        /// <summary>
        /// Sets IsRefreshAccountInfo before the thread starts, runs GetAccountInformation off the
        /// UI thread, and clears the flag through the dispatcher so that change happens on the UI
        /// thread.
        /// </summary>
        private void RefreshAccount_Click(object sender, RoutedEventArgs e)
        {
            MainWindow mw = Application.Current.MainWindow as MainWindow;
            mw.SubtitleViewModel.IsRefreshAccountInfo = true;

            Thread t = new Thread(() =>
            {
                mw.GetAccountInformation();
                Application.Current.Dispatcher.BeginInvoke(
                    new Action(() =>
                    {
                        mw.SubtitleViewModel.IsRefreshAccountInfo = false;
                    }));
            });
            t.Start();
        }
        /// <summary>
        /// Fetches the purchase link only when none is stored yet, then opens it with DefaultLink
        /// as the fallback.
        /// </summary>
        private void Purchase_Click(object sender, RoutedEventArgs e)
        {
            MainWindow mw = Application.Current.MainWindow as MainWindow;
            if (string.IsNullOrEmpty(mw.NSRPurchaselink))
            {
                mw.GetPurchaseLink();
            }
            mw.OpenPurchaseLink(mw.NSRPurchaselink, DefaultLink);
        }

        /// <summary>
        /// Public entry point for scrolling the subtitle list to a given item.
        /// </summary>
        public void ScrollIntoView(VisualItem subtitle)
        {
            subtitleListbox.ScrollIntoView(subtitle);
        }

        /// <summary>
        /// Opens an undo action when a start-time field takes focus; StartTime_LostFocus then
        /// commits the value through the track or rolls it back.
        /// </summary>
        private void StartTime_GotFocus(object sender, RoutedEventArgs e)
        {
            FrameworkElement fe = e.Source as FrameworkElement;
            if (fe != null)
            {
                SubtitleItem vistualItem = fe.DataContext as SubtitleItem;
                if (vistualItem != null)
                {
                    vistualItem.StartAction(UndoType.PropertyChanged);
                }
            }
        }

        /// <summary>
        /// The frame entered in the field is read back from StartTimeFrame; CanSetStartTime checks
        /// it against the track, and on refusal the item reverts to OldStartTimeFrame instead of
        /// keeping an invalid start.
        /// </summary>
        private void StartTime_LostFocus(object sender, RoutedEventArgs e)
        {
            FrameworkElement fe = e.Source as FrameworkElement;
            if (fe != null)
            {
                SubtitleItem vistualItem = fe.DataContext as SubtitleItem;
                if (vistualItem != null)
                {
                    SubtitleViewModel viewModel = this.DataContext as SubtitleViewModel;
                    if (viewModel.SubtitleTrack.CanSetStartTime(vistualItem, vistualItem.StartTimeFrame))
                    {
                        viewModel.SubtitleTrack.SetStartTime(vistualItem, vistualItem.StartTimeFrame, true);
                    }
                    else
                    {
                        vistualItem.StartTimeFrame = vistualItem.OldStartTimeFrame;
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of StartTime_GotFocus for the end-time field.
        /// </summary>
        private void EndTime_GotFocus(object sender, RoutedEventArgs e)
        {
            FrameworkElement fe = e.Source as FrameworkElement;
            if (fe != null)
            {
                SubtitleItem vistualItem = fe.DataContext as SubtitleItem;
                if (vistualItem != null)
                {
                    vistualItem.StartAction(UndoType.PropertyChanged);
                }
            }
        }

        /// <summary>
        /// Mirror of StartTime_LostFocus: CanSetEndTime decides between committing EndTimeFrame
        /// through SetEndTime and restoring OldEndTimeFrame.
        /// </summary>
        private void EndTime_LostFocus(object sender, RoutedEventArgs e)
        {
            FrameworkElement fe = e.Source as FrameworkElement;
            if (fe != null)
            {
                SubtitleItem vistualItem = fe.DataContext as SubtitleItem;
                if (vistualItem != null)
                {
                    SubtitleViewModel viewModel = this.DataContext as SubtitleViewModel;
                    if (viewModel.SubtitleTrack.CanSetEndTime(vistualItem, vistualItem.EndTimeFrame))
                    {
                        viewModel.SubtitleTrack.SetEndTime(vistualItem, vistualItem.EndTimeFrame, true);
                    }
                    else
                    {
                        vistualItem.EndTimeFrame = vistualItem.OldEndTimeFrame;
                    }
                }
            }
        }

        /// <summary>
        /// The flag is true only when text lies on both sides of the caret: for "Hello" (length 5),
        /// caret 0 or 5 disables splitting and caret 1 to 4 enables it.
        /// </summary>
        private void Text_SelectionChanged(object sender, RoutedEventArgs e)
        {
            FrameworkElement fe = e.Source as FrameworkElement;
            if (fe != null)
            {
                SubtitleItem si = fe.DataContext as SubtitleItem;

                if (si != null)
                {
                    //splitボタンを有効にするかを設定
                    bool splitEnabling = false;
                    TextBox tb = sender as TextBox;
                    if (tb != null)
                    {
                        int caretIndex = tb.CaretIndex;
                        if (caretIndex > 0 && caretIndex < tb.Text.Length)
                        {
                            splitEnabling = true;
                        }
                    }
                    si.IsSplitEnabled = splitEnabling;
                }
            }
        }

        /// <summary>
        /// The button lives in the row template, so the row's text box is found by walking up to
        /// the ListBoxItem and down to the child named "subtitleText"; its caret index and text
        /// length go to SplitItem as start and end.
        /// </summary>
        private void SplitBtn_Click(object sender, RoutedEventArgs e)
        {
            FrameworkElement fe = e.Source as FrameworkElement;
            if (fe != null)
            {
                FrameworkElement parent = fe.FindParentByType(typeof(ListBoxItem));
                if (parent != null)
                {
                    TextBox tb = parent.FindChildByName("subtitleText") as TextBox;
                    if (tb != null)
                    {
                        int start = tb.CaretIndex;
                        int end = tb.Text.Length;
                        SubtitleItem item = fe.DataContext as SubtitleItem;
                        if (item != null)
                        {
                            SubtitleViewModel viewModel = this.DataContext as SubtitleViewModel;
                            if (viewModel != null)
                            {
                                viewModel.SubtitleTrack.SplitItem(item, start, end);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Requests a translation for the row without the auto-translate and changed-text tests
        /// that Text_LostFocus applies.
        /// </summary>
        private void RefreshBtn_Click(object sender, RoutedEventArgs e)
        {
            FrameworkElement fe = e.Source as FrameworkElement;
            if (fe != null)
            {
                SubtitleItem item = fe.DataContext as SubtitleItem;
                if (item != null)
                {
                    MainWindow mw = Application.Current.MainWindow as MainWindow;
                    if (mw != null && mw.SubtitleViewModel != null)
                    {
                        mw.SubtitleViewModel.SubtitleTranslation(item);
                    }
                }
            }
        }

        private void ShiftSubtitleTimesBtn_Click(object sender, RoutedEventArgs e)
        {
            ShiftSubtitleTimesDialog dialog = new ShiftSubtitleTimesDialog();
            // With the active window as owner, the modal dialog stays above it; ShowDialog blocks
            // until the dialog closes.
            dialog.Owner = Application.Current.FindActiveWindow();
            dialog.ShowDialog();
        }

        /// <summary>
        /// Set in SplitBtn_PreviewMouseLeftButtonDown, cleared in
        /// SplitBtn_PreviewMouseLeftButtonUp, and read by Text_LostFocus.
        /// </summary>
        bool isSplitClick;

        /// <summary>
        /// Marking the preview event handled keeps the click from reaching the checkbox, so its
        /// state stays as it was when the license check fails; the check is skipped when
        /// App.IsVLProduct is true.
        /// </summary>
        private void TranslateCheckbox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!App.IsVLProduct && !LicenseHelper.CheckLicense("NSR_Translation", true, false))
            {
                e.Handled = true;
                return;
            }
        }

        /// <summary>
        /// Runs the same license check for its effect only; the result is not used.
        /// </summary>
        private void ProButton_Click(object sender, RoutedEventArgs e)
        {
            if (!App.IsVLProduct)
            {
                LicenseHelper.CheckLicense("NSR_Translation", true, false);
            }
        }

        private void SplitBtn_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            isSplitClick = true;
        }

        private void SplitBtn_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            isSplitClick = false;
        }

        private void AutoGrid_Initialized(object sender, EventArgs e)
        {

        }

        private void ManualGrid_Initialized(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Blocks the toggle the same way, but only while the playback view model reports
        /// IsShowProIcon.
        /// </summary>
        private void ToggleButton_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if(VideoPlaybackViewModel.IsShowProIcon && !App.IsVLProduct && !LicenseHelper.CheckLicense("NSR_Translation", true, false))
            {
                e.Handled = true;
                return;
            };
        }
    }
}
