/*
 * Code-behind for the timeline editor view, which binds to the main window's shared
 * TimelineViewModel and turns mouse clicks on the track grids into cut, split and add-item
 * requests on that view model. Each click handler takes its time position from the vertical cursor
 * marker rather than the raw click point, converting its left margin to a timestamp through the
 * view model's zoom. Loaded and Unloaded subscribe and unsubscribe the view-model listeners as a
 * pair and forward the view to the view model's load commands. The cursor marker's height switches
 * between the tick bar and the full grid while adding or trimming. GetAddItemDuration sizes the
 * preview of a new item so it fits the gap before the next item or the end of playback.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

using DorleRex.Helper;
using DorleRex.Timeline.Control;
using DorleRex.Timeline.View;
using DorleRex.Timeline.Helper;
using DorleRex.Timeline.ViewModels;

namespace DorleRex.Timeline.View
{
    using Helper = DorleRex.Helper;
    /// <summary>
    /// Interaction logic for EditTimeline.xaml
    /// </summary>
    public partial class EditTimeline : UserControl
    {
        /// <summary>
        /// Timestamp captured when the context menu opens and consumed by the add-item menu click;
        /// it stays -1 until the menu has opened once.
        /// </summary>
        private long addPos = -1;
        public EditTimeline()
        {
            InitializeComponent();
            // Assumes the application's main window is a MainWindow; the view shares its
            // TimelineViewModel rather than creating its own.
            var main = (Application.Current.MainWindow) as MainWindow;
            this.DataContext = main.TimelineViewModel;
            this.ShowTimeRelatedControl(true);

            this.Loaded += EditTimeline_Loaded;
            this.Unloaded += EditTimeline_Unloaded;

        }
        private void EditTimeline_Unloaded(object sender, RoutedEventArgs e)
        {
            // Mirrors every subscription made in EditTimeline_Loaded so the long-lived view model
            // holds no handler on an unloaded view.
            this.Timeline_ContentTrackScrollViewer.SizeChanged -= this.Timeline_ContentTrackScrollViewer_SizeChanged;
            ((Application.Current.MainWindow) as MainWindow).TimelineViewModel.PropertyChanged -= TimelineViewModel_PropertyChanged;
            ((Application.Current.MainWindow) as MainWindow).TimelineViewModel.UnLoadedCommand.Execute(this);
        }
        private void EditTimeline_Loaded(object sender, RoutedEventArgs e)
        {
            this.Timeline_ContentTrackScrollViewer.SizeChanged += this.Timeline_ContentTrackScrollViewer_SizeChanged;
            ((Application.Current.MainWindow) as MainWindow).TimelineViewModel.PropertyChanged += TimelineViewModel_PropertyChanged;
            ((Application.Current.MainWindow) as MainWindow).TimelineViewModel.LoadedCommand.Execute(this);

            // By default the cursor marker spans only the time tick bar; the property handler
            // below stretches it while adding or trimming.
            this.CursorMarker.Y2 = this.TimeTickGrid.ActualHeight;
        }
        private void TimelineViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var vm = sender as TimelineViewModel;
            if (vm != null)
            {
                // Only these three flags affect the marker height, so other property changes are
                // ignored.
                if (e.PropertyName == nameof(vm.IsAddingVisualItem) ||
                    e.PropertyName == nameof(vm.IsTrimming) ||
                    e.PropertyName == nameof(vm.IsShowAddVisualItem))
                {
                    // The marker reaches down over the tracks only while an add or trim mode is
                    // active and the add-item area is shown.
                    if ((vm.IsAddingVisualItem || vm.IsTrimming) && vm.IsShowAddVisualItem)
                    {
                        this.CursorMarker.Y2 = this.TimelineGrid.ActualHeight;
                    }
                    else
                    {
                        this.CursorMarker.Y2 = this.TimeTickGrid.ActualHeight;
                    }
                }

            }
        }
        /// <summary>
        /// Each track item's view is handed to its view model, which attaches its mouse handling
        /// (selection, drag, trim thumbs) to it.
        /// </summary>
        private void TrackItem_Loaded(object sender, RoutedEventArgs e)
        {
            ((sender as FrameworkElement).DataContext as VisualItem)?.LoadedCommand.Execute(sender);
        }

        /// <summary>
        /// Pairs with TrackItem_Loaded so the item's view model can detach what it attached to this
        /// view.
        /// </summary>
        private void TrackItem_Unloaded(object sender, RoutedEventArgs e)
        {
            ((sender as FrameworkElement).DataContext as VisualItem)?.UnLoadedCommand.Execute(sender);
        }

        private void Timeline_ContentTrackScrollViewer_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }
        private void ShowTimeRelatedControl(Boolean bShow)
        {
            // Hidden rather than Collapsed, so the tick grid and marker keep their layout space.
            var vis = bShow ? Visibility.Visible : Visibility.Hidden;
            this.TimeTickGrid.Visibility = vis;
            this.CursorMarker.Visibility = vis;
        }

        public void UpdateTimeTickBar()
        {
            this.TickCanvas.InvalidateVisual();
        }

        private void trimgrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

            // mousePos is relative to the clicked grid and pos to TimeBarContainer; their X
            // difference cancels the mouse position and leaves only the horizontal offset between
            // the two elements.
            IInputElement el = (IInputElement)sender;

            var mousePos = e.GetPosition(el);

            var ctrl = this.TimeBarContainer;
            var pos = e.GetPosition(ctrl);

            var viewmodel = this.DataContext as TimelineViewModel;
            if (viewmodel != null && viewmodel.IsTrimming)
            {
                // The cut time comes from the cursor marker shifted into this grid's coordinates;
                // e.g. a marker margin of 200 with the container 30 px right of the grid gives
                // width 230, converted to time at the current zoom. Marking the event handled
                // stops it reaching parent handlers.
                viewmodel.VideoTrack.Cut(TimeLineConstant.ConvertUIWidthToTime(viewmodel.Zoom, this.CursorMarker.Margin.Left + (mousePos.X - pos.X)), false);
                e.Handled = true;

            }

        }

        private void audiogrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

            IInputElement el = (IInputElement)sender;

            var mousePos = e.GetPosition(el);

            var ctrl = this.TimeBarContainer;
            var pos = e.GetPosition(ctrl);

            var viewmodel = this.DataContext as TimelineViewModel;
            if (viewmodel != null && viewmodel.IsTrimming)
            {
                // Same calculation as the video grid, but the cut is applied to the audio track.
                viewmodel.AudioTrack.Cut(TimeLineConstant.ConvertUIWidthToTime(viewmodel.Zoom, this.CursorMarker.Margin.Left + (mousePos.X - pos.X)), false);
                e.Handled = true;

            }

        }

        private void timelines_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

            IInputElement el = (IInputElement)sender;

            var mousePos = e.GetPosition(el);

            var ctrl = this.TimeBarContainer;
            var pos = e.GetPosition(ctrl);

            var viewmodel = this.DataContext as TimelineViewModel;
            if (viewmodel != null && viewmodel.IsAddingVisualItem)
            {
                var timestamp = TimeLineConstant.ConvertUIWidthToTime(viewmodel.Zoom, this.CursorMarker.Margin.Left + (mousePos.X - pos.X));
                // Nothing is added when no track is being edited or the track's command rejects
                // this timestamp, yet the click is still consumed below.
                if (viewmodel.CurrentEditTrack != null && viewmodel.CurrentEditTrack.AddItemCommand.CanExecute(timestamp))
                {
                    viewmodel.CurrentEditTrack.AddItemCommand.Execute(timestamp);
                }

                e.Handled = true;
                // Snapping is cleared after every click in adding mode, whether or not an item was
                // added.
                viewmodel.IsSnapped = false;
            }

        }

        private void TimeShowEdit_GotFocus(object sender, RoutedEventArgs e)
        {
            var viewmodel = this.DataContext as TimelineViewModel;
            if (viewmodel != null && viewmodel.PlaybackController != null)
            {
                // Focusing the time entry pauses playback so the time being edited doesn't change
                // underneath it.
                viewmodel.PlaybackController.Pause();
            }
        }

        private void TimelineVisualItems_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

            IInputElement el = (IInputElement)sender;

            var mousePos = e.GetPosition(el);

            var ctrl = this.TimeBarContainer;
            var pos = e.GetPosition(ctrl);

            var viewmodel = this.DataContext as TimelineViewModel;
            if (viewmodel != null && viewmodel.IsTrimming)
            {
                var timestamp = TimeLineConstant.ConvertUIWidthToTime(viewmodel.Zoom, this.CursorMarker.Margin.Left + (mousePos.X - pos.X));
                if (viewmodel.CurrentEditTrack != null)
                {
                    // In trim mode a click on the visual items splits the item being edited at the
                    // marker time instead of cutting the whole track.
                    viewmodel.CurrentEditTrack.SplitItem(timestamp);
                }

                e.Handled = true;
            }

        }



        private void addItemGrid_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Checks the Visibility property, not IsVisible, so the marker follows the grid's own
            // setting even when an ancestor is hidden.
            if (this.addItemGrid.Visibility == Visibility.Visible)
            {
                this.CursorMarker.Y2 = this.TimelineGrid.ActualHeight;
            }
            else
            {
                this.CursorMarker.Y2 = this.TimeTickGrid.ActualHeight;
            }
        }

        private void Border_MouseEnter(object sender, MouseEventArgs e)
        {
            this.CursorMarker.Visibility = Visibility.Visible;
        }

        private void Border_MouseLeave(object sender, MouseEventArgs e)
        {
            // While the context menu is open the marker stays visible, keeping the position the
            // menu will add at on screen.
            if (!this.contextMenu.IsOpen)
            {
                this.CursorMarker.Visibility = Visibility.Hidden;
            }

        }

        private void AddItemMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // No item is added while a subtitle operation is in progress.
            if ((Application.Current.MainWindow as MainWindow).SubtitleViewModel.IsSubtitleInprogress)
                return;


            var viewmodel = this.DataContext as TimelineViewModel;
            // Only a positive captured position adds an item; the initial -1 and a position of 0
            // are both skipped.
            if (viewmodel != null && this.addPos > 0)
            {
                if (viewmodel.CurrentEditTrack != null && viewmodel.CurrentEditTrack.AddItemCommand.CanExecute(this.addPos))
                {
                    viewmodel.CurrentEditTrack.AddItemCommand.Execute(this.addPos);
                }
            }
        }

        private void contextMenu_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            var viewmodel = this.DataContext as TimelineViewModel;
            if (viewmodel != null)
            {
                // Mouse.GetPosition is used because this event carries no mouse coordinates; the
                // time is fixed here so that moving the mouse over the menu does not change where
                // the item is added.
                var mousePos = Mouse.GetPosition(this.timelines);

                var ctrl = this.TimeBarContainer;
                var pos = Mouse.GetPosition(ctrl);

                this.addPos = TimeLineConstant.ConvertUIWidthToTime(viewmodel.Zoom, this.CursorMarker.Margin.Left + (mousePos.X - pos.X));
            }

        }

        public double GetAddItemDuration()
        {
            var mousePos = Mouse.GetPosition(this.timelines);

            var ctrl = this.TimeBarContainer;
            var pos = Mouse.GetPosition(ctrl);

            var viewmodel = this.DataContext as TimelineViewModel;
            // Returns a width of 0 when there is no view model or no track being edited.
            if (viewmodel == null || viewmodel.CurrentEditTrack == null)
                return 0;

            if (viewmodel != null)
            {
                var newItemTime = TimeLineConstant.ConvertUIWidthToTime(viewmodel.Zoom, this.CursorMarker.Margin.Left + (mousePos.X - pos.X));
                // A marker left of the timeline start is clamped to time 0.
                if (newItemTime < 0) { newItemTime = (long)0; };

                // newItemTime is treated as a frame count; timeToken is that position as a
                // duration and frameToken is the total duration as frames.
                long timeToken = Helper.RefTime.FrameCountToDuration(newItemTime, viewmodel.FrameRate);
                long frameToken = Helper.RefTime.DurationToFrameCount(viewmodel.Duration, viewmodel.FrameRate);
                // With an empty track the new item can extend only to the end of playback, so its
                // default duration is capped by the remaining time.
                if (viewmodel.CurrentEditTrack.Items.IsNullOrEmpty())
                {
                    long val = (viewmodel.PlaybackController.Duration.Ticks - timeToken);
                    long addedVal = Helper.RefTime.FrameCountToDuration(viewmodel.CurrentEditTrack.NewItemDuration, viewmodel.FrameRate);
                    if (val < addedVal)
                    {
                        addedVal = val;
                    }
                    return TimeLineConstant.ConvertTimeToUIWidth(viewmodel.Zoom, Helper.RefTime.DurationToFrameCount(addedVal, viewmodel.FrameRate));
                }

                if (newItemTime >= 0)
                {
                    // Positions at or past the end of the timeline skip the gap search and fall
                    // through to the full default width.
                    if (newItemTime < frameToken)
                    {
                        int pos1 = 0;
                        int index = 0;
                        bool find = false;
                        // Finds the index of the first item starting after the cursor, or
                        // Items.Count when none does.
                        foreach (var item in viewmodel.CurrentEditTrack.Items)
                        {
                            if (!find)
                            {
                                if (item.StartTimeFrame > newItemTime)
                                {
                                    pos1 = index;
                                    find = true;
                                    break;
                                }
                            }
                            index++;
                        }
                        if (!find)
                        {
                            pos1 = viewmodel.CurrentEditTrack.Items.Count();
                        }

                        var val = (long)0;
                        // The available gap runs from the cursor to the next item's start, or to
                        // the end of playback when no item follows; it is measured to the next
                        // start even if the cursor sits inside an earlier item.
                        if (pos1 == 0)
                        {
                            val = viewmodel.CurrentEditTrack.Items.ElementAt(0).StartTime - timeToken;
                        }
                        else
                        {
                            val = (pos1 == viewmodel.CurrentEditTrack.Items.Count() ? (viewmodel.PlaybackController.Duration.Ticks - timeToken) : (viewmodel.CurrentEditTrack.Items.ElementAt(pos1).StartTime - timeToken));
                        }

                        var addedVal = Helper.RefTime.FrameCountToDuration(viewmodel.CurrentEditTrack.NewItemDuration, viewmodel.FrameRate);
                        // Example: items at frames 100 and 300, cursor at frame 150 and a default
                        // length of 200 frames give a 150-frame gap, so the preview is capped at
                        // 150 frames.
                        if (val < addedVal)
                        {
                            addedVal = val;
                        }

                        return TimeLineConstant.ConvertTimeToUIWidth(viewmodel.Zoom, Helper.RefTime.DurationToFrameCount(addedVal, viewmodel.FrameRate));

                    }
                }
            }

            // Full default width, reached when the cursor is at or beyond the timeline's total
            // frame count.
            return TimeLineConstant.ConvertTimeToUIWidth(viewmodel.Zoom, viewmodel.CurrentEditTrack.NewItemDuration);

        }

    }
}
