/*
 * Connects the preview area's WPF elements to its PreviewViewModel. The constructor finds named
 * elements in the visual tree, wires mouse, thumb, slider and context-menu handlers, and places a
 * PreviewSnapAdorner on the playback grid; DetachUI unhooks the same handlers. Dragging the
 * slider's background thumb turns pixel movement into a clamped time and seeks the main playback,
 * and small slider steps move one frame. Opening the context menu gathers the selectable items
 * under the cursor at the current play position. During drag and drop, OnDragEnter and OnDragOver
 * validate the data and highlight the frontmost placeholder under the mouse; OnDrop reads that
 * stored highlight before clearing it.
 */
using SelleVan.Common;
using SelleVan.Editing;
using Track = SelleVan.Editing.Track;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using WpfAnimatedGif;
using MotionTracker.EditingView;

namespace MotionTracker.EditingUI
{
    /// <summary>
    /// Implements IDragDropHandler. The drag fields declared further down carry state from one drag
    /// callback to the next: OnDragEnter, OnDragOver, OnDrop and the two leave handlers.
    /// </summary>
    public class PreviewEventHelper : IDragDropHandler
    {
        FrameworkElement _controller;
        FrameworkElement _playback;
        PreviewViewModel _viewModel;
        FrameworkElement _view;
        FrameworkElement _previewGrid;
        Cursor NormalCursor;
        /// <summary>
        /// Slider value captured when a background-thumb drag starts. bgThumb_DragDelta adds the
        /// converted horizontal change to it.
        /// </summary>
        double _startValue;
        Slider _playerSlider;
        FrameworkElement _playbackGrid;
        PreviewSnapAdorner _snapAdorner;
        private Cursor AddHorGLCursor = CursorHelper.SizeNS;
        private Cursor AddVerGLCursor = CursorHelper.SizeWE;

        /// <summary>
        /// Only a null view model is rejected. Every named-element lookup below is optional, so a
        /// missing PreviewGrid, PlaybackGrid, PlayerSlider or PreviewWindow only skips that piece
        /// of wiring.
        /// </summary>
        public PreviewEventHelper(PreviewViewModel viewmodel, FrameworkElement controller, FrameworkElement playback)
        {
            if (viewmodel == null)
                throw new ArgumentNullException();
            _controller = controller;
            _playback = playback;
            _view = playback;
            _viewModel = viewmodel;

            NormalCursor = playback.Cursor;

            // PreviewGrid is searched among the controller's ancestors. The other elements are
            // found by name through the playback element or among the slider's children.
            _previewGrid = controller.FindParentByName("PreviewGrid");
            if (_previewGrid != null)
            {
                // Registered through AddHandler so DetachUI can remove it with RemoveHandler. A
                // new delegate for the same method and instance compares equal, so the removal
                // matches this registration.
                _previewGrid.AddHandler(UIElement.MouseLeftButtonDownEvent, new MouseButtonEventHandler(playback_MouseLeftButtonDown));
            }

            _playbackGrid = playback.FindName("PlaybackGrid") as FrameworkElement;
            if(_playbackGrid != null)
            {
                // GetAdornerLayer returns null when no adorner layer sits above the grid. The grid
                // therefore needs one at construction time for this Add call to succeed.
                _snapAdorner = new PreviewSnapAdorner(_playbackGrid);
                AdornerLayer.GetAdornerLayer(_playbackGrid).Add(_snapAdorner);
            }

            _playerSlider = controller.FindChildByName("PlayerSlider") as Slider;
            if (_playerSlider != null)
            {
                // The thumb named BackgroundThumb receives drags on the slider's track. Its three
                // drag events drive the seek handlers in the bg thumb region.
                Thumb thumb = _playerSlider.FindChildByName("BackgroundThumb") as Thumb;
                if (thumb != null)
                {
                    thumb.DragStarted += new DragStartedEventHandler(bgThumb_DragStarted);
                    thumb.DragDelta += new DragDeltaEventHandler(bgThumb_DragDelta);
                    thumb.DragCompleted += new DragCompletedEventHandler(bgThumb_DragCompleted);
                }

                // Frame stepping is wired only when the slider is a PlayerSlider, the type that
                // raises IncreaseSmall and DecreaseSmall.
                PlayerSlider slider = _playerSlider as PlayerSlider;
                if(slider != null)
                {
                    slider.IncreaseSmall += slider_IncreaseSmall;
                    slider.DecreaseSmall += slider_DecreaseSmall;
                }
            }

            // The opening hook is attached only if PreviewWindow already has a ContextMenu when
            // the helper is built.
            FrameworkElement contextMenuHolder = playback.FindName("PreviewWindow") as FrameworkElement;
            if (contextMenuHolder != null && contextMenuHolder.ContextMenu != null)
            {
                contextMenuHolder.ContextMenuOpening += contextMenuHolder_ContextMenuOpening;
            }
        }

        public void AttachUI()
        {
        }

        /// <summary>
        /// Repeats the constructor's lookups and removes each handler with a new delegate. Removal
        /// works because delegates for the same method and target compare equal.
        /// </summary>
        public void DetachUI()
        {
            if (_previewGrid != null)
            {
                _previewGrid.RemoveHandler(UIElement.MouseLeftButtonDownEvent, new MouseButtonEventHandler(playback_MouseLeftButtonDown));
            }

            if (_playerSlider != null)
            {
                Thumb thumb = _playerSlider.FindChildByName("BackgroundThumb") as Thumb;
                if (thumb != null)
                {
                    thumb.DragStarted -= new DragStartedEventHandler(bgThumb_DragStarted);
                    thumb.DragDelta -= new DragDeltaEventHandler(bgThumb_DragDelta);
                    thumb.DragCompleted -= new DragCompletedEventHandler(bgThumb_DragCompleted);
                }

                PlayerSlider slider = _playerSlider as PlayerSlider;
                if (slider != null)
                {
                    slider.IncreaseSmall -= slider_IncreaseSmall;
                    slider.DecreaseSmall -= slider_DecreaseSmall;
                }
            }

            FrameworkElement birdEye = _controller.FindParentByName("PreviewGrid");
            FrameworkElement contextMenuHolder = _playback.FindName("PreviewWindow") as FrameworkElement;
            if (contextMenuHolder != null)
            {
                // Removed without checking for a ContextMenu. Removing a handler that was never
                // added has no effect.
                contextMenuHolder.ContextMenuOpening -= contextMenuHolder_ContextMenuOpening;
            }
        }

        /// <summary>
        /// Maps the slider's small increase to a one-frame step forward; DecreaseSmall below steps
        /// one frame back.
        /// </summary>
        private void slider_IncreaseSmall(object sender, EventArgs e)
        {
            _viewModel.SeekToNextFrame();
        }

        private void slider_DecreaseSmall(object sender, EventArgs e)
        {
            _viewModel.SeekToPreviousFrame();
        }

        /// <summary>
        /// Requires an element named FramePreviewGrid reachable by name from the playback element.
        /// ActualHeight stays zero until that element has been laid out.
        /// </summary>
        public double FramePreviewHeight => (_playback.FindName("FramePreviewGrid") as FrameworkElement).ActualHeight;

        #region PreviewSnapAdorner
        internal PreviewSnapAdorner SnapAdorner
        {
            get
            {
                return _snapAdorner;
            }
        }
        #endregion


        #region bg thumb
        /// <summary>
        /// Scales the horizontal pixel change to slider units by width and Maximum, adds it to
        /// _startValue, then floors the result and clamps it to [Minimum, Maximum]. The result
        /// updates the slider and seeks the main playback. Example: width 500, Maximum 10000,
        /// change 25 and _startValue 3000 give 25/500*10000 = 500, so 3500. A change of -200 gives
        /// -4000, so -1000, which clamps to Minimum.
        /// </summary>
        private void bgThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            Slider _playbackSlider = _playerSlider;
            var newX = e.HorizontalChange;
            var barWidth = _playbackSlider.ActualWidth;
            newX = (newX / barWidth) * _playbackSlider.Maximum;
            newX = newX + _startValue;
            var NewTime = Convert.ToInt64(Math.Max(_playbackSlider.Minimum, Math.Min(Math.Floor(newX), _playbackSlider.Maximum)));
            _playerSlider.Value = NewTime;

            EditingViewSolution.PreivewView.MainPlayback.Seek(NewTime, false);
        }

        /// <summary>
        /// Tests the pointer against SliderThumb, the value thumb, not BackgroundThumb. Only X is
        /// checked. If the pointer lies left or right of the value thumb, the drag began on the
        /// bare track, so StartSeek jumps to the clicked time and that time becomes the base.
        /// Otherwise the current slider value is the base. The view model's StartSeek runs first
        /// and pairs with FinishSeek in DragCompleted.
        /// </summary>
        private void bgThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            Slider playerSlider = _playerSlider;
            if (playerSlider != null)
            {
                Thumb bgThumb = playerSlider.FindChildByName("SliderThumb") as Thumb;
                if (bgThumb != null)
                {
                    _viewModel.StartSeek();

                    Point cursorPos = Mouse.GetPosition(bgThumb);

                    if (cursorPos.X < 0 || cursorPos.X > bgThumb.ActualWidth)
                    {
                        _startValue = StartSeek();
                    }
                    else
                    {
                        _startValue = playerSlider.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same SliderThumb lookup that guarded StartSeek, so FinishSeek is reached under
        /// the same condition.
        /// </summary>
        private void bgThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            Slider playerSlider = _playerSlider;
            if (playerSlider != null)
            {
                Thumb bgThumb = playerSlider.FindChildByName("SliderThumb") as Thumb;
                if (bgThumb != null)
                {
                    _viewModel.FinishSeek();
                }
            }
        }

        /// <summary>
        /// Maps the mouse x position, relative to the slider, to a value with the same scaling as
        /// DragDelta, then seeks and sets the slider. Example: x 125 on a 500-wide slider with
        /// Maximum 10000 gives 2500. A point left of the slider floors to a negative number and
        /// clamps to Minimum.
        /// </summary>
        private double StartSeek()
        {
            Slider _playbackSlider = _playerSlider;

            Point mousePos = Mouse.GetPosition(_playbackSlider);
            var newX = mousePos.X;
            var barWidth = _playbackSlider.ActualWidth;
            newX = (newX / barWidth) * _playbackSlider.Maximum;
            var NewTime = Convert.ToInt64(Math.Max(_playbackSlider.Minimum, Math.Min(Math.Floor(newX), _playbackSlider.Maximum)));
            EditingViewSolution.PreivewView.MainPlayback.Seek(NewTime, false);

            _playerSlider.Value = NewTime;

            return NewTime;
        }

        /// <summary>
        /// Hooked on PreviewGrid, so any left click in the preview leaves text editing.
        /// Dispatcher.Invoke does not return until the action has run at Loaded priority.
        /// </summary>
        private void playback_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (_viewModel == null)
                return;

            _viewModel.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Loaded, new Action(() =>
            {
                _viewModel.ExitTextEdit();
            }));
        }
        #endregion
        #region Context Menu

        /// <summary>
        /// Rebuilds SelectablePreviewItems before the menu opens. An item qualifies when its span
        /// contains the current play position (start inclusive, end exclusive), it is selectable,
        /// and its EventHelper hit-tests the mouse point relative to the playback grid. At position
        /// 5000, an item spanning 5000–8000 qualifies but one ending at 5000 does not. The point is
        /// read once before dispatching and reused for every item.
        /// </summary>
        void contextMenuHolder_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            FrameworkElement contextMenuHolder = _playbackGrid;

            Point position = Mouse.GetPosition(contextMenuHolder);

            _viewModel.UpdatePreviewItems(-1);

            _viewModel.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Loaded, new Action(() =>
            {
                _viewModel.SelectablePreviewItems.Clear();
                long currentPlayPosition = _viewModel.CurrentPlayPosition;

                foreach (var item in _viewModel.PreviewItems)
                {
                    if (currentPlayPosition >= item.StartTime && currentPlayPosition < item.EndTime)
                    {
                        if (item.IsSelectable)
                        {
                            if (item.EventHelper != null && item.EventHelper.HitTest(position))
                                _viewModel.SelectablePreviewItems.Add(item);
                        }
                    }
                }
                _viewModel.NotifySelectableChanged();
            }));

            //*Update command CanExcute*
            TimelineCommands.AddMarkerCommand.RaiseCanExecuteChanged();
            TimelineCommands.GoToNextMarkerCommand.RaiseCanExecuteChanged();
            TimelineCommands.GoToPrevMarkerCommand.RaiseCanExecuteChanged();
            TimelineCommands.RemoveCurrentTimeMarkerCommand.RaiseCanExecuteChanged();
            TimelineCommands.ClearAllMarkersCommand.RaiseCanExecuteChanged();
        }

        #endregion

        #region Drag & Drop

        /// <summary>
        /// Performs the same cleanup as OnDragLeave: it drops any highlight, restores the adorner
        /// flag saved in OnDragEnter, and forgets the drag source.
        /// </summary>
        public void OnCancelDragLeave(DragEventArgs e)
        {
            UpdateHighlightPlaceholder(null);
            if (dragSource != null)
            {
                dragSource.IsDragAdornerEnable = oriDragAdornerEnabled;
                dragSource = null;
            }
        }

        /// <summary>
        /// Invalid data returns early, before the preview items are refreshed and the selection
        /// cleared. Only DragAssets data records a drag source. MoveItem drags leave dragSource
        /// unset, so the later adorner toggling is skipped for them.
        /// </summary>
        public void OnDragEnter(object sender, DragEventArgs e)
        {
            // pause video when drag
            if (_viewModel.PlaybackState == PlaybackState.Playing)
            {
                _viewModel.Pause();
            }

            // update drop objects validation
            if (!ValidateDragSource(e.Data))
            {
                _isValidDropObjects = false;
                return;
            }
            else
            {
                _isValidDropObjects = true;
                // get drag source in order to disble drag adorner
                if (e.Data.GetDataPresent(typeof(DragAssets)))
                {
                    DragAssets dragAssets = e.Data.GetData(typeof(DragAssets)) as DragAssets;
                    dragSource = dragAssets.DragSource;
                    // Saved so the leave, cancel and drop paths can restore the flag after
                    // UpdateHighlightPlaceholder switches it off.
                    oriDragAdornerEnabled = dragSource.IsDragAdornerEnable;
                }
            }

            _viewModel.UpdatePreviewItems(-1);
            _viewModel.ClearSelectedItem();
        }

        public void OnDragLeave(object sender, DragEventArgs e)
        {
            UpdateHighlightPlaceholder(null);
            if (dragSource != null)
            {
                dragSource.IsDragAdornerEnable = oriDragAdornerEnabled;
                dragSource = null;
            }
        }

        /// <summary>
        /// Re-validates the data and re-finds the frontmost placeholder on every call. Invalid data
        /// sets Link. Valid data over a placeholder highlights it and sets Copy. Valid data over no
        /// placeholder leaves e.Effects and e.Handled unchanged.
        /// </summary>
        public void OnDragOver(object sender, DragEventArgs e)
        {
            // reset the highlight first
            UpdateHighlightPlaceholder(null);

            ItemPreviewViewModel newValue = GetTopMostPlaceholder();
            _isValidDropObjects = ValidateDragSource(e.Data);
            if (!_isValidDropObjects)
            {
                e.Effects = DragDropEffects.Link;
                e.Handled = true;
            }
            else if (newValue != null)
            {
                ItemPreviewViewModel parentValue = null;
                UpdateHighlightPlaceholder(newValue, parentValue);
                e.Effects = DragDropEffects.Copy;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Acts on the placeholder highlighted by the last OnDragOver rather than a new hit test.
        /// At the end it clears that highlight and restores the drag source. An invalid drop
        /// returns at once.
        /// </summary>
        public void OnDrop(object sender, DragEventArgs e)
        {
            if (!_isValidDropObjects)
                return;

            if (_highlightPlaceholder != null)
            {
                CompositeItem parentSceneComp = _highlightPlaceholder.ModelCompositeItem;
                Track parentTrack = _highlightPlaceholder.Model.FindParent<Track>();

                if (e.Data.GetDataPresent(typeof(DragAssets)))
                {
                    // Only single-asset drags are considered, matching ValidateDragSource.
                    if ((e.Data.GetData(typeof(DragAssets)) as DragAssets).Assets.Count == 1)
                    {
                        List<VisualItem> vItemList = TimelineHelper.GetVisualItemFromDataObject(e.Data);
                        if (parentSceneComp != null || parentTrack != null)
                        {
                            VisualItem modelItem = vItemList[0];
                            var asset = modelItem.AssetID.MediaAsset;
                            if (asset.Type == SelleVan.Assets.Interface.AssetType.Photo ||
                                asset.Type == SelleVan.Assets.Interface.AssetType.Video ||
                                asset.Type == SelleVan.Assets.Interface.AssetType.Gif)
                            {
                                // When the placeholder model is zoomed, its duration and its end
                                // span (duration plus left and right offsets) are divided by
                                // ZoomRatio. For example, duration 4000 with ratio 2 becomes 2000.
                                var placeholderDuration = _highlightPlaceholder.Model.Duration;
                                var endTime = _highlightPlaceholder.Model.Duration + _highlightPlaceholder.Model.LeftOffset + _highlightPlaceholder.Model.RightOffset;
                                var zoomRatio = _highlightPlaceholder.Model.ZoomRatio;

                                if (_highlightPlaceholder.Model.IsZoomed)
                                {
                                    placeholderDuration = (long)(placeholderDuration / zoomRatio);
                                    endTime = (long)(endTime / zoomRatio);
                                }

                                // Only a video shorter than that duration leads to the
                                // ShorterWarningDialogStyle lookup. FindResource throws if the key
                                // is not reachable from the sender.
                                if (asset.Type == SelleVan.Assets.Interface.AssetType.Video && modelItem.Duration < placeholderDuration)
                                {
                                    var Owner = sender as FrameworkElement;
                                    var warningWindow = Owner.FindResource("ShorterWarningDialogStyle") as Style;
                                    var template = new Control();
                                    template.Style = warningWindow;
                                }
                            }
                        }
                    }
                }
                else if (e.Data.GetDataPresent(typeof(MoveItem)))
                {
                    MoveItem moveItem = e.Data.GetData(typeof(MoveItem)) as MoveItem;
                    // Unlike the asset branch, this multiplies by the composite item's ZoomRatio
                    // when a composite exists. For example, 4000 with ratio 2 gives 8000.
                    long placeholderDuration = _highlightPlaceholder.Model.Duration;
                    if (_highlightPlaceholder.ModelCompositeItem != null)
                        placeholderDuration = (long)(placeholderDuration * _highlightPlaceholder.ModelCompositeItem.ZoomRatio);

                    // Null unless exactly one eligible item is among the one or two selected.
                    VisualItemViewModel pipItem = GetValidHolderReplaceItem(moveItem);
                    if (pipItem != null)
                    {
                        if (pipItem.ItemType == SelleVan.Movie.Interface.ItemType.Pip && pipItem.Duration < placeholderDuration)
                        {
                            var Owner = sender as FrameworkElement;
                            var warningWindow = Owner.FindResource("ShorterWarningDialogStyle") as Style;
                            var template = new Control();
                            template.Style = warningWindow;
                        }
                        else
                        {              
                            bool isFinal = (parentSceneComp != null && parentSceneComp.IsSceneContent) ? true : (parentTrack != null && _highlightPlaceholder.Model.GroupType == ItemGroupType.Overlay) ? true : false;                   
                        }
                    }
                }
            }

            // remove highlight
            UpdateHighlightPlaceholder(null);
            if (dragSource != null)
            {
                dragSource.IsDragAdornerEnable = oriDragAdornerEnabled;
                dragSource = null;
            }
        }

        /// <summary>
        /// Accepts a selection of one or two items and returns the single one whose type is Pip,
        /// MotionGraphics, Idle or Callout. An empty selection, more than two items, or zero or two
        /// matching items all give null. A Pip plus a non-matching item returns the Pip; two Pips
        /// return null.
        /// </summary>
        private VisualItemViewModel GetValidHolderReplaceItem(MoveItem moveItem)
        {
            if (moveItem != null && moveItem.SelectItems.Count > 0 && moveItem.SelectItems.Count <= 2)
            {
                List<VisualItemViewModel> AvaliableItems = new List<VisualItemViewModel>();
                foreach (var vItem in moveItem.SelectItems)
                {
                    if (vItem.ItemType == SelleVan.Movie.Interface.ItemType.Pip || 
                        vItem.ItemType == SelleVan.Movie.Interface.ItemType.MotionGraphics ||
                        vItem.ItemType == SelleVan.Movie.Interface.ItemType.Idle ||
                        vItem.ItemType == SelleVan.Movie.Interface.ItemType.Callout)
                    {
                        AvaliableItems.Add(vItem);
                    }
                }
                if (AvaliableItems.Count == 1)
                {
                    return AvaliableItems[0];
                }
            }
            return null;
        }

        /// <summary>
        /// These are the highlighted placeholder, the nested parent whose inner view carries the
        /// highlight (when given), and the adorner added on the playback grid. Only
        /// UpdateHighlightPlaceholder assigns them.
        /// </summary>
        ItemPreviewViewModel _highlightPlaceholder;
        ItemPreviewViewModel _highlightPlaceholderParent;
        Adorner _highlightedAdorner;

        private bool oriDragAdornerEnabled;

        /// <summary>
        /// Replaces the current highlight. It restores the drag source's adorner flag, removes the
        /// previous grid adorner, and sweeps the previous parent's inner-view adorners. It then
        /// stores the new pair and adds a HighlightedPlaceholderAdorner on the grid or on the
        /// parent's inner view, switching the drag adorner off while a highlight shows. The grid
        /// case also requires _isValidDropObjects. Passing null leaves no highlight and the flag
        /// restored.
        /// </summary>
        private void UpdateHighlightPlaceholder(ItemPreviewViewModel newValue, ItemPreviewViewModel parentValue = null)
        {
            if (dragSource != null)
            {
                // make sure drag item not move
                dragSource.IsDragAdornerEnable = oriDragAdornerEnabled;
            }
            
            var layer = AdornerLayer.GetAdornerLayer(_playbackGrid);

            // clean up placeholder adorner
            if (layer != null && _highlightedAdorner != null)
            {
                layer.Remove(_highlightedAdorner);
                _highlightedAdorner = null;
            }

            // clean up pip placeholder adorner
            if (_highlightPlaceholderParent != null)
            {
                layer = AdornerLayer.GetAdornerLayer(_highlightPlaceholderParent.EventHelper._innerView);
                if (layer != null)
                {
                    var nestLayerAdorners = layer.GetAdorners(_highlightPlaceholderParent.EventHelper._innerView);
                    if (nestLayerAdorners != null)
                    {
                        foreach (var adorner in nestLayerAdorners)
                        {
                            // The adorner named HitTestDummyAdorner is kept on the inner view;
                            // every other adorner there is removed.
                            if (adorner.Name != "HitTestDummyAdorner")
                                layer.Remove(adorner);
                        }
                    }
                }
            }

            _highlightPlaceholder = newValue;
            _highlightPlaceholderParent = parentValue;
            // add placeholder adorner
            if (parentValue == null)
            {
                if (layer != null && _highlightPlaceholder != null && _isValidDropObjects)
                {
                    _highlightedAdorner = new HighlightedPlaceholderAdorner(_playbackGrid, _highlightPlaceholder);
                    _highlightedAdorner.IsHitTestVisible = false;
                    layer.Add(_highlightedAdorner);
                    if (dragSource != null)
                        dragSource.IsDragAdornerEnable = false; // disable drag adorner
                }
            }
            else // add pip placeholder adorner
            {
                // This adorner is not kept in _highlightedAdorner. The next call removes it
                // through the sweep over the parent's inner-view adorners.
                layer = AdornerLayer.GetAdornerLayer(parentValue.EventHelper._innerView);
                var adorner = new HighlightedPlaceholderAdorner(parentValue.EventHelper._innerView, _highlightPlaceholder);
                adorner.IsHitTestVisible = false;
                layer.Add(adorner);
                if (dragSource != null)
                    dragSource.IsDragAdornerEnable = false; // disable drag adorner
            }
        }

        /// <summary>
        /// Considers placeholders that are editable, whose span contains the current play position
        /// (start inclusive, end exclusive), and whose EventHelper hit-tests the mouse point on the
        /// playback grid. It returns the one with the smallest Index, or null if none qualifies.
        /// Hits with Index 3 and 1 return the Index 1 item; on equal Index the first one found is
        /// kept.
        /// </summary>
        private ItemPreviewViewModel GetTopMostPlaceholder()
        {
            ItemPreviewViewModel topmost = null;

            Point position = MouseUtilities.GetMousePosition(_playbackGrid);

            if (topmost != null && topmost.EventHelper != null)
                position = MouseUtilities.GetMousePosition(topmost.EventHelper._innerView);

            ItemPreviewViewModel overlappedTopmost = null;
            foreach (var item in _viewModel.PreviewItems)
            {
                long currentPlayPosition = _viewModel.CurrentPlayPosition;
                if (item.IsPlaceholder && currentPlayPosition >= item.StartTime && currentPlayPosition < item.EndTime && item.Editable)
                {
                    bool hitResult = false;

                    if (topmost == null)
                    {
                        hitResult = item.EventHelper != null && item.EventHelper.HitTest(position);
                    }
                    else if (topmost != null && topmost.EventHelper != null)
                    {
                        hitResult = item.EventHelper.NestPipHitTest(position, topmost.EventHelper._innerView);
                    }
                    if (item.EventHelper != null && hitResult)
                    {
                        if (overlappedTopmost == null)
                        {
                            overlappedTopmost = item;
                        }
                        else if (item.Index < overlappedTopmost.Index)
                        {
                            overlappedTopmost = item;
                        }
                    }
                }
            }

            return overlappedTopmost;
        }

        bool _isValidDropObjects;
        IDragSource dragSource;
        /// <summary>
        /// DragAssets data is valid with exactly one asset whose Type shares a flag bit with Photo,
        /// Video or Gif. MoveItem data is valid when it yields a single replaceable item and the
        /// placeholder under the mouse is absent or is not that item's own model or composite.
        /// DragAssets is checked first, so data carrying both formats is judged only as assets.
        /// Anything else is invalid.
        /// </summary>
        private bool ValidateDragSource(IDataObject data)
        {
            if (data.GetDataPresent(typeof(DragAssets)))
            {
                DragAssets dragAssets = data.GetData(typeof(DragAssets)) as DragAssets;
                if (dragAssets.Assets.Count == 1 &&
                    ((dragAssets.Assets[0].Type & (SelleVan.Assets.Interface.AssetType.Photo | SelleVan.Assets.Interface.AssetType.Video | SelleVan.Assets.Interface.AssetType.Gif)) != 0))
                {
                    return true;
                }
            }
            else if (data.GetDataPresent(typeof(MoveItem)))
            {
                MoveItem moveItem = data.GetData(typeof(MoveItem)) as MoveItem;
                if (moveItem != null && moveItem.SelectItems.Count > 0)
                {
                    VisualItemViewModel pipItem = GetValidHolderReplaceItem(moveItem);
                    if (pipItem != null)
                    {
                        ItemPreviewViewModel targetPip = GetTopMostPlaceholder();
                        if (targetPip == null)
                            return true;

                        if (targetPip.Model == pipItem.DataModel || targetPip.ModelCompositeItem == pipItem.DataModel)
                        {
                            // do not drop on same item
                            return false;
                        }
                        else
                            return true;
                    }
                }
            }
            return false;
        }
        #endregion

    }


}
