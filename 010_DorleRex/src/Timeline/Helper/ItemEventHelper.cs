/*
 * Handles the mouse interaction for one item view on a timeline track: click selection, Ctrl
 * toggling and Shift range selection, drag-and-drop of the selected items, and trimming the item's
 * start or end by dragging its left or right border. AttachUIEvent must be called with the item's
 * element first, because it stores that view, finds the named parent containers and hooks the
 * handlers; DetachUIEvent unhooks them and clears the view. A left-button press records the point
 * that OnDragBegin later turns into a MoveItem snapshot, which DoDragDrop carries as its data
 * while one DragAdorner per selected item shows feedback. Border trimming keeps its pending frame
 * in finalTime during mouse moves, shows it only through the item's Display properties, and
 * commits it as one undoable change on mouse-up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using DorleRex.Helper;
using DorleRex.Playback;
using DorleRex.Timeline.ViewModels;

namespace DorleRex.Timeline.Helper
{
    public class ItemEventHelper : IEventHelper, IDragDropHandler, IDragBeginHandler
    {
        #region Fields

        private readonly TimelineViewModel _timeline;
        private FrameworkElement _view;
        private readonly VisualItem _itemViewModel;
        private FrameworkElement _parentView;
        private FrameworkElement adornGrid;
        private Point _startPoint;

        // Boolean used to only trigger the border trimming
        // while the user has not released the mouse.
        private bool leftbordMouseDown = false;
        private bool rightbordMouseDown = false;

        // Boolean used to only set the selector item to selected if
        // the user did not release the mouse after dragging the item.
        private bool preSelected = false;

        // Move Item used to drag and drop the selected items.
        private MoveItem _moveItem;

        // Adorner layer of the timeline, which is used to
        // display the media drag and drop feedback.
        private AdornerLayer _adornerLayer;

        /// <summary>
        /// Sentinel held in finalTime while no border trim is pending; each border mouse-up resets
        /// finalTime to it.
        /// </summary>
        private const long InfiniteWidth = -1;

        /// <summary>
        /// Cursor position inside the view captured when a drag starts; GetRelativeOffset subtracts
        /// it so its result is the movement since the grab, not the absolute cursor position.
        /// </summary>
        private double dragx;
        private double dragy;

        // The original starttime and endtime of the pressed item.
        private long originalLeft;
        private long originalRight;

        // The final time that used to drop the item after resizing the item.
        private long finalTime = InfiniteWidth;

        private Track _track;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// The timeline is read from the item view model, so the item must already have its
        /// Timeline when the helper is constructed.
        /// </summary>
        public ItemEventHelper(Track track, VisualItem itemViewModel)
        {
            _track = track;
            _timeline = itemViewModel.Timeline;
            _itemViewModel = itemViewModel;
        }

        #endregion Constructors

        #region Methods

        private enum DropType
        {
            NotAllowed,
            Effect,
            FadeInTransition,
            FadeOutTransition,
            LeftCrossTransition,
            RightCrossTransition,
            SourceToPlaceHolder,
            EffectToGroupedPiP,
            VisualItemToPlaceHolder,
            TextItemReplace
        }

        /// <summary>
        /// Finishes a click on an item that was already selected before the press. A plain click
        /// narrows the track's selection to this item, and a Ctrl-click deselects it, so Ctrl
        /// toggles. Items that the press itself selected are left alone, because mouse-down cleared
        /// preSelected for them.
        /// </summary>
        private void VisualItem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_timeline.IsAddingVisualItem || _timeline.IsTrimming)
            {
                return;
            }

            VisualItem item = (sender as FrameworkElement).DataContext as VisualItem;
            if (item.IsSelected && preSelected)
            {
                if (Keyboard.Modifiers != ModifierKeys.Control)
                {
                    _track.UnSelectOthers(item);
                }
                else
                {
                    _track.SetSelector(item, false, true);
                }
            }
        }

        /// <summary>
        /// An item that is not yet selected gets its selection on the press. For an already
        /// selected item without Shift, the decision waits for mouse-up, so pressing to drag a
        /// multi-selection does not collapse it first.
        /// </summary>
        private void VisualItem_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (_timeline.IsAddingVisualItem || _timeline.IsTrimming)
            {
                return;
            }

            // This press point, relative to the track content container, is what MakeMoveItem
            // later uses as the drag's OriginalPoint.
            _startPoint = e.GetPosition(_parentView);
            VisualItem item = (sender as FrameworkElement).DataContext as VisualItem;
            originalLeft = item.StartTime;
            originalRight = item.EndTime;

            if (!item.IsSelected)
            {
                if (_track.IsSupportMultiSelect)
                {
                    if ((Keyboard.Modifiers & ModifierKeys.Shift) != 0)
                    {
                        AddShiftSelect(item);
                    }
                    else if (Keyboard.Modifiers != ModifierKeys.Control)
                    {
                        _timeline.ClearAllSelectors();
                    }
                    else
                    {
                        _timeline.UnSelectOtherTrack(_track);
                    }
                }
                else
                {
                    _timeline.ClearAllSelectors();
                }

                // The pressed item is selected after any clearing above, so it joins the selection
                // or becomes the whole of it.
                _track.SetSelector(item, true, true);
                preSelected = false;
            }
            else
            {
                if ((Keyboard.Modifiers & ModifierKeys.Shift) != 0)
                {
                    AddShiftSelect(item);
                    preSelected = false;
                }
                else
                {
                    preSelected = true;
                }
            }
        }

        /// <summary>
        /// Selects the contiguous index range between the track's FirstSelectedItem anchor and the
        /// clicked item, in either direction, and deselects every other item on the track. Example:
        /// an anchor at index 5 and a click on index 2 give the range 2 to 5 after the swap.
        /// </summary>
        private void AddShiftSelect(VisualItem item)
        {
            // Without an anchor, every selector is cleared and no range is built.
            if (_track.FirstSelectedItem == null)
            {
                _timeline.ClearAllSelectors();
                return;
            }

            // Range selection stays within this track, so selections on other tracks are dropped
            // first.
            _timeline.UnSelectOtherTrack(_track);

            int firstSelectIndex = _track.Items.IndexOf(_track.FirstSelectedItem);
            int index = _track.Items.IndexOf(item);

            int startIndex = firstSelectIndex;
            int endIndex = index;

            if (startIndex > endIndex)
            {
                int temp = startIndex;
                startIndex = endIndex;
                endIndex = temp;
            }

            for (int i = 0; i < _track.Items.Count; i++)
            {
                if (i < startIndex || i > endIndex)
                {
                    _track.SetSelector(_track.Items.ElementAt(i), false, true);
                }
                else
                {
                    _track.SetSelector(_track.Items.ElementAt(i), true, true);
                }
            }
        }

        /// <summary>
        /// Right-clicking an unselected item makes it the only selection; right-clicking a selected
        /// item leaves the whole current selection untouched.
        /// </summary>
        private void VisualItem_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            VisualItem item = (sender as FrameworkElement).DataContext as VisualItem;
            if (!item.IsSelected)
            {
                _timeline.ClearAllSelectors();
                _track.SetSelector(item, true, true);
            }
        }

        /// <summary>
        /// Fills the reusable MoveItem with the track's selection and returns false when nothing is
        /// selected, so no drag starts. DefaultLeftOffset is the pixel distance from the press to
        /// the start of the earliest selected item: a press at 300 over a selection whose earliest
        /// item starts at 250 gives 50. It relies on _startPoint from the last left-button press.
        /// </summary>
        private bool MakeMoveItem()
        {
            if (_moveItem == null)
            {
                _moveItem = new MoveItem();
            }

            // A new list is made, so later selection changes on the track do not alter the dragged
            // set.
            _moveItem.SelectItems = new List<VisualItem>(_track.SelectItems);
            if (_moveItem.SelectItems.Count == 0)
            {
                return false;
            }

            _moveItem.StartItem = _view.DataContext as VisualItem;
            _moveItem.OriginalPoint = TimeLineConstant.GetRoundUIWidthFromUIWidth(_timeline.Zoom, _startPoint.X);
            _moveItem.DefaultLeftOffset = _moveItem.OriginalPoint - TimeLineConstant.ConvertTimeToUIWidth(_timeline.Zoom, _moveItem.LeftItem.StartTimeFrame);

            return true;
        }

        private void ClearMoveItem()
        {
            if (_moveItem == null)
            {
                return;
            }

            _moveItem.SelectItems = null;
            _moveItem.StartItem = null;
            _moveItem = null;
        }

        public void OnCancelDragLeave(DragEventArgs e)
        {
            DragDropHelper.IsFromWindowsExplorer(e);
        }

        public void OnDragEnter(object sender, DragEventArgs e)
        {
            // Drags coming from Windows Explorer are ignored by this item.
            if (DragDropHelper.IsFromWindowsExplorer(e))
            {
                return;
            }

            if (e.Data != null)
            {
                UpdateAllowDropStatus(e);
            }
        }

        public void OnDragLeave(object sender, DragEventArgs e)
        {
            DragDropHelper.IsFromWindowsExplorer(e);
        }

        public void OnDragOver(object sender, DragEventArgs e)
        {
        }

        public void OnDrop(object sender, DragEventArgs e)
        {
        }

        private void UpdateAllowDropStatus(DragEventArgs e)
        {
            // Get the current position of the mouse
            SelleVan.Common.MouseUtilities.GetMousePosition(_view);

            e.Data.GetData(typeof(MoveItem));
        }

        /// <summary>
        /// Returns the selected item only when exactly one is selected; a null moveItem, an empty
        /// selection or two or more selected items give null.
        /// </summary>
        private VisualItem GetValidHolderReplaceItem(MoveItem moveItem)
        {
            if (moveItem != null && moveItem.SelectItems.Count > 0 && moveItem.SelectItems.Count <= 2)
            {
                List<VisualItem> item = new List<VisualItem>();
                foreach (VisualItem _item in moveItem.SelectItems)
                {
                    item.Add(_item);
                }

                if (item.Count == 1)
                {
                    return item[0];
                }
            }

            return null;
        }

        List<DragAdorner> dagAdorners = new List<DragAdorner>();

        /// <summary>
        /// OnDragBegin appends the adorner it creates for each dragged item to this list.
        /// </summary>
        public List<DragAdorner> DragAdorners
        {
            get
            {
                return dagAdorners;
            }
        }

        /// <summary>
        /// Converts the screen cursor position into the view's coordinates and subtracts the grab
        /// point stored by OnDragBegin, which gives how far the cursor has moved from where the
        /// item was grabbed. Example: grabbed at (30, 10) and now at (75, 12) gives (45, 2).
        /// isVisible is left unchanged.
        /// </summary>
        public Point GetRelativeOffset(ref bool isVisible)
        {
            Point cursor_pos = NativeMethods.GetCursorPos();
            Point element_pos = _view.PointFromScreen(new Point(cursor_pos.X, cursor_pos.Y));
            var startXOffset = Canvas.GetLeft(_view);



            element_pos.X = element_pos.X - dragx;
            element_pos.Y = element_pos.Y - dragy;


            return element_pos; ;
        }

        /// <summary>
        /// Starts a drag only when MakeMoveItem found a selection. Each selected item of the
        /// current edit track gets a DragAdorner built on its own helper's view, 8 pixels wider
        /// than that view's desired width, in the adorner layer above adornGrid.
        /// </summary>
        public void OnDragBegin(DragBeginEventArgs e)
        {
            if (MakeMoveItem())
            {
                _timeline.CurrentEditTrack.SetDragItems();

                _timeline.TimelineEventHelper.HorizontalOffset = _timeline.TimelineEventHelper.GetTimelineHorizontalOffset();
                _adornerLayer = AdornerLayer.GetAdornerLayer(adornGrid);


                foreach (var item in _timeline.CurrentEditTrack.SelectItems)
                {
                    DragAdorner dagAdorner = new DragAdorner(item.ItemEventHelper._view, _adornerLayer, item.ItemEventHelper._view.DesiredSize.Width + 8);

                    DragAdorners.Add(dagAdorner);
                }

                // The grab point inside this view is recorded so that GetRelativeOffset can report
                // movement relative to it.
                Point cursor_pos = NativeMethods.GetCursorPos();
                Point element_pos = _view.PointFromScreen(new Point(cursor_pos.X, cursor_pos.Y));
                dragx = element_pos.X;
                dragy = element_pos.Y;

                // Allow all actions
                DragDropEffects allowedEffects = DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link;

                // DoDragDrop blocks until the drop completes or is cancelled, and a drop target
                // can read the MoveItem with GetData(typeof(MoveItem)). The cleanup below
                // therefore runs only after the drag is over.
                DragDrop.DoDragDrop(_view, _moveItem, allowedEffects);

                ClearMoveItem();

                _timeline.CurrentEditTrack.ClearDragItems();
            }
        }



        /// <summary>
        /// Marking the event handled replaces the default drag cursors with the hand cursor for the
        /// whole drag.
        /// </summary>
        public void OnGiveFeedback(GiveFeedbackEventArgs e)
        {
            Mouse.SetCursor(Cursors.Hand);
            e.Handled = true;
        }

        /// <summary>
        /// Preview events let the item see presses before its children do, including presses on the
        /// border handles. The named parents are looked up here because _parentView anchors the
        /// press point and adornGrid hosts the drag adorners. Either border may be absent, and then
        /// that side has no trim handlers.
        /// </summary>
        public void AttachUIEvent(FrameworkElement element)
        {
            _view = element;

            _view.PreviewMouseLeftButtonDown += VisualItem_MouseLeftButtonDown;
            _view.PreviewMouseLeftButtonUp += VisualItem_MouseLeftButtonUp;
            _view.PreviewMouseRightButtonDown += VisualItem_MouseRightButtonDown;

            _parentView = FrameworkElementExtension.FindParentFromName("TimeBarContentContainer", _view);
            adornGrid = FrameworkElementExtension.FindParentFromName("adornGrid", _view);

            Border leftborder = _view.FindName("leftborder") as Border;
            Border rightborder = _view.FindName("rightborder") as Border;

            if (leftborder != null)
            {
                leftborder.MouseLeftButtonDown += _leftBorder_MouseLeftButtonDown;
                leftborder.MouseMove += _leftBorder_MouseMove;
                leftborder.MouseLeftButtonUp += _leftBorder_MouseLeftButtonUp;
            }
            if (rightborder != null)
            {
                rightborder.MouseLeftButtonDown += _rightBorder_MouseLeftButtonDown;
                rightborder.MouseMove += _rightBorder_MouseMove;
                rightborder.MouseLeftButtonUp += _rightBorder_MouseLeftButtonUp;
            }
            _adornerLayer = AdornerLayer.GetAdornerLayer(_view);
        }

        /// <summary>
        /// Raises the zoom bar value one step at a time toward 0, treating each step as doubling
        /// the item's width, until the estimated width reaches 20 pixels. Example: width 6 at zoom
        /// -3 becomes 12 at -2 and then 24 at -1, so -1 is applied. A value of 0 or above, or a
        /// width of 20 or more, changes nothing.
        /// </summary>
        public void SetAutoZoom()
        {
            double width = _view.Width;
            double ZoomValue = _timeline.ZoomBarValue;

            while (width < 20 && ZoomValue < 0)
            {
                ZoomValue = (ZoomValue + 1 > 0) ? 0 : ZoomValue + 1;
                width *= 2;
            }

            // The timeline's zoom is written only when the loop actually moved the value.
            if (ZoomValue != _timeline.ZoomBarValue)
            {
                _timeline.ZoomBarValue = ZoomValue;
            }
        }

        public void ScrollToView()
        {
            _view.BringIntoView();
        }

        /// <summary>
        /// Ends a right-border trim. The new end is written only if it differs from the committed
        /// end, and the write is wrapped in StartAction/EndAction as one undoable property change.
        /// The player then seeks back to the timeline's current time, and the trim state is reset,
        /// with finalTime returned to the InfiniteWidth sentinel.
        /// </summary>
        private void _rightBorder_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (rightbordMouseDown)
            {
                rightbordMouseDown = false;
                (sender as FrameworkElement).ReleaseMouseCapture();
                e.Handled = true;

                if (_itemViewModel.EndTimeFrame != finalTime)
                {
                    _itemViewModel.StartAction(UndoType.PropertyChanged);
                    _itemViewModel.EndTime = RefTime.FrameCountToDuration(finalTime, _timeline.FrameRate);
                    _itemViewModel.EndAction(true);
                }

                // The value returned by FrameCountToDuration is used as a tick count for the seek.
                TimeSpan timespan = TimeSpan.FromTicks(RefTime.FrameCountToDuration(_timeline.CurrentTime, _timeline.FrameRate));
                _timeline.PlaybackController.MediaPlayer.Seek(timespan);

                _timeline.TrimOffset = 0;
                finalTime = InfiniteWidth;
                _timeline.IsSnapped = false;
            }
        }

        /// <summary>
        /// The proposed end is the frame step for the pixel distance since the press, added to the
        /// committed EndTimeFrame, which stays unchanged until mouse-up.
        /// </summary>
        private void _rightBorder_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && rightbordMouseDown)
            {
                VisualItem item = (sender as FrameworkElement).DataContext as VisualItem;
                if (item != null)
                {
                    Grid maingrid = FrameworkElementExtension.FindParentByName(_view, "TimelineGrid") as Grid;
                    Point point = Mouse.GetPosition(maingrid);
                    double x = point.X - _startPoint.X;

                    // If current edit item is the last item in track, the right snap
                    // will align with "Timeline.Duration" instead of the start of the next item.
                    long duration = RefTime.DurationToFrameCount(_timeline.Duration, _timeline.FrameRate);

                    // if not the last item
                    int index = _timeline.CurrentEditTrack.Items.IndexOf(item);
                    // For an item that is not last, the limit becomes the start of the following
                    // item, so the trim cannot overlap it.
                    if (index < _timeline.CurrentEditTrack.Items.Count - 1)
                    {
                        duration = _timeline.CurrentEditTrack.Items.ElementAt(index + 1).StartTimeFrame;
                    }

                    long step = TimeLineConstant.ConvertUIWidthToTime(_timeline.Zoom, x);
                    long offsetTime = step + _itemViewModel.EndTimeFrame;

                    // Round handle for EndTime snapping.
                    if (_timeline.CurrentTime <= duration
                        && _timeline.CurrentTime > _itemViewModel.StartTimeFrame
                        && (Math.Abs(TimeLineConstant.ConvertTimeToUIWidth(_timeline.Zoom, offsetTime) - TimeLineConstant.ConvertTimeToUIWidth(_timeline.Zoom, _timeline.CurrentTime)) <= 10))
                    {
                        // Snaps to the playhead when the playhead lies after the item's start, no
                        // later than the limit, and within 10 pixels of the proposed end on
                        // screen.
                        offsetTime = _timeline.CurrentTime;
                        _timeline.IsSnapped = true;
                    }
                    else
                    {
                        _timeline.IsSnapped = false;
                    }

                    // The clamp keeps at least one frame and stays within the limit. Example: item
                    // 100 to 200 and next item at 250: a step of +80 gives 280, clamped to 250; a
                    // step of -120 gives 80, clamped to 101.
                    if (offsetTime <= _itemViewModel.StartTimeFrame)
                    {
                        finalTime = _itemViewModel.StartTimeFrame + 1;
                    }
                    else if (offsetTime >= duration)
                    {
                        finalTime = duration;
                    }
                    else
                    {
                        finalTime = offsetTime;
                    }
                    _timeline.TimelineEventHelper.ScrollTimelineHorizontal(TimeLineConstant.ConvertTimeToUIWidth(_timeline.Zoom, _itemViewModel.EndTimeFrame));
                }

                e.Handled = true;
                // Only the display value changes during the drag; the preview seeks to the
                // proposed end, and the notifications refresh whatever is bound to the displayed
                // end and duration.
                _itemViewModel.DisplayEndTimeFrame = finalTime;
                _timeline.Seek(_itemViewModel.DisplayEndTimeFrame, true);

                _itemViewModel.ReportPropertyChanged("DisplayEndTimeFrame");
                _itemViewModel.ReportPropertyChanged("DisplayDuration");
            }
        }

        /// <summary>
        /// Starting finalTime from the committed end means a press and release without movement
        /// writes nothing. TrimOffset is set to the gap between the end's pixel position and the
        /// pointer on TimelineGrid. Capturing the mouse keeps Move and Up events reaching the
        /// border after the pointer leaves it.
        /// </summary>
        private void _rightBorder_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            rightbordMouseDown = true;
            _timeline.IsDragging = true;
            finalTime = _itemViewModel.EndTimeFrame;

            Grid gridParent = FrameworkElementExtension.FindParentByName(_view, "TimelineGrid") as Grid;

            if (gridParent != null)
            {
                _startPoint = Mouse.GetPosition(gridParent);
                double x = _startPoint.X;
                _timeline.TrimOffset = TimeLineConstant.ConvertTimeToUIWidth(_timeline.Zoom, _itemViewModel.EndTimeFrame) - x;
            }

            (sender as FrameworkElement).CaptureMouse();
            e.Handled = true;

            // Playback is paused so the trim preview seeks are not overridden by a running player.
            if (_timeline.PlaybackController.MediaPlayerState == MediaPlayerState.Play)
            {
                _timeline.PlaybackController.Pause();
            }
        }

        /// <summary>
        /// Ends a left-border trim the same way the right border does, committing StartTime instead
        /// of EndTime.
        /// </summary>
        private void _leftBorder_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (leftbordMouseDown)
            {
                leftbordMouseDown = false;
                (sender as FrameworkElement).ReleaseMouseCapture();
                e.Handled = true;

                if (_itemViewModel.StartTimeFrame != finalTime)
                {
                    _itemViewModel.StartAction(UndoType.PropertyChanged);
                    _itemViewModel.StartTime = RefTime.FrameCountToDuration(finalTime, _timeline.FrameRate);
                    _itemViewModel.EndAction(true);
                }

                TimeSpan timespan = TimeSpan.FromTicks(RefTime.FrameCountToDuration(_timeline.CurrentTime, _timeline.FrameRate));
                _timeline.PlaybackController.MediaPlayer.Seek(timespan);

                _timeline.TrimOffset = 0;
                finalTime = InfiniteWidth;
                _timeline.IsSnapped = false;
            }
        }

        private void _leftBorder_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && leftbordMouseDown)
            {
                VisualItem item = (sender as FrameworkElement).DataContext as VisualItem;
                if (item != null)
                {
                    Grid maingrid = FrameworkElementExtension.FindParentByName(_view, "TimelineGrid") as Grid;
                    Point point = Mouse.GetPosition(maingrid);
                    double x = point.X - _startPoint.X;
                    // Unlike the right border, the pixel delta is rounded through
                    // GetRoundUIWidthFromUIWidth before it is converted to frames.
                    x = TimeLineConstant.GetRoundUIWidthFromUIWidth(_timeline.Zoom, x);

                    // The lower limit is 0 for the first item and otherwise the end of the
                    // preceding item, so the start cannot move before that item's end.
                    long duration = 0;
                    int index = _timeline.CurrentEditTrack.Items.IndexOf(item);
                    if (index > 0)
                    {
                        duration = _timeline.CurrentEditTrack.Items.ElementAt(index - 1).EndTimeFrame;
                    }

                    long step = TimeLineConstant.ConvertUIWidthToTime(_timeline.Zoom, x);
                    long offsetTime = step + _itemViewModel.StartTimeFrame;

                    // Round handle for StartTime snapping.
                    if (_timeline.CurrentTime < _itemViewModel.EndTimeFrame
                        && _timeline.CurrentTime >= duration
                        && (Math.Abs(TimeLineConstant.ConvertTimeToUIWidth(_timeline.Zoom, offsetTime) - TimeLineConstant.ConvertTimeToUIWidth(_timeline.Zoom, _timeline.CurrentTime)) <= 10))
                    {
                        // Snaps to the playhead when the playhead is at or after the limit, before
                        // the item's end, and within 10 pixels of the proposed start.
                        offsetTime = _timeline.CurrentTime;
                        _timeline.IsSnapped = true;
                    }
                    else
                    {
                        _timeline.IsSnapped = false;
                    }

                    // The clamp keeps at least one frame and stays at or after the limit. Example:
                    // previous item ends at 40 and this item runs 100 to 200: a step of -90 gives
                    // 10, clamped to 40; a step of +150 gives 250, clamped to 199.
                    if (offsetTime >= _itemViewModel.EndTimeFrame)
                    {
                        finalTime = _itemViewModel.EndTimeFrame - 1;
                    }
                    else if (offsetTime <= duration)
                    {
                        finalTime = duration;
                    }
                    else
                    {
                        finalTime = offsetTime;
                    }
                    _timeline.TimelineEventHelper.ScrollTimelineHorizontal(TimeLineConstant.ConvertTimeToUIWidth(_timeline.Zoom, _itemViewModel.StartTimeFrame));
                }

                e.Handled = true;
                _itemViewModel.DisplayStartTimeFrame = finalTime;
                _timeline.Seek(_itemViewModel.DisplayStartTimeFrame, true);

                _itemViewModel.ReportPropertyChanged("DisplayStartTimeFrame");
                _itemViewModel.ReportPropertyChanged("DisplayDuration");
            }
        }

        /// <summary>
        /// Mirrors the right-border press for the start edge; _startPoint is taken on TimelineGrid,
        /// so moves measure their delta on the same element.
        /// </summary>
        private void _leftBorder_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            leftbordMouseDown = true;
            _timeline.IsDragging = true;
            finalTime = _itemViewModel.StartTimeFrame;

            Grid gridParent = FrameworkElementExtension.FindParentByName(_view, "TimelineGrid") as Grid;

            if (gridParent != null)
            {
                Point StartPoint = Mouse.GetPosition(gridParent);
                double x = StartPoint.X;
                _timeline.TrimOffset = TimeLineConstant.ConvertTimeToUIWidth(_timeline.Zoom, _itemViewModel.StartTimeFrame) - x;
            }

            _startPoint = Mouse.GetPosition(gridParent);
            (sender as FrameworkElement).CaptureMouse();
            e.Handled = true;

            if (_timeline.PlaybackController.MediaPlayerState == MediaPlayerState.Play)
            {
                _timeline.PlaybackController.Pause();
            }
        }

        /// <summary>
        /// Must receive the element that was given to AttachUIEvent, because handlers are removed
        /// from that element and its named borders. Afterwards _view is null, so the helper needs
        /// AttachUIEvent again before any handler or view method is used.
        /// </summary>
        public void DetachUIEvent(FrameworkElement element)
        {
            _view = element;

            _view.PreviewMouseLeftButtonDown -= VisualItem_MouseLeftButtonDown;
            _view.PreviewMouseLeftButtonUp -= VisualItem_MouseLeftButtonUp;
            _view.PreviewMouseRightButtonDown -= VisualItem_MouseRightButtonDown;

            _parentView = null;

            Border leftborder = _view.FindName("leftborder") as Border;
            Border rightborder = _view.FindName("rightborder") as Border;

            if (leftborder != null)
            {
                leftborder.MouseLeftButtonDown -= _leftBorder_MouseLeftButtonDown;
                leftborder.MouseMove -= _leftBorder_MouseMove;
                leftborder.MouseLeftButtonUp -= _leftBorder_MouseLeftButtonUp;
            }
            if (rightborder != null)
            {
                rightborder.MouseLeftButtonDown -= _rightBorder_MouseLeftButtonDown;
                rightborder.MouseMove -= _rightBorder_MouseMove;
                rightborder.MouseLeftButtonUp -= _rightBorder_MouseLeftButtonUp;
            }

            _view = null;
            _adornerLayer = null;
        }

        #endregion Methods
    }

    /// <summary>
    /// Drag payload for a set of timeline items: a snapshot of the selection, the item that was
    /// pressed, and pixel positions recorded when the drag began.
    /// </summary>
    public sealed class MoveItem
    {
        #region Fields

        private List<VisualItem> _selectItems;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Never returns null: a missing list, including one cleared by assigning null, is replaced
        /// by a new empty list on read.
        /// </summary>
        public List<VisualItem> SelectItems
        {
            get
            {
                if (_selectItems == null)
                {
                    _selectItems = new List<VisualItem>();
                }

                return _selectItems;
            }
            set { _selectItems = value; }
        }

        public double OriginalPoint { get; set; }

        public VisualItem StartItem { get; set; }

        /// <summary>
        /// Earliest-starting selected item, or null when nothing is selected; ties keep list order
        /// because OrderBy is stable.
        /// </summary>
        public VisualItem LeftItem { get { return SelectItems.OrderBy(item => item.StartTime).FirstOrDefault(); } }

        public double DefaultLeftOffset { get; set; }

        /// <summary>
        /// Selected item with the latest end (StartTime plus Duration), or null for an empty
        /// selection.
        /// </summary>
        public VisualItem RightItem { get { return SelectItems.OrderBy(item => item.StartTime + item.Duration).LastOrDefault(); } }

        #endregion Properties
    }
}
