/*
 * Lets the user move subtitle lines on the main window's timeline earlier or later by a number of
 * frames. The lines moved are all lines, only the selected ones, or the selected line and every
 * line after it. The constructor copies the frame rate and the duration in frames from the main
 * window's timeline view model, and the three dependency properties are bound through DataContext.
 * On OK the handler picks an index range, rejects moves that would overlap lines that stay put,
 * and asks before lines cross zero or the duration. It then shifts, trims or deletes lines and
 * records the changed ones as one undo operation in VideoEditHistory.
 */
using CommonUI.Controls;
using DorleRex;
using DorleRex.Helper;
using DorleRex.Resources;
using DorleRex.Timeline;
using DorleRex.Timeline.ViewModels;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Linq;

namespace DorleRex.Dialog
{
    /// <summary>
    /// ShiftSubtitleTimesDialog.xaml 的交互逻辑
    /// </summary>
    public partial class ShiftSubtitleTimesDialog : ShellDialogWindow
    {
        /// <summary>
        /// Which lines move: AllLines, SelectedLine or SelectedAndSubsequentLines, the three values
        /// the OK handler tests.
        /// </summary>
        public static readonly DependencyProperty ShiftTypeProperty =
            DependencyProperty.Register("ShiftType", typeof(ShiftSubtitleTimeType), typeof(ShiftSubtitleTimesDialog));

        public ShiftSubtitleTimeType ShiftType
        {
            get
            {
                return (ShiftSubtitleTimeType)GetValue(ShiftTypeProperty);
            }
            set
            {
                SetValue(ShiftTypeProperty, value);
            }
        }

        /// <summary>
        /// True subtracts ShiftTime from the line times (toward zero), false adds it.
        /// </summary>
        public static readonly DependencyProperty IsEarlierProperty =
            DependencyProperty.Register("IsEarlier", typeof(bool), typeof(ShiftSubtitleTimesDialog));

        public bool IsEarlier
        {
            get
            {
                return (bool)GetValue(IsEarlierProperty);
            }
            set
            {
                SetValue(IsEarlierProperty, value);
            }
        }

        /// <summary>
        /// Shift amount in frames, the same unit as StartTimeFrame and EndTimeFrame; only values
        /// above zero change anything.
        /// </summary>
        public static readonly DependencyProperty ShiftTimeProperty =
            DependencyProperty.Register("ShiftTime", typeof(long), typeof(ShiftSubtitleTimesDialog));

        public long ShiftTime
        {
            get
            {
                return (long)GetValue(ShiftTimeProperty);
            }
            set
            {
                SetValue(ShiftTimeProperty, value);
            }
        }

        public double FrameRate { get; set; }
        /// <summary>
        /// Duration in frames, the upper bound for shifted lines; stays 0 when the main window is
        /// not a MainWindow.
        /// </summary>
        public long Duration { get; set; }

        public ShiftSubtitleTimesDialog()
        {
            MainWindow mw = Application.Current.MainWindow as MainWindow;
            if (mw != null)
            {
                FrameRate = mw.TimelineViewModel.FrameRate;
                // The duration is turned into a frame count so it can be compared directly with
                // the frame-based item times.
                Duration = RefTime.DurationToFrameCount(mw.TimelineViewModel.Duration, FrameRate);
            }

            ShiftType = ShiftSubtitleTimeType.AllLines;
            ShiftTime = 0;
            IsEarlier = true;

            // DataContext is set before InitializeComponent so the XAML bindings resolve against
            // these properties as soon as they are created.
            DataContext = this;
            InitializeComponent();
        }

        private void Move_MouseMove(object sender, MouseEventArgs e)
        {
            // DragMove throws unless the left button is down, so the drag only starts while it is
            // pressed.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // Reports a cancelled dialog to a ShowDialog caller.
            this.DialogResult = false;
            this.Close();
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // Pushes text still being typed into ShiftTime before it is read; otherwise an
            // unconfirmed entry would be ignored.
            shiftTimeEdit.CommitText();

            // A zero shift skips all work and just closes the dialog.
            if (ShiftTime > 0)
            {
                MainWindow mw = Application.Current.MainWindow as MainWindow;
                if (mw != null)
                {
                    int start = 0;
                    // For an empty track end is -1, so every loop below runs zero times and the
                    // range lookups are skipped.
                    int end = mw.TimelineViewModel.SubtitleTrack.Items.Count - 1;
                    if (ShiftType != ShiftSubtitleTimeType.AllLines)
                    {
                        // Without a selection nothing can be shifted in the two selection modes,
                        // so the dialog closes unchanged.
                        if (mw.TimelineViewModel.SubtitleTrack.SelectItem == null)
                        {
                            this.Close();
                            return;
                        }

                        //只有一条字幕被选中，或者多于一条字幕被选中
                        var firstSelectedItem = mw.TimelineViewModel.SubtitleTrack.Items.FirstOrDefault(item => item.IsSelected);
                        // For SelectedAndSubsequentLines the range runs from the first selected
                        // line to the last line of the track.
                        start = mw.TimelineViewModel.SubtitleTrack.Items.IndexOf(firstSelectedItem);
                    }

                    if (ShiftType == ShiftSubtitleTimeType.SelectedLine)
                    {
                        var firstSelectedItem = mw.TimelineViewModel.SubtitleTrack.Items.FirstOrDefault(item => item.IsSelected);
                        // For SelectedLine the range is bounded by the first and last selected
                        // lines; unselected lines inside it are skipped in the loops below.
                        start = mw.TimelineViewModel.SubtitleTrack.Items.IndexOf(firstSelectedItem);

                        var lastSelectedItem = mw.TimelineViewModel.SubtitleTrack.Items.LastOrDefault(item => item.IsSelected);
                        end = mw.TimelineViewModel.SubtitleTrack.Items.IndexOf(lastSelectedItem);
                    }

                    long newStart = 0;
                    long newEnd = 0;

                    //先检查是否与其他字幕冲突, 不与已选择的字幕集合冲突
                    if (ShiftType == ShiftSubtitleTimeType.SelectedLine ||
                        (ShiftType == ShiftSubtitleTimeType.SelectedAndSubsequentLines && IsEarlier == true))
                    {
                        // Moving all lines keeps their spacing, and moving the selected line and
                        // all following ones later only pushes lines away from the ones before
                        // them, so only these two cases can run into a line that stays put.
                        bool hasConflictItem = false;
                        for (int i = start; i <= end; ++i)
                        {
                            var item = mw.TimelineViewModel.SubtitleTrack.Items.ElementAt(i) as SubtitleItem;
                            if (ShiftType == ShiftSubtitleTimeType.SelectedLine && !item.IsSelected)
                            {
                                continue;
                            }

                            if (IsEarlier)
                            {
                                newStart = item.StartTimeFrame - ShiftTime;
                                newEnd = item.EndTimeFrame - ShiftTime;

                                // Only unselected lines before the last selected one are tested
                                // (before the first selected one when all following lines move),
                                // because moving earlier can only run into lines that come before
                                // it.
                                var lastSelectedItem = mw.TimelineViewModel.SubtitleTrack.Items.LastOrDefault(it => it.IsSelected);
                                if (lastSelectedItem == null)
                                {
                                    continue;
                                }
                                var lastSelectedIndex = mw.TimelineViewModel.SubtitleTrack.Items.IndexOf(lastSelectedItem);
                                if (mw.TimelineViewModel.SubtitleTrack.Items.Any(it => (
                                            !it.IsSelected && it.Position - 1 < lastSelectedIndex
                                            && (ShiftType == ShiftSubtitleTimeType.SelectedLine || it.Position - 1 < start)
                                            && it.StartTimeFrame < newEnd && it.EndTimeFrame > newStart)))//时间段重叠表示冲突：newStart < CurStartTime < newEnd || newStart < nextStartTime < newEnd
                                {
                                    //Conflict
                                    hasConflictItem = true;
                                    break;
                                }
                                else
                                {
                                    continue;
                                }
                            }
                            else
                            {
                                // Only SelectedLine reaches this branch; here the lines tested are
                                // unselected lines after the first selected one.
                                newStart = item.StartTimeFrame + ShiftTime;
                                newEnd = item.EndTimeFrame + ShiftTime;

                                var firstSelectedItem = mw.TimelineViewModel.SubtitleTrack.Items.FirstOrDefault(it => it.IsSelected);
                                if (firstSelectedItem != null)
                                {
                                    var firstSelectedIndex = mw.TimelineViewModel.SubtitleTrack.Items.IndexOf(firstSelectedItem);
                                    if (mw.TimelineViewModel.SubtitleTrack.Items.Any(it => (
                                            !it.IsSelected && it.Position - 1 > firstSelectedIndex
                                            && it.StartTimeFrame < newEnd && it.EndTimeFrame > newStart)))
                                    {
                                        //Conflict
                                        hasConflictItem = true;
                                        break;
                                    }
                                }
                            }
                        }

                        // Returns without closing so the user can change the amount and try again.
                        if (hasConflictItem)
                        {
                            UXMessageBox.Show(Strings.IDS_TIME_SHIFT_CONFLICTS, Strings.IDS_APPLICATION_TITLE, MessageBoxButton.OK);
                            return;
                        }
                    }

                    //再检查是否越界（预期时间小于0或者大于视频长度），询问
                    if (IsEarlier && end >= 0)
                    {
                        // Moving earlier, the line at start is checked for dropping below 0;
                        // moving later, the line at end is checked against Duration.
                        var item = mw.TimelineViewModel.SubtitleTrack.Items.ElementAt(start);
                        newStart = item.StartTimeFrame - ShiftTime;
                    }
                    else if (end >= 0)
                    {
                        var item = mw.TimelineViewModel.SubtitleTrack.Items.ElementAt(end);
                        newEnd = item.EndTimeFrame + ShiftTime;
                    }

                    if (newStart < 0 || newEnd > Duration)
                    {
                        // Answering No closes the dialog without changing any line; Yes continues,
                        // and the loops below trim or delete lines that cross the bounds.
                        if (UXMessageBox.Show(Strings.IDS_SUBTITLE_OUT_OF_RANGE, Strings.IDS_APPLICATION_TITLE, MessageBoxButton.YesNo) == MessageBoxResult.No)
                        {
                            //直接关闭对话框
                            this.Close();
                            return;
                        }
                    }

                    //执行偏移
                    var op = new UndoRedoOperation();
                    // Only used to tell whether positions must be renumbered after the loops.
                    var itemsToDelete = new List<SubtitleItem>();

                    // Snapshot of the items: DeleteItem removes lines from the track during the
                    // loops, and indexing this copy keeps i on the same lines.
                    var subtitleItems = mw.TimelineViewModel.SubtitleTrack.Items.OfType<SubtitleItem>().ToList();

                    if (IsEarlier)
                    {
                        for (int i = start; i <= end; ++i)
                        {
                            var item = subtitleItems.ElementAt(i);
                            if (ShiftType == ShiftSubtitleTimeType.SelectedLine && !item.IsSelected)
                            {
                                continue;
                            }

                            newStart = item.StartTimeFrame - ShiftTime;
                            newEnd = item.EndTimeFrame - ShiftTime;

                            // A line whose end reaches 0 or less is deleted, and the delete is
                            // still recorded for undo. Example: 20–40 shifted 50 earlier gives end
                            // -10 and is removed.
                            if (newEnd <= 0)
                            {
                                itemsToDelete.Add(item);
                                mw.TimelineViewModel.SubtitleTrack.DeleteItem(item, false);
                                item.StartAction(UndoType.Delete);
                                item.EndAction(false);
                                op.Items.Add(item);
                            }
                            else
                            {
                                // Only the start is clamped, so 30–80 shifted 50 earlier becomes
                                // 0–30 and ends up shorter.
                                if (newStart < 0)
                                {
                                    newStart = 0;
                                }

                                item.StartAction(UndoType.PropertyChanged);
                                item.StartTimeFrame = newStart;
                                item.EndTimeFrame = newEnd;
                                // EndAction's result decides whether the change is recorded; items
                                // for which it returns false stay out of the undo operation.
                                if (item.EndAction(false))
                                {
                                    op.Items.Add(item);
                                }
                            }
                        }
                    }
                    else//IsLater
                    {
                        // Later shifts walk the range from the last line back to the first.
                        for (int i = end; i >= start; --i)
                        {
                            var item = subtitleItems.ElementAt(i);
                            if (ShiftType == ShiftSubtitleTimeType.SelectedLine && !item.IsSelected)
                            {
                                continue;
                            }

                            newStart = item.StartTimeFrame + ShiftTime;
                            newEnd = item.EndTimeFrame + ShiftTime;

                            // A line starting at or after Duration is deleted; one that only runs
                            // past it has its end cut to Duration.
                            if (newStart >= Duration)
                            {
                                itemsToDelete.Add(item);
                                mw.TimelineViewModel.SubtitleTrack.DeleteItem(item, false);
                                item.StartAction(UndoType.Delete);
                                item.EndAction(false);
                                op.Items.Add(item);
                            }
                            else
                            {
                                if (newEnd > Duration)
                                {
                                    newEnd = Duration;
                                }

                                item.StartAction(UndoType.PropertyChanged);
                                item.StartTimeFrame = newStart;
                                item.EndTimeFrame = newEnd;
                                if (item.EndAction(false))
                                {
                                    op.Items.Add(item);
                                }
                            }
                        }
                    }

                    //重新调整字幕的Postion
                    if (itemsToDelete.Count() > 0)
                    {
                        // After deletions, positions are renumbered 1, 2, 3… in track order so the
                        // Position - 1 index comparisons match the list again.
                        long position = 0;
                        foreach (var item in mw.TimelineViewModel.SubtitleTrack.Items)
                        {
                            (item as SubtitleItem).Position = position + 1;
                            position++;
                        }
                    }

                    // An empty operation is not added, so a shift that changed nothing leaves no
                    // undo entry.
                    if (op.Items.Count > 0)
                    {
                        VideoEditHistory.AddHistory(op);
                    }
                }
            }
            this.Close();
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            // Closes without setting DialogResult.
            this.Close();
        }

        private void TimeShowEdit_GotFocus(object sender, RoutedEventArgs e)
        {
        }

        private void TimeShowEdit_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void bord_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            bord.Focus();
        }
    }
}
