/*
 * Turns mouse, thumb and drag-and-drop input on one timeline item's view into editing actions:
 * selection, blade cuts, left and right trims, slips and drag moves. AttachUIEvent must run first,
 * because it stores the view, hooks the mouse and thumb handlers, caches the adorner layer and
 * creates the magnet helper that the gesture methods read; DetachUIEvent clears any editing UI
 * before unhooking and forgetting them. Each gesture keeps its own flag (_isCutting, _isTrimming,
 * _isRolling, _isSlipping), previews itself through one EditingToolAdorner and the timeline
 * markers, and converts between UI widths and time with TimeLineConstant at the current zoom. Cuts
 * and trims change the model only when the press or drag completes, they are wrapped in the
 * timeline's undo history, and they are mirrored onto the linked item's own helper whenever
 * LinkedItemViewModel is not null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using MotionTracker.EditingView;
using SelleVan.Movie.Interface;
using SelleVan.Common;
using SelleVan.Editing;
using System.Windows.Threading;
using System.Windows.Interop;
using SelleVan.Movie;
namespace MotionTracker.EditingUI
{
    /// <summary>
    /// One instance serves one item on one track of one timeline, all fixed at construction, while
    /// the view is bound later by AttachUIEvent. Group actions reach straight into other helpers'
    /// private state (the linked item's and the adjacent item's _trackViewModel, _view and trim
    /// limits), so those helpers must also be attached when such an action runs.
    /// </summary>
    public class ItemEventHelper : IEventHelper, IDragDropHandler, IDragBeginHandler
    {
        /// <summary>
        /// Supplies the zoom, selected tool, cutting mode, selections and undo history that every
        /// conversion and action here uses.
        /// </summary>
        private TimelineViewModel _timeline;
        /// <summary>
        /// Track holding the item: its Children are scanned for touching neighbours and free
        /// blanks, and its View height caps every adorner's height.
        /// </summary>
        private TrackViewModel _trackViewModel;
        /// <summary>
        /// The item this helper edits; its StartTime and Duration are in time units and are changed
        /// directly when a trim completes.
        /// </summary>
        private VisualItemViewModel _itemViewModel;

        /// <summary>
        /// Set in AttachUIEvent and nulled in DetachUIEvent; most UI methods dereference it without
        /// a check, so they must only run while attached.
        /// </summary>
        private FrameworkElement _view;
        private FrameworkElement _parentView;
        /// <summary>
        /// Its X, snapped to whole units, becomes the move payload's OriginalPoint in MakeMoveItem.
        /// </summary>
        private Point _startPoint;
        /// <summary>
        /// Drag payload built by MakeMoveItem, passed to DoDragDrop as the drag data and released
        /// by ClearMoveItem.
        /// </summary>
        private MoveItem _moveItem;

        /// <summary>
        /// The single adorner of whichever gesture is active; each Start method or the first cut
        /// preview creates a new one, and RemoveEditingAdorner takes it off the layer.
        /// </summary>
        private EditingToolAdorner _adorner;
        /// <summary>
        /// Adorner layer above the view, cached in AttachUIEvent; every Start method adds to it
        /// without a null check.
        /// </summary>
        private AdornerLayer _adornerLayer;

        /// <summary>
        /// Classifies what a drag over this item would do; _dropType starts at NotAllowed.
        /// </summary>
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
        /// Which edge a trim started from; the thumb DragStarted handlers set it to Left or Right.
        /// </summary>
        private enum TrimType
        {
            Unknown,
            Left,
            Right
        }

        /// <summary>
        /// Only stores the three view models; no UI is touched until AttachUIEvent supplies the
        /// view.
        /// </summary>
        public ItemEventHelper(TimelineViewModel timeline,
            TrackViewModel track,
            VisualItemViewModel itemViewModel)
        {
            _timeline = timeline;
            _trackViewModel = track;
            _itemViewModel = itemViewModel;
        }

        // To handle Item selection
        void VisualItem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Every branch below marks the click handled, so it never bubbles past the item.
            FrameworkElement element = sender as FrameworkElement;

            // A locked item swallows the click before any selection changes.
            if ((element.DataContext as VisualItemViewModel).IsLocked)
            {
                e.Handled = true;
                return;
            }

            // Shift extends the selection from the last clicked item to this item's track, but
            // only when a last clicked item exists; a Shift click without one ends in plain
            // selection, because Modifiers then is not exactly Control.
            if ((Keyboard.Modifiers & ModifierKeys.Shift) != 0
                        && _timeline.TimelineEventHelper.HasLastClickedItem())
            {
                _timeline.TimelineEventHelper.ShiftSelect(_itemViewModel.ParentTrack, true);
            }
            else if (Keyboard.Modifiers == ModifierKeys.Control)
            {
                // Control toggles the track's selection, except when this track is selected and is
                // the only selected track, so a Control click never removes the last selection.
                if (!_itemViewModel.ParentTrack.IsSelected || _timeline.SelectTracks.Count != 1)
                {
                    _itemViewModel.ParentTrack.IsSelected = !_itemViewModel.ParentTrack.IsSelected;
                }
                _timeline.TimelineEventHelper.UpdateLastClickedItem(_itemViewModel.ParentTrack);
            }
            else
            {
                // A plain click hands this item to the timeline's SetSelector.
                _timeline.SetSelector(element.DataContext as VisualItemViewModel);
            }
            // The preview is refreshed after whichever branch ran, so it reflects the new
            // selection.
            EditingViewSolution.PreivewView.Refresh();
            e.Handled = true;
        }

        /// <summary>
        /// Hooked to PreviewMouseMove, so the cut line follows the pointer across the item's
        /// children while blade mode is on.
        /// </summary>
        private void VisualItem_MouseMove(object sender, MouseEventArgs e)
        {
            UpdateCut();
        }

        /// <summary>
        /// Leaving the item removes its cut line and, if one was shown, publishes CurOver.
        /// </summary>
        private void VisualItem_MouseLeave(object sender, MouseEventArgs e)
        {
            ClearCutUI();
        }

        /// <summary>
        /// Places the blade preview under the pointer, snapping to a magnet position from
        /// _magnetedItems when one is near. Positions are UI widths measured from the item's left
        /// edge, and a position is used only strictly inside the item, so a cut never lands on
        /// either edge.
        /// </summary>
        internal void UpdateCut()
        {
            // Leaving blade mode removes any cut line this item still shows.
            if (!_timeline.IsCutting)
            {
                if (_isCutting)
                {
                    ClearCutUI();
                }
                return;
            }

            // Locked items show no new cut line; an existing one is left as it is.
            if (_itemViewModel.IsLocked)
            {
                return;
            }

            if (_itemViewModel.CanCut)
            {
                // The pointer X inside the view is converted to time and offset by StartTime,
                // giving the absolute timeline time used to look up magnets.
                double mouseX = MouseUtilities.GetMousePosition(_view).X;
                double magnetedX = double.NegativeInfinity;
                long cutPosition = TimeLineConstant.ConvertUIWidthToTime(_timeline.Zoom, mouseX) + _itemViewModel.StartTime;

                // While snapped, the cut stays on the magnet as long as the pointer's time
                // converts to within 10 UI units of the magnet position; only a larger move
                // unadorns it and searches again.
                if (_isMagneted)
                {
                    if (TimeLineConstant.ConvertTimeToUIWidth(_timeline.Zoom, Math.Abs(cutPosition - _magnetedItems.MagnetPosition)) <= 10.0)
                    {
                        return;
                    }
                    else
                    {
                        _magnetedItems.UnAdorn();
                        _isMagneted = false;
                    }

                }

                // The magnet list is rebuilt around the new time; a hit is turned into a width
                // relative to the item's start.
                _magnetedItems.ReBuildList(_timeline, cutPosition);
                if (_magnetedItems.IsMagnetAvailable)
                {
                    _isMagneted = true;
                    magnetedX = TimeLineConstant.ConvertTimeToUIWidth(_timeline.Zoom, _magnetedItems.MagnetPosition - _itemViewModel.StartTime);
                }

                // With no magnet, or one at or before the left edge or at or past the item's
                // width, the pointer X snapped to whole units is used instead and snapping is
                // dropped.
                if (magnetedX == double.NegativeInfinity ||
                    magnetedX <= 0 ||
                    magnetedX >= TimeLineConstant.ConvertTimeToUIWidth(_timeline.Zoom, _itemViewModel.Duration))
                {
                    magnetedX = TimeLineConstant.GetRoundUIWidthFromUIWidth(_timeline.Zoom, mouseX);
                    _isMagneted = false;
                }

                // Magnet adorners are shown only when the snap survived the range check above.
                if (_isMagneted)
                {
                    _magnetedItems.Adorn();
                }

                // Even the snapped pointer position can sit on an edge; then nothing is published
                // or drawn and the previous cut line stays.
                if (magnetedX > 0 &&
                    magnetedX < TimeLineConstant.ConvertTimeToUIWidth(_timeline.Zoom, _itemViewModel.Duration))
                {
                    // The cut is given as the last time kept on the left and the first time on the
                    // right: StartTime 100 and a cut width converting to 20 give 119 and 120.
                    long leftCutPosition = this._itemViewModel.StartTime +
                                          TimeLineConstant.ConvertUIWidthToTime(_timeline.Zoom, magnetedX) - 1;
                    long rightCutPosition = leftCutPosition + 1;

                    // Only video items publish the Cur preview event, but every cuttable item
                    // draws its cut line.
                    if (_itemViewModel.ItemType == ItemType.VideoItem)
                    {
                        EditingSolution.GetEvent<ItemActionEvent>().Publish(
                                new ItemActionEventArgs(ItemAction.Cur, _itemViewModel.DataModel, leftCutPosition, rightCutPosition));
                    }
                    UpdateCutUI(true, magnetedX);
                }
            }
        }

        /// <summary>
        /// Hooked to PreviewMouseLeftButtonDown, so a locked item blocks the press before its
        /// children see it; in blade mode the press performs the cut and the event continues
        /// unhandled.
        /// </summary>
        void VisualItem_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            VisualItemViewModel element = (sender as FrameworkElement).DataContext as VisualItemViewModel;
            if (element != null)
            {
                if (element.IsLocked)
                {
                    e.Handled = true;
                    return;
                }
            }

            if (_timeline.IsCutting)
            {
                DoCutting();
            }
        }

        /// <summary>
        /// Finds the sub effect under a right click, walking up from the clicked element to the
        /// nearest element named EffectItemGrid. It returns null for clicks on video or audio item
        /// content, when no such grid is found, when the grid's DataContext is not an
        /// EffectItemViewModel, or when it is the master effect item, so a non-null result is
        /// always a non-master effect item.
        /// </summary>
        private EffectItemViewModel IsHoverSubEffectItem(MouseButtonEventArgs e)
        {
            FrameworkElement originalSource = e.OriginalSource as FrameworkElement;
            if (originalSource == null)
                return null;

            if (originalSource.DataContext is VideoItemViewModel || originalSource.DataContext is AudioItemViewModel)
                return null;

            if (!originalSource.Name.Equals("EffectItemGrid"))
            {
                originalSource = originalSource.FindParentByName("EffectItemGrid");
            }

            if (originalSource == null)
                return null;

            var effectItem = originalSource.DataContext as EffectItemViewModel;
            if (effectItem == null)
                return null;

            if (effectItem.IsMasterEffectItem)
                return null;

            return effectItem;
        }

        /// <summary>
        /// Reports the pointer over the item's main content when it is over RubberBandingGrid, when
        /// MainContentGrid cannot be found, when that grid reports IsMouseOver, or when the pointer
        /// lies strictly inside its bounds; a point at X 0 or at ActualWidth counts as outside.
        /// </summary>
        private bool IsHoverMainContent(MouseButtonEventArgs e)
        {
            FrameworkElement rubberBandingGrid = _view.FindChildByName("RubberBandingGrid");
            if (rubberBandingGrid != null && rubberBandingGrid.IsMouseOver)
                return true;

            FrameworkElement mainContentGrid = _view.FindChildByName("MainContentGrid");
            if (mainContentGrid == null)
                return true;

            if (mainContentGrid.IsMouseOver)
                return true;

            Point pos = Mouse.GetPosition(mainContentGrid);
            if (pos.X > 0 && pos.X < mainContentGrid.ActualWidth &&
                pos.Y > 0 && pos.Y < mainContentGrid.ActualHeight)
                return true;

            return false;
        }

        /// <summary>
        /// Groups this item's cut and the linked item's cut into one undo step named Cut, so one
        /// undo restores both; Start must come before the cuts and Commit after them. Each Cut acts
        /// only if that helper currently shows a cut line.
        /// </summary>
        internal void DoCutting()
        {
            _timeline.UndoHistory.Start("Cut", EditingViewSolution.OnTimelineChanged);

            this.Cut();
            if (LinkedItemViewModel != null)
            {
                LinkedItemViewModel.ItemEventHelper.Cut();
            }

            _timeline.UndoHistory.Commit();
        }

        /// <summary>
        /// A right press ends blade mode first, even on a locked item, and then selects what was
        /// pressed.
        /// </summary>
        private void VisualItem_PreviewMouseRightButtonDown(Object sender, MouseButtonEventArgs e)
        {
            FrameworkElement element = sender as FrameworkElement;
            if (_timeline.IsCutting)
            {
                _timeline.IsCutting = false;
            }

            VisualItemViewModel item = element.DataContext as VisualItemViewModel;
            if (item.IsLocked)
            {
                e.Handled = true;
                return;
            }

            var sourceItem = item as SourceItemViewModel;
            if (sourceItem != null)
            {
                // Right presses over a fade-in or fade-out transition return without marking the
                // event handled and without changing the selection.
                if ((sourceItem.FadeInTransition != null && sourceItem.FadeInTransition.IsMouseOver) ||
                    (sourceItem.FadeOutTransition != null && sourceItem.FadeOutTransition.IsMouseOver))
                {
                    return;
                }
            }

            // The selection changes only with the selector tool, but the event is handled with any
            // tool.
            if (_timeline.SelectedTool == ToolButtonValue.Selctor)
            {
                var effectItem = IsHoverSubEffectItem(e);

                if (effectItem == null)
                {
                    // An item that is already selected with its content selected keeps the current
                    // selection, so right-clicking inside an existing selection does not reset it.
                    if (!item.IsSelected || !item.IsSelectedContent)
                    {
                        _timeline.SetSelector(item);
                    }
                }
                else
                {
                    _timeline.SetSelector(effectItem);
                }
                _timeline.TimelineEventHelper.UpdateLastClickedItem(_itemViewModel.ParentTrack);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Thumbnails reload only when width or height changes by more than 10 units: 100 to 105 is
        /// ignored, 100 to 115 reloads, which limits reloads during gradual resizing.
        /// </summary>
        void ThumbnailContainer_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if ((Math.Abs(e.NewSize.Width - e.PreviousSize.Width) > 10) ||
                (Math.Abs(e.NewSize.Height - e.PreviousSize.Height) > 10))
            {
                UpdateThumbnails(e.NewSize.Width, e.NewSize.Height);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Sizes are rounded by Convert.ToInt32 (to nearest, ties to even), and zero or negative
        /// sizes skip the load. LoadFirstFrame is queued with BeginInvoke on the view model's
        /// dispatcher, so it runs after the current handler returns.
        /// </summary>
        void UpdateThumbnails(double width, double height)
        {
            IVideoTrackItem videoTrackItem = _itemViewModel.DataModel as IVideoTrackItem;
            if (videoTrackItem != null)
            {
                int iWidth = Convert.ToInt32(width);
                int iHeight = Convert.ToInt32(height);
                if (iWidth > 0 && iHeight > 0)
                {
                    _itemViewModel.Dispatcher.BeginInvoke(new Action(
                            () =>
                            {
                                videoTrackItem.LoadFirstFrame(iWidth, iHeight);
                            }));
                }
            }
        }

        /// <summary>
        /// Reloads thumbnails at the container's current size; does nothing before AttachUIEvent,
        /// when no ThumbnailBorder exists, or before that container has loaded and has a real size.
        /// </summary>
        internal void UpdateThumbnails()
        {
            if (_view != null)
            {
                FrameworkElement thumbnailContainer = _view.FindChildByName("ThumbnailBorder");
                if (thumbnailContainer != null)
                {
                    if (thumbnailContainer.IsLoaded)
                    {
                        UpdateThumbnails(thumbnailContainer.ActualWidth, thumbnailContainer.ActualHeight);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the drag payload from the timeline selection with transitions left out, and
        /// returns false when nothing else is selected so no drag starts. An existing payload is
        /// reused, which is why SelectTracks is cleared before it is refilled.
        /// </summary>
        bool MakeMoveItem()
        {
            if (_moveItem == null)
            {
                _moveItem = new MoveItem();
            }

            _moveItem.SelectItems = _trackViewModel.Timeline.SelectItems.Where(item => !(item is TransitionItemViewModel)).ToList();
            if (_moveItem.SelectItems.Count == 0)
            {
                return false;
            }

            _moveItem.SelectTracks.Clear();

            _moveItem.StartItem = _view.DataContext as VisualItemViewModel;
            // Adds each distinct parent track once, in selection order; they are sorted next.
            foreach (VisualItemViewModel item in _moveItem.SelectItems)
            {
                TrackViewModel track = item.ParentTrack;
                if (!_moveItem.SelectTracks.Contains(track))
                {
                    _moveItem.SelectTracks.Add(track);
                }
            }
            // Tracks are ordered by index, with video tracks shifted by -0.1 so a video track
            // sorts ahead of another track with the same index: video index 2 becomes 1.9 while
            // audio index 2 stays 2.
            _moveItem.SelectTracks =
                _moveItem.SelectTracks.OrderBy(track => track.GetTrackIndex() + (track is VideoTrackViewModel ? -0.1 : 0)).ToList();
            // The drag start X is snapped to whole units, and DefaultLeftOffset is how far that
            // point lies right of the payload's LeftItem start, in UI units.
            _moveItem.OriginalPoint = TimeLineConstant.GetRoundUIWidthFromUIWidth(_timeline.Zoom, _startPoint.X);
            _moveItem.DefaultLeftOffset = _moveItem.OriginalPoint - TimeLineConstant.ConvertTimeToUIWidth(_timeline.Zoom, _moveItem.LeftItem.StartTime);
            // Records the index of the track the drag began on.
            _moveItem.StartTrackIndex = _trackViewModel.GetTrackIndex();
            return true;
        }

        /// <summary>
        /// Releases the payload's lists, its start item and the payload itself after a drag; a
        /// second call finds _moveItem null and returns.
        /// </summary>
        void ClearMoveItem()
        {
            if (_moveItem == null)
            {
                return;
            }

            _moveItem.SelectItems = null;
            _moveItem.SelectTracks = null;
            _moveItem.StartItem = null;
            _moveItem = null;
        }

        /// <summary>
        /// Last clamped left-edge offset in UI units; the left DragCompleted handler converts it to
        /// time for CompleteLeftTrim.
        /// </summary>
        private double _leftTrimDelta;
        /// <summary>
        /// Last clamped right-edge offset in UI units, converted to time for CompleteRightTrim.
        /// </summary>
        private double _rightTrimDelta;
        /// <summary>
        /// True from StartTrim until a trim completes; CanTrimLeft and CanTrimRight apply the blank
        /// limits only while it is set.
        /// </summary>
        private bool _isTrimming = false;
        /// <summary>
        /// Free time before and after the item on its track, filled by DetectSideBlank; _rightBlank
        /// is -1 when no item follows.
        /// </summary>
        private long _leftBlank = 0;
        private long _rightBlank = 0;
        private const long InfiniteWidth = -1;
        /// <summary>
        /// Touching neighbour found by the roll checks; ClearRollUI also clears that neighbour's
        /// trim UI.
        /// </summary>
        private VisualItemViewModel _adjacentItem;

        /// <summary>
        /// Prepares a trim on this item (also called on the linked item's helper): clears all
        /// selectors and selects this track, adds a Trim adorner as wide as the view's desired
        /// width and as tall as the smaller of track and item, sets the trimming flags, and
        /// measures the free blanks so later drags stop at the neighbours.
        /// </summary>
        private void StartTrim()
        {
            AdornerType type = AdornerType.Trim;

            _adorner = new EditingToolAdorner(_view, type);
            _trackViewModel.Timeline.ClearAllSelectors();
            _trackViewModel.IsSelected = true;
            _adornerLayer.Add(_adorner);

            double adornerHeight = Math.Min(_trackViewModel.View.ActualHeight, _view.ActualHeight);
            _adorner.Rect = new Rect(0, 0, _view.DesiredSize.Width, adornerHeight);

            _isTrimming = true;
            _itemViewModel.IsTrimming = true;
            // Passing null excludes no item from the blank scan.
            DetectSideBlank(null);
        }

        // trim left will resize
        private bool CanTrimLeft(double offset)
        {
            // A positive offset moves the left edge right and shortens the item. For video and
            // non-seamless audio, LeftTrimOffset + offset must stay at or above 0 (no more than
            // the hidden source can be revealed) and the remaining width must be at least
            // FrameWidth; other items only need to keep FrameWidth. While trimming, a leftward
            // move may not exceed the blank before the item. Example: LeftTrimOffset 30 and offset
            // -40 give -10, so the move is refused.
            if (!_itemViewModel.CanTrim)
            {
                return false;
            }

            if (CheckUnseamless(_itemViewModel))
            {
                if ((LeftTrimOffset + offset < 0) ||
                    ((MaxWidth - (LeftTrimOffset + offset + RightTrimOffset)) < FrameWidth))
                {
                    return false;
                }
            }
            else
            {
                if ((TimeLineConstant.ConvertTimeToUIWidth(_timeline.Zoom, _itemViewModel.Duration) - offset) < FrameWidth)
                {
                    return false;
                }
            }

            if (offset < 0 &&
                _isTrimming &&
                Math.Abs(TimeLineConstant.ConvertUIWidthToTime(_timeline.Zoom, offset)) > _leftBlank)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Largest rightward move of the left edge: the current width less FrameWidth, computed for
        /// video and non-seamless audio from the source width minus both hidden offsets, so at
        /// least FrameWidth of the item always remains.
        /// </summary>
        private double TrimLeftMax()
        {
            if (!CheckUnseamless(_itemViewModel))
            {
                return TimeLineConstant.ConvertTimeToUIWidth(_timeline.Zoom, _itemViewModel.Duration) - FrameWidth;
            }
            else
            {
                return MaxWidth - LeftTrimOffset - RightTrimOffset - FrameWidth;
            }
        }

         /// <summary>
         /// Most negative (leftward) move of the left edge: video and non-seamless audio may reveal
         /// at most their LeftOffset width, other items are unbounded. With isBlankAvailable the
         /// blank before the item also caps it and Math.Max keeps the tighter limit: LeftTrimOffset
         /// 30 and a blank 20 wide give max(-30, -20) = -20.
         /// </summary>
         private double TrimLeftMin(bool isBlankAvailable)
        {
            double trimLimitOffset = CheckUnseamless(_itemViewModel) ? -LeftTrimOffset : Double.MinValue;
            if (isBlankAvailable)
            {
                return Math.Max(trimLimitOffset, -Math.Abs(TimeLineConstant.ConvertTimeToUIWidth(_timeline.Zoom, _leftBlank)));
            }
            else
            {
                return trimLimitOffset;
            }
         }

         /// <summary>
         /// Absolute time of the dragged edge at the last published trim step, -1 when no step has
         /// been published; repeats of the same time are skipped.
         /// </summary>
         private long _lastTrimPos = -1;

         /// <summary>
         /// Stores the clamped offset for completion and moves the adorner's left edge to preview
         /// it; the model is not changed here.
         /// </summary>
         private void TrimLeft(double offset)
         {
             
             _leftTrimDelta = offset;

             if (_adorner != null)
             {
                 _adorner.LeftOffset = offset;
             }
         }

         /// <summary>
         /// Offset is in time units. Moving the start right shrinks the duration by the same amount
         /// so the end stays put: StartTime 100, Duration 50 and offset 10 give 110 and 40, and
         /// offset -10 gives 90 and 60. The adorner and all trim and roll flags are reset even for
         /// a zero offset.
         /// </summary>
         private void CompleteLeftTrim(long offset)
         {
             if (offset != 0)
             {
                 _itemViewModel.StartTime += offset;
                 _itemViewModel.Duration -= offset;
                 ProjectManager.Instance.IsProjectModified = true;
                 _leftTrimDelta = 0;
             }
             RemoveEditingAdorner();
             _isTrimming = false;
             _isRolling = false;
             _itemViewModel.IsTrimming = false;
             _lastTrimPos = -1;
         }

        // trim right will resize
        private void TrimRight(double offset)
        {
            // A positive offset extends the right edge; only the stored delta and the preview
            // adorner change.
            _rightTrimDelta = offset;
            if (_adorner != null)
            {
                _adorner.RightOffset = offset;
            }
        }

        /// <summary>
        /// Mirror of CanTrimLeft for the right edge, where a positive offset extends. For video and
        /// non-seamless audio, RightTrimOffset - offset must stay at or above 0 so the edge cannot
        /// pass the end of the source, and at least FrameWidth must remain. While trimming, an
        /// extension may not exceed the blank after the item unless _rightBlank is -1, meaning
        /// nothing follows.
        /// </summary>
        private bool CanTrimRight(double offset)
        {
            if (!_itemViewModel.CanTrim)
            {
                return false;
            }

            if (CheckUnseamless(_itemViewModel))
            {
                if (RightTrimOffset - offset < 0 ||
                    (MaxWidth - (LeftTrimOffset + RightTrimOffset - offset)) < FrameWidth)
                {
                    return false;
                }
            }
            else
            {
                if (TimeLineConstant.ConvertTimeToUIWidth(_timeline.Zoom, _itemViewModel.Duration) + offset <
                    FrameWidth)
                {
                    return false;
                }
            }

            if (offset > 0 && _isTrimming)
            {
                // The converted time, not the width, is compared with the blank, because
                // _rightBlank is kept in time units.
                long phsyicalOffset = TimeLineConstant.ConvertUIWidthToTime(_timeline.Zoom, offset);
                if ((_rightBlank != -1) && (phsyicalOffset > _rightBlank))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Largest rightward move of the right edge: video and non-seamless audio may reveal at
        /// most RightTrimOffset, other items are unbounded; the following blank caps it only when
        /// an item follows. RightTrimOffset 40 and a blank 25 wide give 25.
        /// </summary>
        private double TrimRightMax(bool isBlankAvailable)
        {
            double trimLimitOffset = CheckUnseamless(_itemViewModel) ? RightTrimOffset : Double.MaxValue;
            if (isBlankAvailable && (_rightBlank != -1))
            {
                return Math.Min(trimLimitOffset, Math.Abs(TimeLineConstant.ConvertTimeToUIWidth(_timeline.Zoom, _rightBlank)));
            }
            else
            {
                return trimLimitOffset;
            }
        }

        /// <summary>
        /// Most negative move of the right edge, which shrinks the item down to FrameWidth; for
        /// video and non-seamless audio this is derived from the full source width minus both
        /// hidden offsets.
        /// </summary>
        private double TrimRightMin()
        {
            if (!CheckUnseamless(_itemViewModel))
            {
                return FrameWidth - (TimeLineConstant.ConvertTimeToUIWidth(_timeline.Zoom, _itemViewModel.Duration));
            }
            else
            {
                return LeftTrimOffset + RightTrimOffset + FrameWidth - MaxWidth;
            }
        }

        /// <summary>
        /// Only Duration changes, so the start stays fixed; offset is in time units and may be
        /// negative. The adorner and flags are reset even when offset is zero.
        /// </summary>
        private void CompleteRightTrim(long offset)
        {
            if (offset != 0)
            {
                _itemViewModel.Duration += offset;
                _rightTrimDelta = 0;
            }
            RemoveEditingAdorner();
            _isTrimming = false;
            _isRolling = false;
            _itemViewModel.IsTrimming = false;
            _lastTrimPos = -1;
        }

        /// <summary>
        /// Acts only during a trim: drops magnet adorners, hides the left marker and removes the
        /// adorners of this item and of its linked item.
        /// </summary>
        private void ClearTrimUI()
        {
            if (_isTrimming)
            {
                if (_isMagneted)
                {
                    _magnetedItems.UnAdorn();
                    _magnetedItems.Clear();
                    _isMagneted = false;
                }

                UpdateLeftMarker(0, false);
                RemoveEditingAdorner();
                if (LinkedItemViewModel != null)
                {
                    LinkedItemViewModel.ItemEventHelper.RemoveEditingAdorner();
                }
            }
        }

        /// <summary>
        /// Takes the current adorner off the layer; _adorner keeps its reference until the next
        /// Start replaces it.
        /// </summary>
        private void RemoveEditingAdorner()
        {
            if (_adornerLayer != null && _adorner != null)
            {
                _adornerLayer.Remove(_adorner);
            }
        } 

        /// <summary>
        /// True while this item shows a cut line; _cutPosition is that line's X in UI units from
        /// the item's left edge, which Cut converts to time.
        /// </summary>
        private bool _isCutting = false;
        private double _cutPosition = 0.0;

        /// <summary>
        /// Shows, moves or hides the cut line. The adorner is created only when the line first
        /// appears, after removing any other gesture's adorner, so later calls just shift
        /// LeftOffset. Effect items also move the timeline roll marker to the cut's absolute X, the
        /// offset plus the width of the item's start time. Hiding also clears magnets and hides the
        /// roll marker.
        /// </summary>
        private void UpdateCutUI(bool isCutting, double leftOffset)
        {
            if (isCutting)
            {
                if (!_isCutting)
                {
                    RemoveEditingAdorner();
                    _adorner = new EditingToolAdorner(_view, AdornerType.Cut);

                    double adornerHeight = Math.Min(_trackViewModel.View.ActualHeight, _view.ActualHeight);
                    _adorner.Rect = new Rect(0, 0, _view.DesiredSize.Width, adornerHeight);
                    _adornerLayer.Add(_adorner);
                    _isCutting = true;
                }
                _adorner.LeftOffset = leftOffset;
                _cutPosition = leftOffset;

                if (_itemViewModel is EffectItemViewModel)
                {
                    UpdateRollMarker(leftOffset + TimeLineConstant.ConvertTimeToUIWidth(_timeline.Zoom, _itemViewModel.StartTime), _isCutting);
                }
            }
            else
            {
                if (_isCutting)
                {
                    _isCutting = false;
                    RemoveEditingAdorner();
                    _cutPosition = leftOffset;

                    if (_isMagneted)
                    {
                        _magnetedItems.UnAdorn();
                        _magnetedItems.Clear();
                        _isMagneted = false;
                    }

                    UpdateRollMarker(0, _isCutting);
                }
            }
        }

        /// <summary>
        /// Does nothing without a visible cut line. Otherwise it ends the preview with CurOver,
        /// asks the track to split the data model at StartTime plus the converted _cutPosition, and
        /// then hides the line.
        /// </summary>
        internal void Cut()
        {
            if (_isCutting)
            {
                EditingSolution.GetEvent<ItemActionEvent>().Publish(
                        new ItemActionEventArgs(ItemAction.CurOver, null, -1, -1));

                _trackViewModel.CutItem(_itemViewModel.DataModel, TimeLineConstant.ConvertUIWidthToTime(_timeline.Zoom, _cutPosition) + _itemViewModel.StartTime);
                UpdateCutUI(false, 0.0);
            }
        }

        /// <summary>
        /// Hides the line and publishes CurOver only if a line was shown, so repeated mouse-leave
        /// events publish nothing.
        /// </summary>
        internal void ClearCutUI()
        {
            if (_isCutting)
            {
                UpdateCutUI(false, 0.0);
                EditingSolution.GetEvent<ItemActionEvent>().Publish(
                        new ItemActionEventArgs(ItemAction.CurOver, null, -1, -1));
            }
        }

        /// <summary>
        /// Returns the first other child whose start equals this item's end exactly; with an end at
        /// 150, an item starting at 150 matches and one starting at 151 does not.
        /// </summary>
        private bool TryFindRightAdjacentItem(out VisualItemViewModel rightItem)
        {
            rightItem = null;
            foreach (VisualItemViewModel item in _trackViewModel.Children)
            {
                if (item != _itemViewModel && Math.Abs((_itemViewModel.StartTime + _itemViewModel.Duration) - item.StartTime) == 0)
                {
                    rightItem = item;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the first other child whose end equals this item's start exactly; with a start
        /// at 100, an item ending at 100 matches.
        /// </summary>
        private bool TryFindLeftAdjacentItem(out VisualItemViewModel leftItem)
        {
            leftItem = null;
            foreach (VisualItemViewModel item in _trackViewModel.Children)
            {
                if (item != _itemViewModel && Math.Abs((item.StartTime + item.Duration) - _itemViewModel.StartTime) == 0)
                {
                    leftItem = item;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same search as TryFindRightAdjacentItem, but the result goes into _adjacentItem, which
        /// is null when no item touches.
        /// </summary>
        private void FindRightAdjacentItem()
        {
            _adjacentItem = null;
            foreach (VisualItemViewModel item in _trackViewModel.Children)
            {
                if (item != _itemViewModel && Math.Abs((_itemViewModel.StartTime + _itemViewModel.Duration) - item.StartTime) == 0)
                {
                    _adjacentItem = item;
                    break;
                }
            }
        }

        /// <summary>
        /// Same search as TryFindLeftAdjacentItem, storing the result in _adjacentItem.
        /// </summary>
        private void FindLeftAdjacentItem()
        {
            _adjacentItem = null;
            foreach (VisualItemViewModel item in _trackViewModel.Children)
            {
                if (item != _itemViewModel && Math.Abs((item.StartTime + item.Duration) - _itemViewModel.StartTime) == 0)
                {
                    _adjacentItem = item;
                    break;
                }
            }
        }

        /// <summary>
        /// Needs the blade tool, an item that allows rolling and a touching neighbour on the left;
        /// as a side effect _adjacentItem is set to that neighbour or to null.
        /// </summary>
        private bool IsLeftRollAvailable()
        {
            if (_timeline.SelectedTool != ToolButtonValue.Blade || !_itemViewModel.CanRoll)
            {
                return false;
            }

            FindLeftAdjacentItem();
            return (_adjacentItem != null);
        }

        /// <summary>
        /// Same as IsLeftRollAvailable for the right side, also overwriting _adjacentItem.
        /// </summary>
        private bool IsRightRollAvailable()
        {
            if (_timeline.SelectedTool != ToolButtonValue.Blade || !_itemViewModel.CanRoll)
            {
                return false;
            }

            FindRightAdjacentItem();
            return (_adjacentItem != null);
        }

        private bool IsGroupRollAvailable()
        {
            if (LinkedItemViewModel == null)
            {
                return false;
            }

            if (Math.Abs(_itemViewModel.StartTime - LinkedItemViewModel.StartTime) != 0 ||
                Math.Abs(_itemViewModel.Duration - LinkedItemViewModel.Duration) != 0)
            {
                return false;
            }

            if (!IsTracksRelated(_trackViewModel, this.LinkedItemViewModel.ItemEventHelper._trackViewModel))
            {
                return false;
            }

            // _adjacentItem must already have been set by a roll check before this point, since it
            // is dereferenced here.
            if (_adjacentItem.ItemEventHelper.LinkedItemViewModel == null)
            {
                return false;
            }

            if (Math.Abs(_adjacentItem.StartTime - _adjacentItem.ItemEventHelper.LinkedItemViewModel.StartTime) != 0 ||
                Math.Abs(_adjacentItem.Duration - _adjacentItem.ItemEventHelper.LinkedItemViewModel.Duration) != 0)
            {
                return false;
            }

            if (!IsTracksRelated(_adjacentItem.ItemEventHelper._trackViewModel, _adjacentItem.ItemEventHelper.LinkedItemViewModel.ItemEventHelper._trackViewModel))
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// Adds a roll adorner of the given type, sized like the trim adorner, and marks a roll in
        /// progress.
        /// </summary>
        private void StartRoll(AdornerType type)
        {
            _adorner = new EditingToolAdorner(this._view, type);
            _adornerLayer.Add(_adorner);
            double adornerHeight = Math.Min(this._view.ActualHeight, _trackViewModel.View.ActualHeight);
            _adorner.Rect = new Rect(0, 0, this._view.DesiredSize.Width, adornerHeight);
            _isRolling = true;
        }

        /// <summary>
        /// The group adorner spans this item and its linked item. On a video track it starts at
        /// this view's origin and adds the linked view's height; otherwise it starts at the linked
        /// view's origin translated into this view's coordinates. Without a link it covers just
        /// this view.
        /// </summary>
        private void StartGroupRoll(AdornerType type)
        {
            _adorner = new EditingToolAdorner(this._view, type);
            _adornerLayer.Add(_adorner);
            Rect rect;
            if (_trackViewModel is VideoTrackViewModel)
            {
                rect = new Rect(0, 0, this._view.DesiredSize.Width, (this._view.DesiredSize.Height + ((this.LinkedItemViewModel != null) ? this.LinkedItemViewModel.ItemEventHelper._view.DesiredSize.Height : 0.0)));
            }
            else
            {
                rect = new Rect((this.LinkedItemViewModel != null) ? this.LinkedItemViewModel.ItemEventHelper._view.TranslatePoint(new Point(0, 0), this._view) : new Point(0, 0), new Size(this._view.DesiredSize.Width, (this._view.DesiredSize.Height + ((this.LinkedItemViewModel != null) ? this.LinkedItemViewModel.ItemEventHelper._view.DesiredSize.Height : 0.0))));
            }
            _adorner.Rect = rect;
            
            _isRolling = true;
        }

        /// <summary>
        /// During a roll: clears magnets, then the trim UI of this item and of the neighbour, and
        /// hides the roll marker.
        /// </summary>
        private void ClearRollUI()
        {
            if (_isRolling)
            {
                if (_isMagneted && _magnetedItems != null)
                {
                    _magnetedItems.UnAdorn();
                    _magnetedItems.Clear();
                    _isMagneted = false;
                }

                ClearTrimUI();
                if (_adjacentItem != null)
                {
                    _adjacentItem.ItemEventHelper.ClearTrimUI();
                }

                UpdateRollMarker(0, false);
            }
        }

        /// <summary>
        /// Set by StartRoll and StartGroupRoll; cleared when a trim completes.
        /// </summary>
        bool _isRolling = false;
        /// <summary>
        /// Guards ClearSlipUI and makes UpdateLeftMarker hide positions that are off the visible
        /// viewport.
        /// </summary>
        bool _isSlipping = false;
        /// <summary>
        /// Clamped slip in UI units waiting for CompleteSlip.
        /// </summary>
        double _slipOffset = 0;
        /// <summary>
        /// Slipping applies only to video and non-seamless audio items, whose view models are cast
        /// to AVFileItemViewModel. The adorner's offsets start at the hidden source on each side,
        /// converted to width. For other items it returns false without touching any state.
        /// </summary>
        private bool StartSlip()
        {
            if (_itemViewModel is VideoItemViewModel ||
                (_itemViewModel is AudioItemViewModel && !((AudioItemViewModel)_itemViewModel).IsSeamless))
            {
                _isSlipping = true;

                _adorner = new EditingToolAdorner(_view, AdornerType.Slip);
                double adornerHeight = Math.Min(this._view.ActualHeight, _trackViewModel.View.ActualHeight);
                _adorner.Rect = new Rect(0, 0, _view.DesiredSize.Width, adornerHeight);
                // SlipHeight is set only when the view has an element named SlipThumb that is a
                // Thumb.
                FrameworkElement slipThumb = _view.FindName("SlipThumb") as FrameworkElement;
                if (slipThumb is Thumb)
                {
                    _adorner.SlipHeight = adornerHeight;
                }
                _adorner.LeftOffset = TimeLineConstant.ConvertTimeToUIWidth(_timeline.Zoom, ((AVFileItemViewModel)_itemViewModel).LeftOffset);
                _adorner.RightOffset = TimeLineConstant.ConvertTimeToUIWidth(_timeline.Zoom, ((AVFileItemViewModel)_itemViewModel).RightOffset);
                _adornerLayer.Add(_adorner);

                return true;
            }
            return false;
        }

        /// <summary>
        /// Clamps the slip so neither this item nor a linked AV item runs out of hidden source;
        /// offset ends up in [-min(right limits), min(left limits)]. Example without a link:
        /// LeftOffset width 30 and RightOffset width 20 turn 50 into 30 and -50 into -20. The
        /// adorner then shows the left hidden part shrinking and the right one growing by the
        /// offset. A zero offset keeps the previous _slipOffset.
        /// </summary>
        private void SlipItem(double offset)
        {
            if (offset != 0)
            {
                double offsetLimitLeft = TimeLineConstant.ConvertTimeToUIWidth(_timeline.Zoom, ((AVFileItemViewModel)_itemViewModel).LeftOffset);
                double offsetLimitRight = TimeLineConstant.ConvertTimeToUIWidth(_timeline.Zoom, ((AVFileItemViewModel)_itemViewModel).RightOffset);

                double offsetLimitLeftLinked = Double.MaxValue;
                double offsetLimitRightLinked = Double.MaxValue;
                if (LinkedItemViewModel != null && LinkedItemViewModel is AVFileItemViewModel)
                {
                    offsetLimitLeftLinked = TimeLineConstant.ConvertTimeToUIWidth(_timeline.Zoom, ((AVFileItemViewModel)LinkedItemViewModel).LeftOffset);
                    offsetLimitRightLinked = TimeLineConstant.ConvertTimeToUIWidth(_timeline.Zoom, ((AVFileItemViewModel)LinkedItemViewModel).RightOffset);
                }

                offset = Math.Max(Math.Max(-offsetLimitRight, -offsetLimitRightLinked), Math.Min(offset, Math.Min(offsetLimitLeft, offsetLimitLeftLinked)));

                _slipOffset = offset;
                _adorner.LeftOffset = offsetLimitLeft - offset;
                _adorner.RightOffset = offsetLimitRight + offset;
            }
        }

        /// <summary>
        /// Converts the stored width to time and clamps again in time units against each item's own
        /// offsets, then slips this item and a linked AV item by the same amount so they stay in
        /// step.
        /// </summary>
        private void CompleteSlip()
        {
            if (_slipOffset != 0)
            {
                long timeOffset = TimeLineConstant.ConvertUIWidthToTime(_timeline.Zoom, _slipOffset);

                timeOffset = Math.Max(-((AVFileItemViewModel)_itemViewModel).RightOffset, Math.Min(timeOffset, ((AVFileItemViewModel)_itemViewModel).LeftOffset));
                if (LinkedItemViewModel != null && LinkedItemViewModel is AVFileItemViewModel)
                {
                    timeOffset = Math.Max(-((AVFileItemViewModel)LinkedItemViewModel).RightOffset, Math.Min(timeOffset, ((AVFileItemViewModel)LinkedItemViewModel).LeftOffset));
                }

                ((AVFileItemViewModel)_itemViewModel).Slip(timeOffset);
                if (LinkedItemViewModel != null && LinkedItemViewModel is AVFileItemViewModel)
                {
                    ((AVFileItemViewModel)LinkedItemViewModel).Slip(timeOffset);
                }

                // Reset, so a second call does nothing.
                _slipOffset = 0;
            }
        }

        /// <summary>
        /// Acts only during a slip: removes the adorner and hides both markers.
        /// </summary>
        private void ClearSlipUI()
        {
            if (_isSlipping)
            {
                RemoveEditingAdorner();
                UpdateLeftMarker(0, false);
                UpdateRightMarker(0, false);
            }
        }

        /// <summary>
        /// True only for seamless audio items that can use beat markers.
        /// </summary>
        private bool CheckSeamlessMusicHasVisibleBeatMarker()
        {
            AudioItemViewModel audioItem = _itemViewModel as AudioItemViewModel;
            if (audioItem != null && audioItem.IsSeamless && audioItem.CanUseBeatMarker)
                return true;
            return false;
        }

        /// <summary>
        /// True when this helper's item is a video item or an audio item that is not seamless;
        /// those items carry hidden source on each side, so their trim limits use LeftOffset and
        /// RightOffset.
        /// </summary>
        private bool CheckUnseamless(VisualItemViewModel item)
        {
            if (_itemViewModel is VideoItemViewModel ||
                (_itemViewModel is AudioItemViewModel && !((AudioItemViewModel)_itemViewModel).IsSeamless))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns early when neither visibility nor position changes. Hiding sets only the flag
        /// and keeps the old position. While slipping, a position outside the visible viewport
        /// hides the marker instead of showing it.
        /// </summary>
        private void UpdateLeftMarker(double offset, bool isVisible)
        {
            if (_timeline.IsLeftMarkerVisible == isVisible &&
                _timeline.LeftMarkerPosition == offset)
            {
                return;
            }

            if (!isVisible)
            {
                _timeline.IsLeftMarkerVisible = isVisible;
                return;
            }

            _timeline.LeftMarkerPosition = offset;
            if (_isSlipping)
            {
                if (offset < _timeline.TimelineEventHelper.GetTimelineViewportStart() ||
                        offset > _timeline.TimelineEventHelper.GetTimelineViewportStart() + _timeline.TimelineEventHelper.GetTimelineViewportWidth())
                {
                    _timeline.IsLeftMarkerVisible = false;
                    return;
                }
            }

            _timeline.IsLeftMarkerVisible = isVisible;
        }

        /// <summary>
        /// Same pattern as UpdateLeftMarker, but a position past the viewport's right end hides the
        /// marker in every mode, not only while slipping; positions left of the viewport are still
        /// shown.
        /// </summary>
        private void UpdateRightMarker(double offset, bool isVisible)
        {
            if (_timeline.IsRightMarkerVisible == isVisible &&
                _timeline.RightMarkerPosition == offset)
            {
                return;
            }

            if (!isVisible)
            {
                _timeline.IsRightMarkerVisible = isVisible;
                return;
            }

            _timeline.RightMarkerPosition = offset;
            if (offset > _timeline.TimelineEventHelper.GetTimelineViewportStart() + _timeline.TimelineEventHelper.GetTimelineViewportWidth())
            {
                _timeline.IsRightMarkerVisible = false;
                return;
            }

            _timeline.IsRightMarkerVisible = isVisible;
        }

        /// <summary>
        /// Shows or hides the roll marker at the given absolute X, with no viewport check.
        /// </summary>
        private void UpdateRollMarker(double offset, bool isVisible)
        {
            if (_timeline.IsRollMarkerVisible == isVisible &&
                _timeline.RollMarkerPosition == offset)
            {
                return;
            }

            if (!isVisible)
            {
                _timeline.IsRollMarkerVisible = isVisible;
                return;
            }

            _timeline.RollMarkerPosition = offset;
            _timeline.IsRollMarkerVisible = isVisible;
        }

        /// <summary>
        /// leftEnd is the latest end among items ending at or before this start (0 if none),
        /// rightStart the earliest start at or after this end. For an item at 100–150 with
        /// neighbours ending at 80 and starting at 200 this gives _leftBlank 20 and _rightBlank 50.
        /// With nothing before, the blank reaches back to time 0; with nothing after, _rightBlank
        /// is -1, meaning unbounded. A zero-duration item matches itself and gets both blanks 0.
        /// </summary>
        private void DetectSideBlank(VisualItemViewModel excludedItem)
        {
            long leftEnd = 0;
            long rightStart = Int64.MaxValue;

            long startTime = _itemViewModel.StartTime;
            long endTime = _itemViewModel.StartTime + _itemViewModel.Duration;

            foreach (VisualItemViewModel item in _trackViewModel.Children)
            {
                if (item != excludedItem)
                {
                    if ((item.StartTime + item.Duration) <= startTime)
                    {
                        leftEnd = Math.Max(leftEnd, item.StartTime + item.Duration);
                    }
                    if (item.StartTime >= endTime)
                    {
                        rightStart = Math.Min(rightStart, item.StartTime);
                    }
                }
            }
            _leftBlank = startTime - leftEnd;
            if (rightStart == Int64.MaxValue)
            {
                _rightBlank = -1;
            }
            else
            {
                _rightBlank = rightStart - endTime;
            }
        }

        /// <summary>
        /// Width of one time unit at the current zoom; every trim limit keeps at least this much of
        /// the item.
        /// </summary>
        private double FrameWidth
        {
            get
            {
                return TimeLineConstant.ConvertTimeToUIWidth(_timeline.Zoom, 1);
            }
        }

        /// <summary>
        /// For video and non-seamless audio, the full source width: visible duration plus both
        /// hidden offsets. Other items report Double.MaxValue, so the source limits never bind for
        /// them.
        /// </summary>
        private double MaxWidth
        {
            get
            {
                if (CheckUnseamless(_itemViewModel))
                {
                    return TimeLineConstant.ConvertTimeToUIWidth(_timeline.Zoom, _itemViewModel.Duration + _itemViewModel.LeftOffset + _itemViewModel.RightOffset);
                }
                else
                {
                    // can trim unlimitedly
                    return Double.MaxValue;
                }
            }
        }

        /// <summary>
        /// Hidden source after the visible part, in UI units; 0 for items without such bounds.
        /// </summary>
        private double RightTrimOffset
        {
            get
            {
                if (CheckUnseamless(_itemViewModel))
                {
                    return TimeLineConstant.ConvertTimeToUIWidth(_timeline.Zoom, _itemViewModel.RightOffset);
                }
                return 0;
            }
        }

        /// <summary>
        /// Hidden source before the visible part, in UI units; 0 for items without such bounds.
        /// </summary>
        private double LeftTrimOffset
        {
            get
            {
                if (CheckUnseamless(_itemViewModel))
                {
                    return TimeLineConstant.ConvertTimeToUIWidth(_timeline.Zoom, this._itemViewModel.LeftOffset);
                }
                return 0;
            }
        }

        /// <summary>
        /// The partner that trims, cuts and slips are mirrored to. Only source items have one, and
        /// a locked partner is reported as null, so edits made through this helper are not applied
        /// to it.
        /// </summary>
        public VisualItemViewModel LinkedItemViewModel
        {
            get
            {
                var sourceItem = _itemViewModel as SourceItemViewModel;
                if (sourceItem != null)
                {
                    if (sourceItem.LinkedItem != null && !sourceItem.LinkedItem.IsLocked)
                        return sourceItem.LinkedItem;
                }
                return null;
            }
        }

        /// <summary>
        /// Set to Left or Right when a trim starts.
        /// </summary>
        private TrimType TrimTypeValue { get; set; }

        /// <summary>
        /// True while this item shows a cut line.
        /// </summary>
        internal bool IsCutting
        {
            get
            {
                return _isCutting;
            }
        }

        /// <summary>
        /// Ignores drags from Windows Explorer and drags over locked items. With a drop type
        /// pending and DragAssets in the data, the status is evaluated again; with none pending,
        /// the item's hover highlight is turned off.
        /// </summary>
        public void OnCancelDragLeave(DragEventArgs e)
        {
            if (DragDropHelper.IsFromWindowsExplorer(e))
                return;

            if (_itemViewModel.IsLocked)
                return;

            if (_dropType != DropType.NotAllowed)
            {
                if (e.Data != null && e.Data.GetDataPresent(typeof(DragAssets)))
                {
                    UpdateAllowDropStatus(e);
                }
            }
            else
            {
                _dropType = DropType.NotAllowed;
                _itemViewModel.IsSupportItemHovering = false;
            }
        }

        /// <summary>
        /// Evaluates the drop status only for internal drags that carry data over an unlocked item.
        /// </summary>
        public void OnDragEnter(object sender, DragEventArgs e)
        {
            if (DragDropHelper.IsFromWindowsExplorer(e))
                return;

            if (_itemViewModel.IsLocked)
                return;

            if (e.Data != null)
            {
                UpdateAllowDropStatus(e);
            }
        }

        public void OnDragLeave(object sender, DragEventArgs e)
        {
        }

        public void OnDragOver(object sender, DragEventArgs e)
        {
            if (DragDropHelper.IsFromWindowsExplorer(e))
                return;
        }

        public void OnDrop(object sender, DragEventArgs e)
        {
        }

        #region Drag and drop implementation

        /// <summary>
        /// True while a magnet snap is shown; each gesture end unadorns and clears _magnetedItems
        /// when it is set.
        /// </summary>
        private bool _isMagneted = false;
        /// <summary>
        /// Created for this item in AttachUIEvent; null before that.
        /// </summary>
        private MagnetedItems _magnetedItems;
        /// <summary>
        /// Current drop classification, starting at NotAllowed.
        /// </summary>
        private DropType _dropType = DropType.NotAllowed;
        /// <summary>
        /// Drag thumbnail element, built once by DragAdorner and reused by later drags.
        /// </summary>
        UIElement _dragAdornerElement;

        private void UpdateAllowDropStatus(DragEventArgs e)
        {
        }

        /// <summary>
        /// Picks the single replacement candidate from a move of one or two items: an item is
        /// returned only when exactly one of them is a file item, sub movie, OT item or chapter
        /// menu. A file item moved with an item of another type returns the file item; two file
        /// items, or three selected items, return null.
        /// </summary>
        private VisualItemViewModel GetValidHolderReplaceItem(MoveItem moveItem)
        {
            if ((moveItem != null) && (moveItem.SelectItems.Count > 0) && (moveItem.SelectItems.Count <= 2))
            {
                List<VisualItemViewModel> list = new List<VisualItemViewModel>();
                foreach (VisualItemViewModel model in moveItem.SelectItems)
                {
                    if ((model.ItemType == ItemType.FileItem) || (model.ItemType == ItemType.SubMovie) || (model.ItemType == ItemType.OTItem) || (model.ItemType == ItemType.ChapterMenu))
                    {
                        list.Add(model);
                    }
                }

                if (list.Count == 1)
                {
                    return list[0];
                }
            }
            return null;
        }

        /// <summary>
        /// Builds the thumbnail element once from the view's TrackItemDragThumbnailTemplate,
        /// leaving it untemplated when that resource is not a DataTemplate. On every access it
        /// measures the element against a 70 by 70 box and wraps it in a new DragAdorner on the
        /// adorner layer of the parent timeline's view.
        /// </summary>
        public DragAdorner DragAdorner
        {
            get
            {
                if (_dragAdornerElement == null && _view != null)
                {
                    ContentControl thumbnailControl = new ContentControl() { Content = _itemViewModel };
                    DataTemplate template = _view.FindResource("TrackItemDragThumbnailTemplate") as DataTemplate;
                    if (template != null)
                    {
                        thumbnailControl.ContentTemplate = template;
                    }
                    _dragAdornerElement = thumbnailControl;
                }

                _dragAdornerElement.Measure(new Size(70, 70));
                return new DragAdorner(_view, _dragAdornerElement, AdornerLayer.GetAdornerLayer(_itemViewModel.FindParent<TimelineViewModel>().View), 1);
            }
        }

        /// <summary>
        /// Anchors the drag thumbnail at the view's left edge, 20 units above the pointer, and
        /// always reports it as visible.
        /// </summary>
        public Point GetRelativeOffset(ref bool isVisible)
        {
            isVisible = true;
            Point offset = MouseUtilities.GetMousePosition(_view);
            offset.X = 0;
            offset.Y -= 20;
            return offset;
        }

        /// <summary>
        /// Starts a WPF drag only with the selector tool, outside fixed-area tracks, and only when
        /// a non-empty move payload can be built. In Auto tracking mode it returns right after
        /// building the payload. DoDragDrop blocks until the drag ends, after which the info
        /// field's operation tip is reset and the payload released.
        /// </summary>
        public void OnDragBegin(DragBeginEventArgs e)
        {
            if (_timeline.SelectedTool == ToolButtonValue.Selctor)
            {
                if (_trackViewModel.IsFixedArea)
                    return;

                if (MakeMoveItem())
                {
                    if (_timeline.TrackingMethod == TrackingMethod.Auto)
                        return;
                    DragDrop.DoDragDrop(_view, _moveItem, DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link);

                    EditingSolution.GetEvent<InfoFieldEvent>().Publish(new InfoFieldEventArgs(InfoFieldAction.Modify, new TipMessage(InfoFieldType.OPERATION_TYPE, null)));
                    ClearMoveItem();
                }
            }
        }

        /// <summary>
        /// A Link effect gets the prohibition cursor and anything else a hand; marking the event
        /// handled keeps the cursor set here.
        /// </summary>
        public void OnGiveFeedback(GiveFeedbackEventArgs e)
        {
            if (e.Effects == DragDropEffects.Link)
            {
                Mouse.SetCursor(CursorHelper.Prohibition);
            }
            else
            {
                Mouse.SetCursor(Cursors.Hand);
            }

            e.Handled = true;
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Binds the helper to a view. Mouse events are hooked in the preview phase so locked items
        /// and blade clicks are seen before child controls. It then resets every gesture state,
        /// wires the trim handlers to ItemLeftThumb and ItemRightThumb when present, caches the
        /// adorner layer and, for video data models, loads thumbnails and follows container
        /// resizing.
        /// </summary>
        public void AttachUIEvent(FrameworkElement element)
        {
            _view = element;
            _view.PreviewMouseLeftButtonDown +=
                new MouseButtonEventHandler(VisualItem_MouseLeftButtonDown);
            _view.PreviewMouseMove +=
                new MouseEventHandler(VisualItem_MouseMove);
            _view.MouseLeftButtonUp +=
                    new MouseButtonEventHandler(VisualItem_MouseLeftButtonUp);

            _view.PreviewMouseRightButtonDown +=
                    new MouseButtonEventHandler(VisualItem_PreviewMouseRightButtonDown);

            _view.MouseLeave +=
                new MouseEventHandler(VisualItem_MouseLeave);

            _parentView = FrameworkElementExtension.FindParentFromName("ContentRoot", _view);

            // init cutting
            _isCutting = false;
            _cutPosition = 0.0;

            // init rolling
            _isRolling = false;

            // init trimming
            _leftTrimDelta = _rightTrimDelta = 0;
            _isTrimming = false;
            _leftBlank = _rightBlank = 0;
            _lastTrimPos = -1;

            // init magneting
            _isMagneted = false;
            // Built here, so UpdateCut and every gesture end that unadorns magnets depend on
            // AttachUIEvent having run.
            _magnetedItems = new MagnetedItems(_itemViewModel);

            Thumb leftThumb = _view.FindName("ItemLeftThumb") as Thumb;
            Thumb rightThumb = _view.FindName("ItemRightThumb") as Thumb;
            if (leftThumb != null)
            {
                leftThumb.DragDelta += new DragDeltaEventHandler(LeftThumb_DragDelta);
                leftThumb.DragStarted += new DragStartedEventHandler(LeftThumb_DragStarted);
                leftThumb.DragCompleted += new DragCompletedEventHandler(LeftThumb_DragCompleted);
                leftThumb.MouseEnter += new MouseEventHandler(LeftThumb_MouseEnter);
            }
            if (rightThumb != null)
            {
                rightThumb.DragDelta += new DragDeltaEventHandler(RightThumb_DragDelta);
                rightThumb.DragStarted += new DragStartedEventHandler(RightThumb_DragStarted);
                rightThumb.DragCompleted += new DragCompletedEventHandler(RightThumb_DragCompleted);
                rightThumb.MouseEnter += new MouseEventHandler(RightThumb_MouseEnter);
            }

            _adjacentItem = null;

            //init slipping
            _isSlipping = false;
            _slipOffset = 0;

            _adornerLayer = AdornerLayer.GetAdornerLayer(_view);

            // The first load uses the container's current size; before layout that size is zero
            // and the load is skipped, and the SizeChanged handler loads once the size grows by
            // more than 10.
            if (_itemViewModel.DataModel is IVideoTrackItem)
            {
                var thumbnail = _view.FindChildByName("ThumbnailBorder");
                if (thumbnail != null)
                {
                    UpdateThumbnails(thumbnail.ActualWidth, thumbnail.ActualHeight);
                    thumbnail.SizeChanged += new SizeChangedEventHandler(ThumbnailContainer_SizeChanged);
                }
            }
        }

        /// <summary>
        /// Clears any trim, slip or roll UI first, while the adorner layer is still known, then
        /// removes the same handlers. Removing a newly created delegate works because delegates for
        /// the same method and target compare equal. Finally it forgets the view and the layer, so
        /// gesture methods must not run again before the next attach.
        /// </summary>
        public void DetachUIEvent(FrameworkElement element)
        {
            ClearUpEditingUI();

            _view = element;
            _view.PreviewMouseLeftButtonDown -=
                new MouseButtonEventHandler(VisualItem_MouseLeftButtonDown);
            _view.PreviewMouseMove -=
                new MouseEventHandler(VisualItem_MouseMove);
            _view.MouseLeftButtonUp -=
                    new MouseButtonEventHandler(VisualItem_MouseLeftButtonUp);
            _view.PreviewMouseRightButtonDown -=
                    new MouseButtonEventHandler(VisualItem_PreviewMouseRightButtonDown);
            _view.MouseLeave -=
                new MouseEventHandler(VisualItem_MouseLeave);
            _parentView = null;

            if (_itemViewModel.DataModel is IVideoTrackItem)
            {
                var thumbnailContainer = _view.FindChildByName("ThumbnailBorder");
                if (thumbnailContainer != null)
                {
                    thumbnailContainer.SizeChanged -= new SizeChangedEventHandler(ThumbnailContainer_SizeChanged);
                }
            }

            Thumb leftThumb = _view.FindName("ItemLeftThumb") as Thumb;
            Thumb rightThumb = _view.FindName("ItemRightThumb") as Thumb;
            if (leftThumb != null)
            {
                leftThumb.DragDelta -= new DragDeltaEventHandler(LeftThumb_DragDelta);
                leftThumb.DragStarted -= new DragStartedEventHandler(LeftThumb_DragStarted);
                leftThumb.DragCompleted -= new DragCompletedEventHandler(LeftThumb_DragCompleted);
                leftThumb.MouseEnter -= new MouseEventHandler(LeftThumb_MouseEnter);
            }
            if (rightThumb != null)
            {
                rightThumb.DragDelta -= new DragDeltaEventHandler(RightThumb_DragDelta);
                rightThumb.DragStarted -= new DragStartedEventHandler(RightThumb_DragStarted);
                rightThumb.DragCompleted -= new DragCompletedEventHandler(RightThumb_DragCompleted);
                rightThumb.MouseEnter -= new MouseEventHandler(RightThumb_MouseEnter);
            }

            _view = null;
            _adornerLayer = null;
        }

        /// <summary>
        /// Each part acts only if its own gesture flag is set.
        /// </summary>
        private void ClearUpEditingUI()
        {
            ClearTrimUI();
            ClearSlipUI();
            ClearRollUI();
        }

        /// <summary>
        /// When a left trim is allowed: adds the item to the selectors, starts the trim, publishes
        /// TrimStart with the item's LeftOffset, shows the left marker at the item's start and
        /// starts the linked item's trim as well. When it is not allowed, the thumb releases mouse
        /// capture so the drag goes no further.
        /// </summary>
        public void LeftThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            if (IsLeftTrimAvailable())
            {
                e.Handled = true;

                _timeline.AddSelectors(new List<VisualItemViewModel>() { _itemViewModel });
                StartTrim();

                TrimTypeValue = TrimType.Left;
                EditingSolution.GetEvent<ItemActionEvent>().Publish(new ItemActionEventArgs(ItemAction.TrimStart, _itemViewModel.DataModel, _itemViewModel.LeftOffset, -1));
                UpdateLeftMarker(TimeLineConstant.ConvertTimeToUIWidth(_timeline.Zoom, _itemViewModel.StartTime), true);
                if (LinkedItemViewModel != null)
                {
                    LinkedItemViewModel.ItemEventHelper.StartTrim();
                }
            }
            else
            {
                FrameworkElement thumb = sender as FrameworkElement;
                if (thumb != null)
                {
                    thumb.ReleaseMouseCapture();
                }
            }
        }

        public void LeftThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (_isTrimming)
            {
                // revert to the spot where our mouse currently hover.
                double roundedDelta = Double.NegativeInfinity;

                if (roundedDelta == Double.NegativeInfinity ||
                    !CanTrimLeft(roundedDelta))
                {
                    // The pointer change is snapped to whole units and clamped between the tighter
                    // of this item's and the linked item's TrimLeftMin and TrimLeftMax, so both
                    // left edges stay valid together; a change of 37 with limits -20 and 30
                    // becomes 30.
                    roundedDelta = e.HorizontalChange;
                    roundedDelta = TimeLineConstant.GetRoundUIWidthFromUIWidth(_timeline.Zoom, roundedDelta);
                    roundedDelta = Math.Min(Math.Min(TrimLeftMax(), LinkedItemViewModel != null ? LinkedItemViewModel.ItemEventHelper.TrimLeftMax() : Double.MaxValue), Math.Max(roundedDelta, Math.Max(TrimLeftMin(true), LinkedItemViewModel != null ? LinkedItemViewModel.ItemEventHelper.TrimLeftMin(true) : Double.MinValue)));
                }
                // not trim if not moved
                long lastOffset = _itemViewModel.StartTime + TimeLineConstant.ConvertUIWidthToTime(_timeline.Zoom, roundedDelta);
                // lastOffset is the left edge's absolute time for this step (StartTime 100 and a
                // delta converting to -5 give 95), compared with the previous step's.
                if (_lastTrimPos == lastOffset)
                {
                    return;
                }
                TrimLeft(roundedDelta);
                // Passes the dragged edge's absolute X to the timeline's horizontal scroll.
                _timeline.TimelineEventHelper.ScrollTimelineHorizontal(TimeLineConstant.ConvertTimeToUIWidth(_timeline.Zoom, _itemViewModel.StartTime) + roundedDelta);
                EditingSolution.GetEvent<ItemActionEvent>().Publish(new ItemActionEventArgs(ItemAction.Trimming, _itemViewModel.DataModel, lastOffset,-1));
                UpdateLeftMarker(TimeLineConstant.ConvertTimeToUIWidth(_timeline.Zoom, _itemViewModel.StartTime) + roundedDelta, true);
                _lastTrimPos = lastOffset;
            }
        }
        //drag completed.
        public void LeftThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            // Magnet adorners are dropped for trims and rolls alike before the trim branch runs.
            if (_isTrimming || _isRolling)
            {
                e.Handled = true;
                if (_isMagneted)
                {
                    _magnetedItems.UnAdorn();
                    _magnetedItems.Clear();
                    _isMagneted = false;
                }
            }

            if (_isTrimming)
            {
                // The stored width becomes a time offset. A zero offset still completes the trim
                // so its state is reset, but it opens no undo step, which keeps Start and Commit
                // paired.
                long rightOffset = TimeLineConstant.ConvertUIWidthToTime(_timeline.Zoom, _leftTrimDelta);
                if (rightOffset != 0)
                {
                    _timeline.UndoHistory.Start("Trim Left");
                }
                else
                {
                    rightOffset = 0;
                }
                EditingSolution.GetEvent<ItemActionEvent>().Publish(new ItemActionEventArgs(ItemAction.TrimLeft, null, -1, -1));
                // The linked item gets the same time offset, so both left edges stay aligned.
                CompleteLeftTrim(rightOffset);
                if (LinkedItemViewModel != null)
                {
                    LinkedItemViewModel.ItemEventHelper.CompleteLeftTrim(rightOffset);
                }
                // The tracker's start follows the new left edge.
                EditingViewSolution.EditViewModel.TrackerViewModel.StartTime = _itemViewModel.StartTime;               
                UpdateLeftMarker(0, false);
                if (rightOffset != 0)
                {
                    _timeline.UndoHistory.Commit();
                }
            }
        }

        public void RightThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            // Mirrors the left trim start. TrimStart carries LeftOffset + Duration, and the right
            // marker is drawn 10 units left of the item's end.
            if (IsRightTrimAvailable())
            {
                e.Handled = true;

                _timeline.AddSelectors(new List<VisualItemViewModel>() { _itemViewModel });
                StartTrim();

                TrimTypeValue = TrimType.Right;
                _lastTrimPos = -1;
                EditingSolution.GetEvent<ItemActionEvent>().Publish(new ItemActionEventArgs(ItemAction.TrimStart, _itemViewModel.DataModel, _itemViewModel.LeftOffset + _itemViewModel.Duration, -1));
                double delta = 10;
                UpdateRightMarker(TimeLineConstant.ConvertTimeToUIWidth(_timeline.Zoom, _itemViewModel.StartTime + _itemViewModel.Duration) - delta, true);
                if (LinkedItemViewModel != null)
                {
                    LinkedItemViewModel.ItemEventHelper.StartTrim();
                }
            }
            else
            {
                FrameworkElement thumb = sender as FrameworkElement;
                if (thumb != null)
                {
                    thumb.ReleaseMouseCapture();
                }
            }
        }
        //drag right thumb
        public void RightThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (_isTrimming)
            {
                double roundedDelta = Double.NegativeInfinity;

                if (roundedDelta == Double.NegativeInfinity ||
                    !CanTrimRight(roundedDelta) || 
                    !(LinkedItemViewModel != null ? LinkedItemViewModel.ItemEventHelper.CanTrimRight(roundedDelta) : true))
                {
                    // Snapped to whole units and clamped between the tighter of both items'
                    // TrimRightMin and TrimRightMax, where the max includes the blank after each
                    // item.
                    roundedDelta = e.HorizontalChange;
                    roundedDelta = TimeLineConstant.GetRoundUIWidthFromUIWidth(_timeline.Zoom, roundedDelta);
                    roundedDelta = Math.Min(Math.Min(TrimRightMax(true), LinkedItemViewModel != null ? LinkedItemViewModel.ItemEventHelper.TrimRightMax(true) : Double.MaxValue), Math.Max(roundedDelta, Math.Max(TrimRightMin(), LinkedItemViewModel != null ? LinkedItemViewModel.ItemEventHelper.TrimRightMin() : Double.MinValue)));
                }
                // not trim if not moved
                long lastOffset = _itemViewModel.StartTime + _itemViewModel.Duration + TimeLineConstant.ConvertUIWidthToTime(_timeline.Zoom, roundedDelta);
                // lastOffset is the right edge's absolute time for this step: StartTime 100,
                // Duration 50 and a delta converting to 8 give 158.
                if (_lastTrimPos == lastOffset)
                {
                    return;
                }

                TrimRight(roundedDelta);
                _timeline.TimelineEventHelper.ScrollTimelineHorizontal(TimeLineConstant.ConvertTimeToUIWidth(_timeline.Zoom, _itemViewModel.StartTime + _itemViewModel.Duration) + roundedDelta);
                EditingSolution.GetEvent<ItemActionEvent>().Publish(new ItemActionEventArgs(ItemAction.Trimming, _itemViewModel.DataModel, lastOffset, -1));
                double delta = 10;
                // The marker stays 10 units left of the dragged edge, as at drag start.
                UpdateRightMarker(TimeLineConstant.ConvertTimeToUIWidth(_timeline.Zoom, _itemViewModel.StartTime + _itemViewModel.Duration) + roundedDelta - delta, true);
                _lastTrimPos = lastOffset;
            }
        }

        //complete right thumb
        public void RightThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            if (_isTrimming || _isRolling)
            {
                // Magnet adorners are dropped for trims and rolls alike.
                e.Handled = true;
                if (_isMagneted)
                {
                    _magnetedItems.UnAdorn();
                    _magnetedItems.Clear();
                    _isMagneted = false;
                }
            }

            if (_isTrimming)
            {
                // A zero offset completes the trim without opening an undo step, which keeps Start
                // and Commit paired.
                long offset = TimeLineConstant.ConvertUIWidthToTime(_timeline.Zoom, _rightTrimDelta);
                if (offset != 0)
                {
                    _timeline.UndoHistory.Start("Trim Right");
                }
                else
                {
                    offset = 0;
                }

                EditingSolution.GetEvent<ItemActionEvent>().Publish(new ItemActionEventArgs(ItemAction.TrimLeft, null, -1, -1));
                CompleteRightTrim(offset);
                if (LinkedItemViewModel != null)
                {
                    LinkedItemViewModel.ItemEventHelper.CompleteRightTrim(offset);
                }
                // The tracker's end follows the new right edge. If that end passes the timeline's
                // duration, both the tracker end and the item are cut back to it: timeline 1000,
                // item start 900 and new end 1050 give an end of 1000 and a duration of 100.
                EditingViewSolution.EditViewModel.TrackerViewModel.EndTime = _itemViewModel.StartTime + _itemViewModel.Duration;               

                if (EditingViewSolution.EditViewModel.TrackerViewModel.EndTime > _timeline.Duration)
                {
                    EditingViewSolution.EditViewModel.TrackerViewModel.EndTime = _timeline.Duration;
                    _itemViewModel.Duration = _timeline.Duration - _itemViewModel.StartTime;
                }

                UpdateRightMarker(0, false);
                if (offset != 0)
                {
                    _timeline.UndoHistory.Commit();
                }
            }
        }

        /// <summary>
        /// Shows the trim cursor only where a right trim would be allowed; otherwise the thumb
        /// takes the view's cursor.
        /// </summary>
        private void RightThumb_MouseEnter(object sender, MouseEventArgs e)
        {
            FrameworkElement thumb = sender as FrameworkElement;

            if (thumb != null)
            {
                if (IsRightTrimAvailable())
                {
                    thumb.Cursor = CursorHelper.TrimRight;
                }
                else
                {
                    thumb.Cursor = _view.Cursor;
                }
            }
        }

        /// <summary>
        /// A right trim needs the selector tool, a trimmable item and an attached view more than 10
        /// units wide. It is also refused when this item and the item starting exactly at its end
        /// are both selected.
        /// </summary>
        public bool IsRightTrimAvailable()
        {
            if (_timeline.SelectedTool != ToolButtonValue.Selctor ||
                !_itemViewModel.CanTrim)
            {
                return false;
            }
            if (_view == null)
            {
                return false;
            }
            // too narrow to trim
            if (_view.ActualWidth <= (2 * 5.0))
            {
                return false;
            }

            VisualItemViewModel rightItem;
            if (_itemViewModel.IsSelected && TryFindRightAdjacentItem(out rightItem) && rightItem.IsSelected)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same rules as IsRightTrimAvailable for the left edge, checking the item that ends
        /// exactly at this item's start.
        /// </summary>
        public bool IsLeftTrimAvailable()
        {
            if (_timeline.SelectedTool != ToolButtonValue.Selctor ||
                !_itemViewModel.CanTrim ||
                 _view == null ||
                 _view.ActualWidth <= (2 * 5.0))
            {
                return false;
            }

            VisualItemViewModel leftItem;
            if (_itemViewModel.IsSelected && TryFindLeftAdjacentItem(out leftItem) && leftItem.IsSelected)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Shows the left trim cursor only where a left trim would be allowed; otherwise the thumb
        /// takes the view's cursor.
        /// </summary>
        private void LeftThumb_MouseEnter(object sender, MouseEventArgs e)
        {
            FrameworkElement thumb = sender as FrameworkElement;

            if (thumb != null)
            {
                if (IsLeftTrimAvailable())
                {
                    thumb.Cursor = CursorHelper.TrimLeft;
                }
                else
                {
                    thumb.Cursor = _view.Cursor;
                }
            }
        }
        #endregion

        /// <summary>
        /// True only when track1 is a video or audio track whose RelativeTrack is track2. The test
        /// runs in one direction only, and any other track type gives false.
        /// </summary>
        private static bool IsTracksRelated(TrackViewModel track1, TrackViewModel track2)
        {
            VideoTrackViewModel videoTrack = track1 as VideoTrackViewModel;
            if (videoTrack != null)
                return videoTrack.RelativeTrack == track2;

            AudioTrackViewModel audioTrack = track1 as AudioTrackViewModel;
            if (audioTrack != null)
                return audioTrack.RelativeTrack == track2;

            return false;
        }

        private static MessageBoxResult ShowLinkedAudioDeleteWarningDlg()
        {
            return MessageBoxResult.OK;
        }
    }
}
