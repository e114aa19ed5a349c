/*
 * Lets the user drag a subtitle item across a video preview and resize it by its corner handles,
 * then writes the result back to the item, its property view model and the track. Mouse-down
 * handlers select the item, set its edit status to Close, capture the mouse and call StartAction
 * on every item in PropertyViewModel.Items. Mouse-move handlers change OffsetX/OffsetY or Scale.
 * Mouse-up handlers release capture, copy the lead item's value to every item in
 * PropertyViewModel.Items, and push one effect update and one undo entry when any EndAction
 * reports a change. Offsets are in resolution pixels from the canvas centre, converted from UI
 * pixels through root's actual size, and _startPoint and _isMoving carry state from down through
 * move to up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using DorleRex.Helper;
using DorleRex.Playback;
using DorleRex.Timeline.ViewModels;

namespace DorleRex.Timeline.View
{
    /// <summary>
    /// SubtitleOverlayControl.xaml  的交互逻辑
    /// </summary>
    public partial class SubtitleOverlayControl : Window
    {
        /// <summary>
        /// Last mouse position relative to root. The drag handler advances it only on an axis whose
        /// offset was applied, so on a clamped axis the distance keeps counting from the earlier
        /// point.
        /// </summary>
        Point _startPoint = new Point();
        /// <summary>
        /// Set on a crop-frame press and cleared on release. The element and scale handlers
        /// recompute it as whether the pointer position changed since the previous stored point.
        /// </summary>
        bool _isMoving = false;
        bool _selfRefresh = false;


        /// <summary>
        /// The mouse-up handlers cast this DataContext to SubtitleTrack and call UpdateEffect on
        /// it.
        /// </summary>
        public SubtitleOverlayControl(Object dataContext)
        {
            this.InitializeComponent();
            this.DataContext = dataContext;
        }

        public void SelfRefresh(bool refresh)
        {
            _selfRefresh = refresh;
        }

        /// <summary>
        /// Starts a move gesture on the item's frame.
        /// </summary>
        private void ItemCropFrame_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

            SubtitleItem item = (sender as FrameworkElement).DataContext as SubtitleItem;
            if (item != null)
            {
                if (!item.IsSelected)
                {
                    item.IsSelected = true;
                }
                item.CurrentStatus = EditStatus.Close;
            }
            // Measured against root, the same element MouseMove uses, so later deltas share one
            // coordinate space.
            _startPoint = e.GetPosition(root);
            _isMoving = true;
            (sender as FrameworkElement).CaptureMouse();
            Focus();
            e.Handled = true;
            // Every item in the property view model's list opens an action before anything
            // changes, so EndAction on release can report which of them changed and feed the undo
            // entry.
            foreach (SubtitleItem multItem in item.PropertyViewModel.Items)
            {
                multItem.StartAction(UndoType.PropertyChanged);
            }
            // Stays true for the whole gesture and is cleared on mouse-up.
            item.IsUpdate = true;
        }

        /// <summary>
        /// Ends a move gesture: snaps the item to nearby edges or the centre, hides every guide
        /// line, and propagates the final offsets.
        /// </summary>
        private void ItemCropFrame_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            (sender as FrameworkElement).ReleaseMouseCapture();
            _isMoving = false;
            SubtitleTrack track = this.DataContext as SubtitleTrack;
            SubtitleItem item = (sender as FrameworkElement).DataContext as SubtitleItem;
            item.IsUpdate = false;

            if (item != null)
            {
                //元素的高低在画布中居中对齐
                double BottomDistance = item.ResolutionHeight / 2 + item.OffsetY - item.BoundingBoxHeight / 2;
                // The gap between the item's edge and the canvas edge on the negative-OffsetY
                // side. With ResolutionHeight 1080 and BoundingBoxHeight 100 the bound is -490, so
                // OffsetY -484 gives a gap of 6 and snaps to -490.
                if (BottomDistance <= 10)
                    item.OffsetY = ((long)(item.BoundingBoxHeight / 2 - item.ResolutionHeight / 2));
                // Guide lines are hidden once the gesture ends, whether or not a snap happened.
                TopLine.Visibility = Visibility.Hidden;

                // Mirror of the check above on the positive side: OffsetY 484 gives a gap of 6 and
                // snaps to 490.
                double TopDistance = item.ResolutionHeight / 2 - item.OffsetY - item.BoundingBoxHeight / 2;
                if (TopDistance <= 10)
                    item.OffsetY = ((long)(item.ResolutionHeight / 2 - item.BoundingBoxHeight / 2));
                BottonLine.Visibility = Visibility.Hidden;

                // Same edge snapping on the horizontal axis, using the width values.
                double LeftDistance = item.ResolutionWidth / 2 + item.OffsetX - item.BoundingBoxWidth / 2;
                if (LeftDistance <= 10)
                    item.OffsetX = ((long)(item.BoundingBoxWidth / 2 - item.ResolutionWidth / 2));
                LeftLine.Visibility = Visibility.Hidden;

                double RightDistance = item.ResolutionWidth / 2 - item.OffsetX - item.BoundingBoxWidth / 2;
                if (RightDistance <= 10)
                    item.OffsetX = ((long)(item.ResolutionWidth / 2 - item.BoundingBoxWidth / 2));
                RightLine.Visibility = Visibility.Hidden;

                // Centre snapping runs after the edge snaps, so it wins for boxes almost as wide
                // as the canvas. With ResolutionWidth 1920 and BoundingBoxWidth 1910 the edge
                // bound is 5, and an OffsetX snapped to 5 then becomes 0.
                if (Math.Abs(item.OffsetX) <= 10)
                    item.OffsetX = 0;
                VCenterLine.Visibility = Visibility.Hidden;

                if (Math.Abs(item.OffsetY) <= 10)
                    item.OffsetY = 0;
                HCenterLine.Visibility = Visibility.Hidden;

                // The view model receives the offsets only after snapping.
                item.PropertyViewModel.UpdateOffsetX(item.OffsetX);
                item.PropertyViewModel.UpdateOffsetY(item.OffsetY);

                List<VisualItem> list = new List<VisualItem>();

                // All listed items take the lead item's offsets. Only those whose EndAction
                // returns true are collected for the undo entry.
                foreach (SubtitleItem multItem in item.PropertyViewModel.Items)
                {
                    multItem.OffsetX = item.OffsetX;
                    multItem.OffsetY = item.OffsetY;
                    if (multItem.EndAction(false))
                        list.Add(multItem);
                }
                // The track is updated for all listed items, not just the changed ones, and only
                // for OffsetX and OffsetY. One undo operation holds the changed items.
                if (list.Count > 0)
                {
                    List<EffectProperty> properties = new List<EffectProperty>();
                    properties.Add(Playback.EffectProperty.OffsetX);
                    properties.Add(Playback.EffectProperty.OffsetY);
                    track.UpdateEffect(item.PropertyViewModel.Items.OfType<VisualItem>().ToList(), properties);
                    VideoEditHistory.AddHistory(new UndoRedoOperation(list));
                }
            }
        }

        /// <summary>
        /// Acts only while the left button is down, a crop-frame press has set _isMoving, and the
        /// sender is a Grid. Other moves are still marked handled.
        /// </summary>
        private void ItemCropFrame_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && _isMoving && sender is Grid)
            {
                SubtitleItem item = (sender as FrameworkElement).DataContext as SubtitleItem;

                Point curPoint = e.GetPosition(root);
                //偏移值
                double delX = curPoint.X - _startPoint.X;
                double delY = curPoint.Y - _startPoint.Y;


                // UI delta becomes a fraction of root's size and is then scaled by the item's
                // resolution. With root 960 wide and ResolutionWidth 1920, a 5 px move gives
                // 0.0052 × 1920 ≈ 10 units, truncated toward zero by the long cast.
                double deltaX = delX * 1.0 / root.ActualWidth;
                double deltaY = delY * 1.0 / root.ActualHeight;

                bool updateOffsetX = true;
                bool updateOffsetY = true;
                // When a step would cross an edge bound, the offset is pinned at
                // ±(ResolutionWidth/2 − BoundingBoxWidth/2). That axis is not advanced and its
                // start point stays put.
                if (item.OffsetX + ((long)((deltaX) * (item.ResolutionWidth))) < -(item.ResolutionWidth / 2 - item.BoundingBoxWidth / 2))
                {
                    item.OffsetX = -((long)(item.ResolutionWidth / 2 - item.BoundingBoxWidth / 2));
                    updateOffsetX = false;
                }

                if (item.OffsetX + ((long)((deltaX) * (item.ResolutionWidth))) > (item.ResolutionWidth / 2 - item.BoundingBoxWidth / 2))
                {
                    item.OffsetX = ((long)(item.ResolutionWidth / 2 - item.BoundingBoxWidth / 2));
                    updateOffsetX = false;
                }

                if (item.OffsetY + ((long)((deltaY) * (item.ResolutionHeight))) < -(item.ResolutionHeight / 2 - item.BoundingBoxHeight / 2))
                {
                    item.OffsetY = -((long)(item.ResolutionHeight / 2 - item.BoundingBoxHeight / 2));
                    updateOffsetY = false;
                }

                if (item.OffsetY + ((long)((deltaY) * (item.ResolutionHeight))) > (item.ResolutionHeight / 2 - item.BoundingBoxHeight / 2))
                {
                    item.OffsetY = ((long)(item.ResolutionHeight / 2 - item.BoundingBoxHeight / 2));
                    updateOffsetY = false;
                }

                // An unclamped axis adds the converted step, moves the start point by the full UI
                // delta, and tells the view model at once.
                if (updateOffsetX)
                {
                    item.OffsetX = item.OffsetX + ((long)((deltaX) * (item.ResolutionWidth)));
                    _startPoint.X += delX;
                    item.PropertyViewModel.UpdateOffsetX(item.OffsetX);
                }
                if (updateOffsetY)
                {
                    item.OffsetY = item.OffsetY + ((long)((deltaY) * (item.ResolutionHeight)));
                    _startPoint.Y += delY;
                    item.PropertyViewModel.UpdateOffsetY(item.OffsetY);
                }

                //元素的高低在画布中居中对齐
                double BottomDistance = item.ResolutionHeight / 2 + item.OffsetY - item.BoundingBoxHeight / 2;
                // During the drag, guides only show when the item is within 10 units of an edge or
                // the centre. Snapping itself waits for mouse-up.
                if (Math.Abs(BottomDistance) <= 10)
                    TopLine.Visibility = Visibility.Visible;
                else
                    TopLine.Visibility = Visibility.Hidden;

                double TopDistance = item.ResolutionHeight / 2 - item.OffsetY - item.BoundingBoxHeight / 2;
                if (Math.Abs(TopDistance) <= 10)
                    BottonLine.Visibility = Visibility.Visible;
                else
                    BottonLine.Visibility = Visibility.Hidden;

                double LeftDistance = item.ResolutionWidth / 2 + item.OffsetX - item.BoundingBoxWidth / 2;
                if (Math.Abs(LeftDistance) <= 10)
                    LeftLine.Visibility = Visibility.Visible;
                else
                    LeftLine.Visibility = Visibility.Hidden;

                double RightDistance = item.ResolutionWidth / 2 - item.OffsetX - item.BoundingBoxWidth / 2;
                if (Math.Abs(RightDistance) <= 10)
                    RightLine.Visibility = Visibility.Visible;
                else
                    RightLine.Visibility = Visibility.Hidden;

                if (Math.Abs(item.OffsetX) <= 10)
                    VCenterLine.Visibility = Visibility.Visible;
                else
                    VCenterLine.Visibility = Visibility.Hidden;

                if (Math.Abs(item.OffsetY) <= 10)
                    HCenterLine.Visibility = Visibility.Visible;
                else
                    HCenterLine.Visibility = Visibility.Hidden;
            }

            // Marked handled on every move, including moves that did nothing.
            e.Handled = true;
        }

        /// <summary>
        /// Starts a scale gesture. Element_MouseLeftButtonUp commits Scale, and Scale_MouseMove
        /// changes it in between.
        /// </summary>
        private void Element_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Point oldPoint = _startPoint;
            _startPoint = e.GetPosition(root);
            SubtitleItem item = (sender as FrameworkElement).DataContext as SubtitleItem;
            if (item != null)
            {
                item.IsSelected = true;
            }
            // An item in the Open status is switched to Close, so Scale_MouseMove, which returns
            // early for Open items, can resize it.
            if (item.CurrentStatus == EditStatus.Open)
            {
                item.CurrentStatus = EditStatus.Close;
            }

            //屏蔽单击时移的偶发事件
            _isMoving = _startPoint.X != oldPoint.X || oldPoint.Y != _startPoint.Y;
            (sender as FrameworkElement).CaptureMouse();

            // As with the crop frame, each listed item opens an action before scaling so EndAction
            // can detect a change on release.
            foreach (SubtitleItem multItem in item.PropertyViewModel.Items)
            {
                multItem.StartAction(UndoType.PropertyChanged);
            }
            item.IsUpdate = true;
        }

        /// <summary>
        /// Ends a scale gesture. Every listed item takes the lead item's Scale, and the track and
        /// history are updated only when at least one EndAction reports a change.
        /// </summary>
        private void Element_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            (sender as FrameworkElement).ReleaseMouseCapture();
            _isMoving = false;
            SubtitleTrack track = this.DataContext as SubtitleTrack;
            SubtitleItem item = (sender as FrameworkElement).DataContext as SubtitleItem;
            item.IsUpdate = false;
            List<SubtitleItem> list = new List<SubtitleItem>();

            foreach (SubtitleItem multItem in item.PropertyViewModel.Items)
            {
                multItem.Scale = item.Scale;
                if (multItem.EndAction(false))
                    list.Add(multItem);
            }
            if (list.Count > 0)
            {
                track.UpdateEffect(item.PropertyViewModel.Items.OfType<VisualItem>().ToList(), Playback.EffectProperty.Scale);
                VideoEditHistory.AddHistory(new UndoRedoOperation(list.OfType<VisualItem>().ToList()));
            }
        }

        /// <summary>
        /// Each call replaces _startPoint with the current position, so delX is the step since the
        /// previous event. Only horizontal motion drives scaling; deltaY is also derived from delX.
        /// </summary>
        private void Scale_MouseMove(object sender, MouseEventArgs e)
        {
            Ellipse ellipse = sender as Ellipse;
            SubtitleItem musicitem = (sender as FrameworkElement).DataContext as SubtitleItem;

            Point oldPoint = _startPoint;
            _startPoint = e.GetPosition(root);

            //屏蔽单击时移的偶发事件
            _isMoving = _startPoint.X != oldPoint.X || oldPoint.Y != _startPoint.Y;
            if (musicitem != null)
            {
                if (musicitem.CurrentStatus == EditStatus.Open)
                {
                    return;
                }

                if (e.LeftButton == MouseButtonState.Pressed && _isMoving)
                {
                    double delX = _startPoint.X - oldPoint.X;

                    double deltaX = delX * 1.0 / root.ActualWidth;
                    double deltaY = delX * 1.0 / root.ActualHeight;
                    // Flips the sign for TopLeftCorner and BottomLeftCorner so that dragging away
                    // from the box grows it. TopRightCorner and any other name keep the raw sign.
                    if (ellipse.Name == "TopLeftCorner")
                        delX = -delX;
                    else if (ellipse.Name == "TopRightCorner")
                    {
                    }
                    else if (ellipse.Name == "BottomLeftCorner")
                        delX = -delX;
                    // When growing and any edge of the box is within 1 unit of its canvas bound,
                    // the event is ignored, so the box stops enlarging at the border.
                    if (delX > 0)
                    {
                        if (
                            Math.Abs(musicitem.OffsetX + (musicitem.ResolutionWidth / 2.0d - musicitem.BoundingBoxWidth / 2.0d)) <= 1.0d ||
                            Math.Abs(musicitem.OffsetX - (musicitem.ResolutionWidth / 2.0d - musicitem.BoundingBoxWidth / 2.0d)) <= 1.0d ||
                            Math.Abs(musicitem.OffsetY + (musicitem.ResolutionHeight / 2.0d - musicitem.BoundingBoxHeight / 2.0d)) <= 1.0d ||
                            Math.Abs(musicitem.OffsetY - (musicitem.ResolutionHeight / 2.0d - musicitem.BoundingBoxHeight / 2.0d)) <= 1.0d
                            )
                        {
                            return;
                        }
                    }

                    // Each crossing check replaces delX with the room left on that side in UI
                    // pixels, and a later match overrides an earlier one. With ResolutionWidth
                    // 1920, BoundingBoxWidth 1000, OffsetX 400 and root 960 wide, the right-side
                    // room is (960 − 500 − 400) / 1920 × 960 = 30 px.
                    if (musicitem.OffsetX + ((long)((-deltaX) * (musicitem.ResolutionWidth))) < -(musicitem.ResolutionWidth / 2 - musicitem.BoundingBoxWidth / 2))
                    {
                        delX = (musicitem.ResolutionWidth / 2 - musicitem.BoundingBoxWidth / 2 + (double)musicitem.OffsetX) / musicitem.ResolutionWidth * root.ActualWidth;
                    }

                    if (musicitem.OffsetX + ((long)((deltaX) * (musicitem.ResolutionWidth))) > (musicitem.ResolutionWidth / 2 - musicitem.BoundingBoxWidth / 2))
                    {
                        delX = (musicitem.ResolutionWidth / 2 - musicitem.BoundingBoxWidth / 2 - (double)musicitem.OffsetX) / musicitem.ResolutionWidth * root.ActualWidth;
                    }

                    if (musicitem.OffsetY + ((long)((-deltaY) * (musicitem.ResolutionHeight))) < -(musicitem.ResolutionHeight / 2 - musicitem.BoundingBoxHeight / 2))
                    {
                        delX = (musicitem.ResolutionHeight / 2 - musicitem.BoundingBoxHeight / 2 + (double)musicitem.OffsetY) / musicitem.ResolutionHeight * root.ActualHeight;
                    }

                    if (musicitem.OffsetY + ((long)((deltaY) * (musicitem.ResolutionHeight))) > (musicitem.ResolutionHeight / 2 - musicitem.BoundingBoxHeight / 2))
                    {
                        delX = (musicitem.ResolutionHeight / 2 - musicitem.BoundingBoxHeight / 2 - (double)musicitem.OffsetY) / musicitem.ResolutionHeight * root.ActualHeight;
                    }

                    // A zero step leaves the scale unchanged. Otherwise the view model's Scale is
                    // synced after every step, not only on release.
                    if (delX != 0)
                    {
                        SetItemScale(delX, musicitem);
                        musicitem.PropertyViewModel.Scale = musicitem.Scale;
                    }
                }
            }
        }

        /// <summary>
        /// Converts a width in resolution pixels to UI pixels using the static
        /// TimelineViewModel.ResolutionWidth rather than the item's own ResolutionWidth. With root
        /// 960 wide and 1920 resolution, 500 becomes 250.
        /// </summary>
        private double EffectWidthToUI(double itemWidth)
        {
            return (root.ActualWidth * itemWidth) / TimelineViewModel.ResolutionWidth;
        }

        private void SetItemScale(double delX, SubtitleItem currentItem)
        {
            double oldScale = currentItem.Scale;
            // endX is half the item's unscaled width in UI pixels, so delX counts as a percentage
            // of that half-width. For ItemWidth 400 at Scale 100, half is 200, which is 100 UI px
            // at 960/1920, so delX 10 raises Scale from 100 to 110.
            double endX = EffectWidthToUI(currentItem.ItemWidth / 2 / (oldScale / 100f));
            double newScale =
                delX / endX * 100 +
                oldScale;
            // Rejects a scale that would bring FontSize times the scale fraction below 10, with a
            // small tolerance. For FontSize 40 the smallest accepted Scale is 25.
            if ((currentItem.FontSize * (newScale / 100f) - 10) < -0.00001)
            {
                return;
            }

            currentItem.Scale = newScale;
        }

        /// <summary>
        /// Only selects the item, with no mouse capture, status change or undo action.
        /// </summary>
        private void textGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            SubtitleItem item = (sender as FrameworkElement).DataContext as SubtitleItem;
            if (item != null)
            {
                item.IsSelected = true;
            }
        }
    }
}
