/*
 * Positions and resizes the selected subtitle over the video frame, bound to a TimelineViewModel
 * passed in as the data context. Offsets and sizes are in resolution units measured from the frame
 * centre, converted from overlay pixels by the ratio of the resolution to the overlay's actual
 * size. A press opens an undo action on every subtitle item, moves and corner drags change only
 * the selected item, and the release copies its offset or scale to all items and records one undo
 * operation. Guide lines appear while an edge or the centre is within 10 units.
 */
using DorleRex.Helper;
using DorleRex.Playback;
using DorleRex.Subtitle.ViewModels;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;

namespace DorleRex.Subtitle.View
{
    /// <summary>
    /// SubtitleOverlayControl.xaml 的交互逻辑
    /// </summary>
    public partial class SubtitleOverlayControl : Window
    {
        /// <summary>
        /// Last mouse position in root coordinates; moves advance it only on the axes whose offset
        /// change was applied, and scale moves overwrite it on every event.
        /// </summary>
        Point _startPoint;
        /// <summary>
        /// Set on a press and cleared on release; the move handler ignores the mouse while it is
        /// false.
        /// </summary>
        bool _isMoving;
        bool _selfRefresh;
        public SubtitleOverlayControl(object dataContext)
        {
            InitializeComponent();
            DataContext = dataContext;
        }

        public void SelfRefresh(bool refresh)
        {
            _selfRefresh = refresh;
        }
        static SubtitleOverlayControl()
        {
        }

        #region move element

        /// <summary>
        /// Starts a drag of the selected subtitle: selects it, closes its edit status, captures the
        /// mouse to the frame and opens an undo action on every item, because the release copies
        /// the offset to all of them.
        /// </summary>
        private void ItemCropFrame_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var timelineViewModel = this.DataContext as TimelineViewModel;
            var itemViewModel = timelineViewModel.SelectItem;
            if (itemViewModel != null)
            {
                if (!itemViewModel.IsSelected)
                {
                    itemViewModel.IsSelected = true;
                }
                itemViewModel.CurrentStatus = EditStatus.Close;
            }

            _startPoint = e.GetPosition(root);
            _isMoving = true;
            (sender as FrameworkElement).CaptureMouse();
            this.Focus();

            // Marks the press handled so it does not bubble on to handlers of parent elements.
            e.Handled = true;

            foreach (var item in timelineViewModel.SubtitleItems)
            {
                item.StartAction(UndoType.PropertyChanged);
            }
            if (itemViewModel != null)
            {
                // IsUpdate stays true for the whole drag and is cleared on release.
                itemViewModel.IsUpdate = true;
            }
        }

        private void ItemCropFrame_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            (sender as FrameworkElement).ReleaseMouseCapture();

            _isMoving = false;
            var timelineViewModel = this.DataContext as TimelineViewModel;
            SubtitleItem currentItem = timelineViewModel.SelectItem;
            if (currentItem != null)
            {
                currentItem.IsUpdate = false;
                // Offsets are measured from the frame centre, so this is the gap between the
                // frame's top and the box's top; a gap of 10 or less, overshoot included, snaps
                // the box flush. Example: height 1080, box 100, OffsetY -485 gives 540 - 485 - 50
                // = 5, so OffsetY becomes 50 - 540 = -490.
                if ((currentItem.ResolutionHeight / 2 + currentItem.OffsetY - currentItem.BoundingBoxHeight / 2) <= 10)
                {
                    currentItem.OffsetY = (long)(currentItem.BoundingBoxHeight / 2 - currentItem.ResolutionHeight / 2);
                }
                TopLine.Visibility = Visibility.Hidden;

                // Same snap against the bottom edge: the gap is half the height minus the offset
                // minus half the box, and a gap of 10 or less pins the offset to the positive
                // limit.
                if ((currentItem.ResolutionHeight / 2 - currentItem.OffsetY - currentItem.BoundingBoxHeight / 2) <= 10)
                {
                    currentItem.OffsetY = (long)(currentItem.ResolutionHeight / 2 - currentItem.BoundingBoxHeight / 2);
                }
                BottonLine.Visibility = Visibility.Hidden;

                // Left and right edge snaps follow the same rule on the horizontal axis.
                if ((currentItem.ResolutionWidth / 2 + currentItem.OffsetX - currentItem.BoundingBoxWidth / 2) <= 10)
                {
                    currentItem.OffsetX = (long)(currentItem.BoundingBoxWidth / 2 - currentItem.ResolutionWidth / 2);
                }
                LeftLine.Visibility = Visibility.Hidden;
                if ((currentItem.ResolutionWidth / 2 - currentItem.OffsetX - currentItem.BoundingBoxWidth / 2) <= 10)
                {
                    currentItem.OffsetX = (long)(currentItem.ResolutionWidth / 2 - currentItem.BoundingBoxWidth / 2);
                }
                RightLine.Visibility = Visibility.Hidden;

                // Centre snaps run after the edge snaps, so the offset ends at 0 whenever it is
                // within 10 of 0 after edge snapping.
                if (Math.Abs(currentItem.OffsetX) <= 10)
                {
                    currentItem.OffsetX = 0;
                }
                VCenterLine.Visibility = Visibility.Hidden;

                if (Math.Abs(currentItem.OffsetY) <= 10)
                {
                    currentItem.OffsetY = 0;
                }
                HCenterLine.Visibility = Visibility.Hidden;

                // The property panel gets the snapped values before they are copied to every item
                // below.
                timelineViewModel.SubtitlePropertyViewModel.UpdateOffsetX(currentItem.OffsetX);
                timelineViewModel.SubtitlePropertyViewModel.UpdateOffsetY(currentItem.OffsetY);
                List<SubtitleItem> operations = new List<SubtitleItem>();
                // Every item takes the selected item's offset; EndAction closes the action opened
                // on press, and the items it reports true for are gathered into one undo
                // operation.
                foreach (var item in timelineViewModel.SubtitleItems)
                {
                    item.OffsetX = currentItem.OffsetX;
                    item.OffsetY = currentItem.OffsetY;

                    if (item.EndAction(false))
                    {
                        operations.Add(item);
                    }
                }

                // Style refresh and history are only touched when EndAction reported true for at
                // least one item.
                if (operations.Count > 0)
                {
                    List<SubtitleProperty> subtitleProperties = new List<SubtitleProperty>();
                    subtitleProperties.Add(SubtitleProperty.OffsetX);
                    subtitleProperties.Add(SubtitleProperty.OffsetY);
                    timelineViewModel.UpdateAllSubtitleStyle(subtitleProperties);
                    UndoRedoOperation operation = new UndoRedoOperation(operations);
                    SubtitleEditHistory.AddHistory(operation);
                }
            }
        }
        /// <summary>
        /// Moves the selected item by the mouse delta since _startPoint, scaling overlay pixels to
        /// resolution units by the overlay's actual size.
        /// </summary>
        private void ItemCropFrame_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && _isMoving)
            {
                if (sender is Grid grid)
                {
                    var timelineViewModel = this.DataContext as TimelineViewModel;

                    SubtitleItem currentItem = timelineViewModel.SelectItem;
                    Point endPoint = e.GetPosition(root);

                    var xdis = endPoint.X - _startPoint.X;
                    var ydis = endPoint.Y - _startPoint.Y;

                    // Fraction of the overlay crossed; times the resolution it gives units.
                    // Example: a 3 px move on a 960 px wide overlay with width 1920 gives 3 / 960
                    // * 1920 = 6 units.
                    var pxdis = xdis * 1.0 / root.ActualWidth;
                    var pydis = ydis * 1.0 / root.ActualHeight;

                    bool IsXUpdate = true;
                    bool IsYUpdate = true;

                    // The box may travel at most half the frame minus half the box either way from
                    // the centre; a step past that pins the offset at the limit and skips the axis
                    // update below. Example: width 1920, box 400 gives a limit of 760.
                    if (currentItem.OffsetX + (long)(pxdis * currentItem.ResolutionWidth) < -(currentItem.ResolutionWidth / 2 - currentItem.BoundingBoxWidth / 2))
                    {
                        currentItem.OffsetX = -(long)(currentItem.ResolutionWidth / 2 - currentItem.BoundingBoxWidth / 2);
                        IsXUpdate = false;
                    }

                    if (currentItem.OffsetX + (long)(pxdis * currentItem.ResolutionWidth) > (currentItem.ResolutionWidth / 2 - currentItem.BoundingBoxWidth / 2))
                    {
                        currentItem.OffsetX = (long)(currentItem.ResolutionWidth / 2 - currentItem.BoundingBoxWidth / 2);
                        IsXUpdate = false;
                    }

                    if (currentItem.OffsetY + (long)(pydis * currentItem.ResolutionHeight) < -(currentItem.ResolutionHeight / 2 - currentItem.BoundingBoxHeight / 2))
                    {
                        currentItem.OffsetY = -(long)(currentItem.ResolutionHeight / 2 - currentItem.BoundingBoxHeight / 2);
                        IsYUpdate = false;
                    }

                    if (currentItem.OffsetY + (long)(pydis * currentItem.ResolutionHeight) > (currentItem.ResolutionHeight / 2 - currentItem.BoundingBoxHeight / 2))
                    {
                        currentItem.OffsetY = (long)(currentItem.ResolutionHeight / 2 - currentItem.BoundingBoxHeight / 2);
                        IsYUpdate = false;
                    }
                    // _startPoint advances only on an applied axis, so after a clamp the delta
                    // keeps being measured from the old point and the item does not move back
                    // until the cursor returns past it.
                    if (IsXUpdate)
                    {
                        // The cast truncates, and _startPoint still advances by the full pixel
                        // delta, so any fraction of a unit per event is dropped.
                        currentItem.OffsetX += (long)(pxdis * currentItem.ResolutionWidth);

                        _startPoint.X += xdis;

                        timelineViewModel.SubtitlePropertyViewModel.UpdateOffsetX(currentItem.OffsetX);
                    }

                    if (IsYUpdate)
                    {
                        currentItem.OffsetY += (long)(pydis * currentItem.ResolutionHeight);

                        _startPoint.Y += ydis;

                        timelineViewModel.SubtitlePropertyViewModel.UpdateOffsetY(currentItem.OffsetY);
                    }
                    // Guide lines show while an edge gap is within 10 units either way, matching
                    // the gaps the release snaps flush.
                    if (Math.Abs(currentItem.ResolutionHeight / 2 + currentItem.OffsetY - currentItem.BoundingBoxHeight / 2) <= 10)
                    {
                        TopLine.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        TopLine.Visibility = Visibility.Hidden;
                    }
                    if (Math.Abs(currentItem.ResolutionHeight / 2 - currentItem.OffsetY - currentItem.BoundingBoxHeight / 2) <= 10)
                    {
                        BottonLine.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        BottonLine.Visibility = Visibility.Hidden;
                    }
                    if (Math.Abs(currentItem.ResolutionWidth / 2 + currentItem.OffsetX - currentItem.BoundingBoxWidth / 2) <= 10)
                    {
                        LeftLine.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        LeftLine.Visibility = Visibility.Hidden;
                    }
                    if (Math.Abs(currentItem.ResolutionWidth / 2 - currentItem.OffsetX - currentItem.BoundingBoxWidth / 2) <= 10)
                    {
                        RightLine.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        RightLine.Visibility = Visibility.Hidden;
                    }

                    // Centre lines follow the offset itself: VCenterLine for a horizontal offset
                    // near 0, HCenterLine for a vertical one.
                    if (Math.Abs(currentItem.OffsetX) <= 10 )
                    {
                        VCenterLine.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        VCenterLine.Visibility = Visibility.Hidden;
                    }

                    if (Math.Abs(currentItem.OffsetY) <= 10 )
                    {
                        HCenterLine.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        HCenterLine.Visibility = Visibility.Hidden;
                    }
                }
            }

            // Handled even when nothing moved, so moves over the frame never reach parent
            // handlers.
            e.Handled = true;
        }

        #endregion

        #region scale element
        /// <summary>
        /// Starts a corner scale drag. _isMoving is true only when the press point differs from the
        /// last recorded one, and every item opens an undo action as for a move.
        /// </summary>
        private void Element_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Point tempPoint = _startPoint;
            _startPoint = e.GetPosition(root);
            var timelineViewModel = this.DataContext as TimelineViewModel;
            var itemViewModel = timelineViewModel.SelectItem;
            if (itemViewModel != null)
            {
                itemViewModel.IsSelected = true;
            }
            if (itemViewModel != null && itemViewModel.CurrentStatus == EditStatus.Open)
            {
                itemViewModel.CurrentStatus = EditStatus.Close;
            }
            _isMoving = !(_startPoint.X == tempPoint.X && _startPoint.Y == tempPoint.Y);
            (sender as FrameworkElement).CaptureMouse();
            foreach (var item in timelineViewModel.SubtitleItems)
            {
                item.StartAction(UndoType.PropertyChanged);
            }
            if (itemViewModel != null)
            {
                itemViewModel.IsUpdate = true;
            }
        }
        /// <summary>
        /// Copies the selected item's scale to every item and records an undo operation for those
        /// EndAction reports true for; SelectItem must not be null here, as it is read without a
        /// check.
        /// </summary>
        private void Element_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            (sender as FrameworkElement).ReleaseMouseCapture();
            _isMoving = false;
            var timelineViewModel = this.DataContext as TimelineViewModel;
            var currentItem = timelineViewModel.SelectItem;
            currentItem.IsUpdate = false;
            List<SubtitleItem> operations = new List<SubtitleItem>();
            foreach (var item in timelineViewModel.SubtitleItems)
            {
                item.Scale = currentItem.Scale;
                if (item.EndAction( false))
                {
                    operations.Add(item);
                }
            }

            if (operations.Count > 0)
            {
                timelineViewModel.UpdateAllSubtitleStyle(SubtitleProperty.Scale);
                UndoRedoOperation operation = new UndoRedoOperation(operations);
                SubtitleEditHistory.AddHistory(operation);
            }
        }

        /// <summary>
        /// Scales from the horizontal mouse delta only, measured from the previous move event since
        /// _startPoint is replaced on every call; the vertical fraction is also derived from that
        /// same horizontal delta.
        /// </summary>
        private void Scale_MouseMove(object sender, MouseEventArgs e)
        {
            Ellipse corner = sender as Ellipse;

            var timelineViewModel = this.DataContext as TimelineViewModel;
            var currentItem = timelineViewModel.SelectItem;
            Point tempPoint = _startPoint;
            _startPoint = e.GetPosition(root);
            _isMoving = !(_startPoint.X == tempPoint.X && _startPoint.Y == tempPoint.Y);

            if (currentItem != null)
            {
                if (currentItem.CurrentStatus == EditStatus.Open)
                {
                    return;
                }
                if (e.LeftButton == MouseButtonState.Pressed && _isMoving)
                {
                    var delX = _startPoint.X - tempPoint.X;

                    var pxdis = delX * 1.0 / root.ActualWidth;
                    var pydis = delX * 1.0 / root.ActualHeight;
                    // Left corners grow the box when dragged left, so their delta is mirrored to
                    // make outward drags positive.
                    if (corner == TopLeftCorner || corner == BottomLeftCorner)
                    {
                        delX = -delX;

                    }
                    // A growing drag is ignored while the box sits within 1 unit of any of the
                    // four edge limits, so growth stops once an edge is reached.
                    if (delX > 0)
                    {
                        if (Math.Abs(currentItem.OffsetX + (currentItem.ResolutionWidth / 2 - currentItem.BoundingBoxWidth / 2)) <= 1 || Math.Abs(currentItem.OffsetX - (currentItem.ResolutionWidth / 2 - currentItem.BoundingBoxWidth / 2)) <= 1 || Math.Abs(currentItem.OffsetY + (currentItem.ResolutionHeight / 2 - currentItem.BoundingBoxHeight / 2)) <= 1 || Math.Abs(currentItem.OffsetY - (currentItem.ResolutionHeight / 2 - currentItem.BoundingBoxHeight / 2)) <= 1)
                        {
                            return;
                        }
                    }
                    // Where the offset moved by this delta would cross an edge limit, delX becomes
                    // the room left between the offset and that limit, converted back to overlay
                    // pixels; the checks run in order and a later one overwrites an earlier
                    // result.
                    if (currentItem.OffsetX + (long)(-pxdis * currentItem.ResolutionWidth) < -(currentItem.ResolutionWidth / 2 - currentItem.BoundingBoxWidth / 2))
                    {
                        delX = (currentItem.ResolutionWidth / 2 - currentItem.BoundingBoxWidth / 2 + currentItem.OffsetX) * 1.0 / currentItem.ResolutionWidth * root.ActualWidth;
                    }

                    if (currentItem.OffsetX + (long)(pxdis * currentItem.ResolutionWidth) > (currentItem.ResolutionWidth / 2 - currentItem.BoundingBoxWidth / 2))
                    {
                        delX = (currentItem.ResolutionWidth / 2 - currentItem.BoundingBoxWidth / 2 - currentItem.OffsetX) * 1.0 / currentItem.ResolutionWidth * root.ActualWidth;
                    }

                    if (currentItem.OffsetY + (long)(-pydis * currentItem.ResolutionHeight) < -(currentItem.ResolutionHeight / 2 - currentItem.BoundingBoxHeight / 2))
                    {
                        delX = (currentItem.ResolutionHeight / 2 - currentItem.BoundingBoxHeight / 2 + currentItem.OffsetY) * 1.0 / currentItem.ResolutionHeight * root.ActualHeight;
                    }

                    if (currentItem.OffsetY + (long)(pydis * currentItem.ResolutionHeight) > (currentItem.ResolutionHeight / 2 - currentItem.BoundingBoxHeight / 2))
                    {
                        delX = (currentItem.ResolutionHeight / 2 - currentItem.BoundingBoxHeight / 2 - currentItem.OffsetY) * 1.0 / currentItem.ResolutionHeight * root.ActualHeight;
                    }

                    // A zero delta, such as a box whose offset already sits on a limit, leaves the
                    // scale unchanged.
                    if (delX != 0)
                    {
                        SetItemScale(delX, currentItem);
                        timelineViewModel.SubtitlePropertyViewModel.Scale = currentItem.Scale;
                    }
                }
            }
        }
        /// <summary>
        /// Converts a width in resolution units to overlay pixels using the view model's resolution
        /// width. Example: 200 units on a 960 px overlay at width 1920 give 100 px.
        /// </summary>
        private double EffectWidthToUI(double itemWidth)
        {
            return (root.ActualWidth * itemWidth) / TimelineViewModel.ResolutionWidth;
        }

        private void SetItemScale(double delX, SubtitleItem currentItem)
        {
            var itemWidth = currentItem.ItemWidth;
            double itemScale = currentItem.Scale;
            // Dividing ItemWidth by Scale/100 undoes the current scale, so this is half the
            // unscaled width in overlay pixels, and delX is added as a percentage of it. Example:
            // ItemWidth 400 at Scale 100 gives 100 px on a 960 px overlay at width 1920, and delX
            // 10 raises Scale to 110.
            double effectFrameWidth = EffectWidthToUI(itemWidth / 2 / (itemScale / 100));
            double tempScale = delX / (effectFrameWidth) * 100 + itemScale;
            // Rejects any scale that would take the scaled font size below 10, with a small
            // tolerance for rounding; at FontSize 40 the lowest accepted scale is 25.
            if ((currentItem.FontSize * tempScale / 100 - 10) < -0.00001)
            {
                return;
            }
            else
            {
                currentItem.Scale = tempScale;
            }
        }
        #endregion

        /// <summary>
        /// Selects the item on a press over its text without starting a drag, capturing the mouse
        /// or opening undo actions.
        /// </summary>
        private void textGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var timelineViewModel = this.DataContext as TimelineViewModel;
            var itemViewModel = timelineViewModel.SelectItem;
            if (itemViewModel != null)
            {
                itemViewModel.IsSelected = true;
            }
        }
    }
}
