/*
 * Code-behind for the subtitle editing panel, bound to the main window's subtitle view model.
 * Focus events on each subtitle's text and time fields bracket edits as undo actions. Leaving a
 * time field commits the typed frame through the timeline view model, or restores the old frame if
 * the new one is rejected. The panel can also put a new edit timeline into the playback window,
 * refresh account information on a worker thread, and open a purchase page in the browser.
 */
using ModelsLibrary.Common;
using DorleRex.control;
using DorleRex.Subtitle.ViewModels;
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DorleRex.Subtitle.View
{
    /// <summary>
    /// SubtitleEditControl.xaml 的交互逻辑
    /// </summary>
    public partial class SubtitleEditControl : UserControl
    {
        /// <summary>
        /// Timeline editor that is shown in the playback window; each ManualEditSubtitle call
        /// replaces it, and Unloaded clears it.
        /// </summary>
        EditTimeline _editTimelineControl = null;
        const string DefaultLink = "http://www.vendor.example/redir.php?id=15942";

        public SubtitleEditControl()
        {
            InitializeComponent();
            // The application's main window must be a MainWindow; otherwise the cast yields null
            // and the next line throws.
            MainWindow w = System.Windows.Application.Current.MainWindow as MainWindow;
            this.DataContext = w.SubtitleViewModel;

            // Loaded can fire more than once, so the key handler is added on Loaded and removed on
            // Unloaded to keep exactly one subscription while the control is shown.
            Loaded += SubtitleEditControl_Loaded;
            Unloaded += SubtitleEditControl_Unloaded;
        }

        private void SubtitleEditControl_Unloaded(object sender, RoutedEventArgs e)
        {
            PreviewKeyDown -= SubtitleEditControl_KeyDown;
            _editTimelineControl = null;
        }

        private void SubtitleEditControl_Loaded(object sender, RoutedEventArgs e)
        {
            PreviewKeyDown += SubtitleEditControl_KeyDown;
        }

        private void SubtitleEditControl_KeyDown(object sender, KeyEventArgs e)
        {
            if (!(this.DataContext is DorleRex.ViewModels.SubtitleViewModel subtitleModel))
                return;

            // Return in a time editor during manual editing sends focus to the list border, which
            // takes focus away from the time editor.
            if ((e.Source is TimeShowEdit) &&
                e.Key == Key.Return &&
                subtitleModel.IsManualEditSubtitle)
            {
                this.listborder.Focus();
            }
        }

        private void listborder_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            listborder.Focus();
        }

        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            bord.Focus();
        }

        private void Text_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Gives a focused text box's subtitle the view: scrolls it into view, makes it the only
        /// selected item if it was not already, and opens a PropertyChanged undo action that
        /// Text_LostFocus closes.
        /// </summary>
        private void Text_GotFocus(object sender, RoutedEventArgs e)
        {
            var t = sender as TextBox;
            if (t == null)
                return;
            var subItem = t.DataContext as SubtitleItem;
            if (subItem == null)
                return;
            subItem.ItemEventHelper.ScrollToView();
            // if not selected
            var vm = DataContext as DorleRex.ViewModels.SubtitleViewModel;
            // Assumes the DataContext is the subtitle view model; any other value makes vm null
            // and this line throws.
            if (vm.TimelineViewModel.SelectItem != subItem)
            {
                vm.TimelineViewModel.ClearAllSelectors();
                vm.TimelineViewModel.SetSelector(subItem, true);
            }
            subItem.StartAction(UndoType.PropertyChanged);
        }

        private void Text_LostFocus(object sender, RoutedEventArgs e)
        {
            var t = sender as TextBox;
            if (t == null)
                return;
            var subItem = t.DataContext as SubtitleItem;
            if (subItem == null)
                return;
            // Closes the undo action opened in Text_GotFocus.
            subItem.EndAction(true);
        }

        public void ManualEditSubtitleButton_Click(object sender, RoutedEventArgs e)
        {
            ManualEditSubtitle();

            if (Application.Current.MainWindow is MainWindow w
                && w.VideoPlaybackViewModel != null
                && w.VideoPlaybackViewModel.PlaybackWindow != null)
                w.VideoPlaybackViewModel.PlaybackWindow.IsManualSubtitleClicked = true;
        }

        /// <summary>
        /// Turns on text selection, refreshes the timeline, then builds a new EditTimeline; it is
        /// shown only when a playback window exists.
        /// </summary>
        public void ManualEditSubtitle()
        {
            MainWindow w = Application.Current.MainWindow as MainWindow;
            if (w != null && w.SubtitleViewModel != null)
            {
                w.SubtitleViewModel.IsTextSelected = true;
                w.SubtitleViewModel.TimelineViewModel.Update();
            }
            _editTimelineControl = null;
            _editTimelineControl = new EditTimeline();
            if (w != null && w.VideoPlaybackViewModel != null && w.VideoPlaybackViewModel.PlaybackWindow != null)
                w.VideoPlaybackViewModel.PlaybackWindow.timelineControl.Content = _editTimelineControl;
        }

        private void RefreshAccount_Click(object sender, RoutedEventArgs e)
        {
            MainWindow w = Application.Current.MainWindow as MainWindow;
            w.SubtitleViewModel.IsRefreshAccountInfo = true;
            // Runs the account query off the UI thread; the busy flag, set just before, is cleared
            // back on the UI thread through the dispatcher once GetAccountInformation returns.
            Thread thread = new Thread(() =>
            {
                w.GetAccountInformation();
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    w.SubtitleViewModel.IsRefreshAccountInfo = false;
                }));
            });
            thread.Start();
        }

        private void Purchase_Click(object sender, RoutedEventArgs e)
        {
            MainWindow w = Application.Current.MainWindow as MainWindow;

            // Fetches the purchase link only when none is cached yet.
            if (string.IsNullOrEmpty(w.NSRPurchaselink))
            {
                w.GetPurchaseLink();
            }

            if (!string.IsNullOrEmpty(w.NSRPurchaselink) && w.SasInformation != null
                && !string.IsNullOrEmpty(w.SasInformation.Account))
            {
                string billEmail = "BILL_EMAIL=";
                string end = "&URL";
                string account = "xxx@vendor.example";
                // If the link already has a BILL_EMAIL parameter, the placeholder account text
                // inside it is replaced by the user's account; this happens only when the
                // placeholder is found past the link's first character.
                if (w.NSRPurchaselink.IndexOf(billEmail) >= 0)
                {
                    if (w.NSRPurchaselink.IndexOf(account) > 0)
                    {
                        Process.Start(w.NSRPurchaselink.Replace(account, w.SasInformation.Account));
                        return;
                    }
                }
                else
                {
                    // Without BILL_EMAIL, extra account text is spliced in just before the "&URL"
                    // parameter; for "a?x=1&URL=b" the index is 5, so "a?x=1" comes first and
                    // "&URL=b" stays at the end.
                    int index = w.NSRPurchaselink.IndexOf(end);
                    if (index >= 0)
                    {
                        Process.Start(w.NSRPurchaselink.Substring(0, index)
                       + "&" + account + w.SasInformation.Account + w.NSRPurchaselink.Substring(index, w.NSRPurchaselink.Length - index));
                        return;
                    }
                }
            }
            // Reached when there is no link or account, or when neither pattern matched.
            Process.Start(DefaultLink);
        }

        public void ScrollIntoView(SubtitleItem subtitle)
        {
            this.subtitleListbox.ScrollIntoView(subtitle);
        }

        private void StartTime_GotFocus(object sender, RoutedEventArgs e)
        {
            // Uses e.Source instead of sender, so the subtitle is read from the element that
            // actually took focus.
            var t = e.Source as FrameworkElement;
            if (t == null)
                return;
            var subItem = t.DataContext as SubtitleItem;
            if (subItem == null)
                return;
            subItem.StartAction(UndoType.PropertyChanged);
        }

        /// <summary>
        /// Commits the edited start frame if the timeline view model allows it; otherwise the edit
        /// is rolled back to OldStartTimeFrame.
        /// </summary>
        private void StartTime_LostFocus(object sender, RoutedEventArgs e)
        {
            var t = e.Source as FrameworkElement;
            if (t == null)
                return;
            var subItem = t.DataContext as SubtitleItem;
            if (subItem == null)
                return;
            // Assumes the main window is a MainWindow with a subtitle view model.
            TimelineViewModel vm = (Application.Current.MainWindow as MainWindow).SubtitleViewModel.TimelineViewModel;
            if (vm.CanSetStartTime(subItem, subItem.StartTimeFrame))
                vm.SetStartTime(subItem, subItem.StartTimeFrame, true);
            else
                subItem.StartTimeFrame = subItem.OldStartTimeFrame;
        }

        private void EndTime_GotFocus(object sender, RoutedEventArgs e)
        {
            var t = e.Source as FrameworkElement;
            if (t == null)
                return;
            var subItem = t.DataContext as SubtitleItem;
            if (subItem == null)
                return;
            subItem.StartAction(UndoType.PropertyChanged);
        }

        /// <summary>
        /// Mirrors StartTime_LostFocus for the end frame, falling back to OldEndTimeFrame when
        /// CanSetEndTime refuses.
        /// </summary>
        private void EndTime_LostFocus(object sender, RoutedEventArgs e)
        {
            var t = e.Source as FrameworkElement;
            if (t == null)
                return;
            var subItem = t.DataContext as SubtitleItem;
            if (subItem == null)
                return;
            TimelineViewModel vm = (Application.Current.MainWindow as MainWindow).SubtitleViewModel.TimelineViewModel;
            if (vm.CanSetEndTime(subItem, subItem.EndTimeFrame))
                vm.SetEndTime(subItem, subItem.EndTimeFrame, true);
            else
                subItem.EndTimeFrame = subItem.OldEndTimeFrame;
        }
    }
}
