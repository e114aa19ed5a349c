/*
 * Shows a transparent window over the video preview with a crop frame (CropFrame) and draggable
 * effect items, and turns mouse drags, keys and drag-and-drop into changes on the PreviewViewModel
 * passed in as DataContext. The frame is placed from one of three sources: a normalized rectangle
 * polled every render frame while self-refresh is on, a rectangle pushed by the caller, or the
 * source-pixel crop in CropSettings scaled to the window size. Edge, corner and whole-frame drags
 * are turned into margins, and ApplyCrop converts them back to source pixels and writes
 * CropSettings.Crop. Item move, scale and rotate drags share _startPoint, _isMoving and
 * _moveStatus, which a button-down handler sets and button-up or lost capture resets. Each press
 * opens a History transaction that the matching button-up commits.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using MotionTracker.EditingUI;
using MotionTracker.EditingView;
using MotionTracker.Helper;
using NEEPro;
using SelleVan.Common;
using SelleVan.Movie.Interface;
using DragEventArgs = System.Windows.DragEventArgs;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;
using Point = System.Windows.Point;

namespace MotionTracker.Controls;

public partial class CropVideoOverlayControl : Window, IComponentConnector, IStyleConnector
{
    /// <summary>
    /// Last pointer position in root coordinates. Most move handlers compute a delta against it and
    /// then advance it, so each delta covers only the distance since the previous mouse event, not
    /// since the press.
    /// </summary>
    private Point _startPoint;

    /// <summary>
    /// Gates the drag handlers. ItemCropFrame_MouseLeftButtonDown sets it unconditionally, the
    /// other press handlers set it only when the press point differs from the stored _startPoint,
    /// and Element_MouseLeftButtonUp clears it.
    /// </summary>
    private bool _isMoving;

    /// <summary>
    /// When false, Tracker_Render returns at once and the frame only moves through the push or
    /// settings-based paths.
    /// </summary>
    private bool _selfRefresh;

    /// <summary>
    /// Item most recently removed through RemoveEffectItem. Each removal overwrites it, so
    /// UndoRemove can restore only the last one.
    /// </summary>
    private ItemPreviewViewModel _removeItem;

    /// <summary>
    /// Item whose context menu was opened by ContextMenu_MouseRightButtonDown. Menu click handlers
    /// fall back to it when the clicked MenuItem carries no item of its own, and clear it after one
    /// use.
    /// </summary>
    private ItemPreviewViewModel _menuItem;

    /// <summary>
    /// Becomes true once the drag preview image has been loaded into AdornRect. Later DragOver
    /// events then only reposition the preview, and CleanAdornRect resets it to false.
    /// </summary>
    private bool _createOnce;

    /// <summary>
    /// Smallest crop width, in source pixels, that ApplyCrop accepts. A drag that would leave less
    /// keeps the previous horizontal crop.
    /// </summary>
    private double _cropWidthLimit = 1.0;

    /// <summary>
    /// Smallest crop height, in source pixels, that ApplyCrop accepts. It works like
    /// _cropWidthLimit on the vertical axis.
    /// </summary>
    private double _cropHeightLimit = 1.0;

    /// <summary>
    /// Item drag mode: -1 not yet decided, 0 move, 1 scale along the item's width, 2 scale along
    /// its height. It is chosen on the first drag event and reset to -1 on button-up and on lost
    /// capture.
    /// </summary>
    private int _moveStatus = -1;

    /// <summary>
    /// Sign applied to the scale delta when the item is not near 90 or 270 degrees. It is -1 when
    /// the drag began on the left or top band, and is flipped once more when the rotation lies in
    /// (90, 270].
    /// </summary>
    private double _movedirection = 1.0;

    /// <summary>
    /// Sign used for the scale delta when the item is rotated near 90, 270 or -90 degrees: -1 for a
    /// left or top band, 1 for a right or bottom band. Both the hover and the drag paths write it.
    /// </summary>
    private double _flipPos = 1.0;

    /// <summary>
    /// Last normalized rectangle applied to the frame. Tracker_Render compares against it to skip
    /// relayout when the view model reports the same rectangle.
    /// </summary>
    private TLRect _tLRect;

    /// <summary>
    /// Mouse position in screen pixels, taken through WinForms at right-click time. PasteItem_Click
    /// hands it to PasteEffect as the custom paste position.
    /// </summary>
    private Point _menuPoint;

    /// <summary>
    /// DataContext must be a PreviewViewModel: the casts below use `as` and then dereference, so
    /// any other type throws a NullReferenceException here. Registering this window as the view
    /// model's updator lets the view model call back into UpdateOverlayRect and SelfRefresh.
    /// </summary>
    public CropVideoOverlayControl(object dataContext)
    {
        InitializeComponent();
        DataContext = dataContext;
        KeyDown += Tracker_ShortCutKey;
        SizeChanged += Tracker_SizeChanged;
        base.LocationChanged += Tracker_LocationChanged;
        (DataContext as PreviewViewModel).updator = this;
        (DataContext as PreviewViewModel).UpdatorRoot = root;
        // CompositionTarget.Rendering is a static WPF event that fires once per rendered frame, so
        // Tracker_Render runs for as long as this subscription exists. _selfRefresh decides
        // whether it does any work.
        CompositionTarget.Rendering += Tracker_Render;
    }

    /// <summary>
    /// Turns per-frame polling in Tracker_Render on or off.
    /// </summary>
    public void SelfRefresh(bool refresh)
    {
        _selfRefresh = refresh;
    }

    /// <summary>
    /// Polls the view model's rectangle, given as fractions of the window size, and maps it to
    /// canvas pixels. Parts that fall off the left or top edge are clipped. Example: window 800x450
    /// and rect x=-0.1, y=0.2, w=0.5, h=0.5 give left=0, top=90, width=min(400,800)=400 reduced by
    /// 80 to 320, and height=min(225,360)=225.
    /// </summary>
    private void Tracker_Render(object sender, EventArgs e)
    {
        if (!_selfRefresh)
        {
            return;
        }
        TLRect latestRect = (DataContext as PreviewViewModel).GetLatestRect();
        // A zero or negative size, or a rectangle equal field by field to the one last applied,
        // ends the frame's work early. The comparison uses exact double equality.
        if (latestRect.width <= 0.0 || latestRect.height <= 0.0 || (!(_tLRect.x != latestRect.x) && !(_tLRect.y != latestRect.y) && !(_tLRect.width != latestRect.width) && !(_tLRect.height != latestRect.height)))
        {
            return;
        }
        _tLRect = latestRect;
        double actualWidth = base.ActualWidth;
        double actualHeight = base.ActualHeight;
        // Before the first layout pass, ActualWidth and ActualHeight are 0. Mapping is skipped
        // then, but _tLRect is already updated, so the same rectangle will not be retried until it
        // changes.
        if (actualHeight != 0.0 && actualWidth != 0.0)
        {
            double left = Math.Max(0.0, latestRect.x * actualWidth);
            double top = Math.Max(0.0, latestRect.y * actualHeight);
            double width = Math.Min(actualWidth * latestRect.width, actualWidth - left);
            double height = Math.Min(actualHeight * latestRect.height, actualHeight - top);
            // With a negative origin the left edge is clamped to 0. The hidden part is subtracted
            // so the right edge stays at (x + w) times the window width.
            if (latestRect.x < 0.0)
            {
                width += actualWidth * latestRect.x;
            }
            if (latestRect.y < 0.0)
            {
                height += actualHeight * latestRect.y;
            }
            Canvas.SetTop(CropFrame, top);
            Canvas.SetLeft(CropFrame, left);
            // The width or height goes negative only when the rectangle lies wholly outside the
            // window. In that case the previous size is kept and only the position changes.
            if (width >= 0.0)
            {
                CropFrame.Width = width;
            }
            if (height >= 0.0)
            {
                CropFrame.Height = height;
            }
        }
    }

    private void Tracker_LocationChanged(object sender, EventArgs e)
    {
        UpdateOverlayPosition();
    }

    /// <summary>
    /// Moves the frame's top-left corner to the source-pixel crop origin scaled to the window, and
    /// leaves its size alone. Example: source 1920x1080, window 960x540, crop Left 200 and Top 100
    /// give a scale of 0.5 and place the frame at (100, 50).
    /// </summary>
    public void UpdateOverlayPosition()
    {
        double actualWidth = base.ActualWidth;
        double actualHeight = base.ActualHeight;
        VideoCropVM cropSettings = ((PreviewViewModel)DataContext).CropSettings;
        CropRectD crop = cropSettings.Crop;
        Resolution sourceResolution = cropSettings.SourceResolution;
        // Needs a laid-out window and both a source resolution and a crop in CropSettings.
        // Otherwise the frame stays where it is.
        if (!(actualHeight == 0.0) && !(actualWidth == 0.0) && sourceResolution != null && crop != null)
        {
            double scaleY = actualHeight / (double)sourceResolution.Vertical;
            double scaleX = actualWidth / (double)sourceResolution.Horizontal;
            double scaledLeft = crop.Left * scaleX;
            double scaledTop = crop.Top * scaleY;
            _ = crop.Right;
            _ = crop.Bottom;
            double left = Math.Max(0.0, scaledLeft);
            double top = Math.Max(0.0, scaledTop);
            Canvas.SetTop(CropFrame, top);
            Canvas.SetLeft(CropFrame, left);
        }
    }

    /// <summary>
    /// Same mapping as Tracker_Render but pushed by the caller; a negative computed width or
    /// height leaves the old size in place.
    /// </summary>
    public void UpdateOverlayRect(TLRect rect)
    {
        // Storing the rectangle before the size check means Tracker_Render will treat this same
        // rectangle as unchanged on its next frame.
        _tLRect = rect;
        double actualWidth = base.ActualWidth;
        double actualHeight = base.ActualHeight;
        if (actualHeight != 0.0 && actualWidth != 0.0)
        {
            _tLRect = rect;
            double left = Math.Max(0.0, rect.x * actualWidth);
            double top = Math.Max(0.0, rect.y * actualHeight);
            Canvas.SetTop(CropFrame, top);
            Canvas.SetLeft(CropFrame, left);
            double width = Math.Min(actualWidth * rect.width, actualWidth - left);
            double height = Math.Min(actualHeight * rect.height, actualHeight - top);
            if (rect.x < 0.0)
            {
                width += actualWidth * rect.x;
            }
            if (rect.y < 0.0)
            {
                height += actualHeight * rect.y;
            }
            if (width >= 0.0)
            {
                CropFrame.Width = width;
            }
            if (height >= 0.0)
            {
                CropFrame.Height = height;
            }
        }
    }

    /// <summary>
    /// Rebuilds position and size from the source-pixel crop whenever the window is resized.
    /// Example: source 1920x1080, window and root 960x540, crop L200 T100 R400 B200 give left 100,
    /// top 50, width 960-100-200=660 and height 540-50-100=390.
    /// </summary>
    private void Tracker_SizeChanged(object sender, SizeChangedEventArgs e)
    {
        double actualWidth = base.ActualWidth;
        double actualHeight = base.ActualHeight;
        VideoCropVM cropSettings = ((PreviewViewModel)DataContext).CropSettings;
        CropRectD crop = cropSettings.Crop;
        Resolution sourceResolution = cropSettings.SourceResolution;
        if (!(actualHeight == 0.0) && !(actualWidth == 0.0) && sourceResolution != null && crop != null)
        {
            // A non-positive source dimension returns before the divisions below.
            if (sourceResolution.Vertical <= 0 || sourceResolution.Horizontal <= 0)
            {
                return;
            }
            double scaleY = actualHeight / (double)sourceResolution.Vertical;
            double scaleX = actualWidth / (double)sourceResolution.Horizontal;
            double scaledLeft = crop.Left * scaleX;
            double scaledTop = crop.Top * scaleY;
            Thickness margin = CropFrame.Margin;
            double scaledRight = crop.Right * scaleX;
            double scaledBottom = crop.Bottom * scaleY;
            double left = Math.Max(0.0, scaledLeft);
            double top = Math.Max(0.0, scaledTop);
            Canvas.SetTop(CropFrame, top);
            Canvas.SetLeft(CropFrame, left);
            // The scale factors come from the window's size, but the width and height are
            // subtracted from root's size. Both must match for the frame's right and bottom edges
            // to line up with the crop.
            CropFrame.Width = root.ActualWidth - left - scaledRight;
            CropFrame.Height = root.ActualHeight - top - scaledBottom;
        }
    }

    /// <summary>
    /// Window-level shortcut dispatcher. Most branches set e.Handled even when the modifier check
    /// fails, so a plain N, S, C, Z, Y, A, L, [ or ] is swallowed here too.
    /// </summary>
    private void Tracker_ShortCutKey(object sender, KeyEventArgs e)
    {
        // Keys are ignored while a TextBox has focus or the left button is held, and during motion
        // tracking only Return and Escape get through. An exception thrown by these checks is
        // caught, and the switch then runs anyway.
        try
        {
            if (Keyboard.FocusedElement is TextBox)
            {
                return;
            }
            if (Mouse.LeftButton == MouseButtonState.Pressed)
            {
                return;
            }
            if (EditingViewSolution.EditViewModel.CurrentTimeline.IsMotionTracking() && e.Key != System.Windows.Input.Key.Return && e.Key != System.Windows.Input.Key.Escape)
            {
                return;
            }
        }
        catch (Exception)
        {
        }
        switch (e.Key)
        {
            // Escape stops a running track. Otherwise it clears the tracker shape selection.
            case System.Windows.Input.Key.Escape:
                if (EditingViewSolution.EditViewModel.CurrentTimeline.IsMotionTracking())
                {
                    EditingViewSolution.EditViewModel.CurrentTimeline.StopTracking();
                }
                else
                {
                    EditingViewSolution.EditViewModel.TrackerViewModel.CurrentTrackerShape = TrackerShape.None;
                    EditingViewSolution.EditViewModel.TrackerViewModel.IsCircle = false;
                    EditingViewSolution.EditViewModel.TrackerViewModel.IsRectangle = false;
                }
                e.Handled = true;
                break;
            // Space toggles the main playback between playing and paused.
            case Key.Space:
                if (EditingViewSolution.PreivewView.MainPlayback.State == SelleVan.Common.PlaybackState.Playing)
                {
                    EditingViewSolution.PreivewView.MainPlayback.Pause();
                }
                else
                {
                    EditingViewSolution.PreivewView.MainPlayback.Play();
                }
                e.Handled = true;
                break;
            // Ctrl+R rotates the current effect 90 degrees, only while paused. A plain R picks the
            // rectangle tracker shape.
            case Key.R:
                if (Keyboard.IsKeyDown(System.Windows.Input.Key.LeftCtrl) || Keyboard.IsKeyDown(System.Windows.Input.Key.RightCtrl))
                {
                    if (EditingViewSolution.PreivewView.MainPlayback.State != SelleVan.Common.PlaybackState.Playing)
                    {
                        EditingViewSolution.PreivewView.ClockWiseEffectItem(90.0);
                    }
                }
                else
                {
                    EditingViewSolution.EditViewModel.TrackerViewModel.CurrentTrackerShape = TrackerShape.Rectangle;
                    EditingViewSolution.EditViewModel.TrackerViewModel.IsCircle = false;
                    EditingViewSolution.EditViewModel.TrackerViewModel.IsRectangle = true;
                }
                e.Handled = true;
                break;
            // Ctrl+O starts loading a project without awaiting it, so the handler returns at once.
            // A plain O picks the circle tracker shape.
            case Key.O:
                if (Keyboard.IsKeyDown(System.Windows.Input.Key.LeftCtrl) || Keyboard.IsKeyDown(System.Windows.Input.Key.RightCtrl))
                {
                    ProjectManager.Instance.LoadProjectAsync();
                }
                else
                {
                    EditingViewSolution.EditViewModel.TrackerViewModel.CurrentTrackerShape = TrackerShape.Circle;
                    EditingViewSolution.EditViewModel.TrackerViewModel.IsCircle = true;
                    EditingViewSolution.EditViewModel.TrackerViewModel.IsRectangle = false;
                }
                e.Handled = true;
                break;
            case Key.Left:
                EditingViewSolution.PreivewView.Seek(-240L, false);
                e.Handled = true;
                break;
            case Key.Right:
                EditingViewSolution.PreivewView.Seek(-241L, false);
                e.Handled = true;
                break;
            // Comma jumps to the first frame, and period (OemPeriod below) jumps to the last.
            case Key.OemComma:
                PreviewCommands.JumpToFirstFrameCommand.Execute(null);
                e.Handled = true;
                break;
            // Moves the selection one track up. The loop remembers the previous track and stops at
            // the first selected one. Example: with tracks A, B, C and B selected, B is cleared
            // and A selected. Nothing changes when the first track or no track is selected.
            case Key.Up:
            {
                TrackViewModel previousTrack = null;
                List<TrackViewModel> allTracks = EditingViewSolution.EditViewModel.CurrentTimeline.GetAllTracks();
                foreach (TrackViewModel track in allTracks)
                {
                    if (track.IsSelected)
                    {
                        if (previousTrack == null)
                        {
                            break;
                        }
                        track.IsSelected = false;
                        previousTrack.IsSelected = true;
                        break;
                    }
                    previousTrack = track;
                }
                e.Handled = true;
                break;
            }
            // Moves the selection one track down. Once a selected track is found, the next
            // iteration hands selection to the following track. Example: with A, B, C and B
            // selected, C becomes selected. Nothing changes if the last track or no track is
            // selected.
            case Key.Down:
            {
                TrackViewModel selectedTrack = null;
                List<TrackViewModel> allTracks = EditingViewSolution.EditViewModel.CurrentTimeline.GetAllTracks();
                foreach (TrackViewModel track in allTracks)
                {
                    if (selectedTrack != null)
                    {
                        selectedTrack.IsSelected = false;
                        track.IsSelected = true;
                        break;
                    }
                    if (track.IsSelected)
                    {
                        selectedTrack = track;
                    }
                }
                e.Handled = true;
                break;
            }
            // Cycles selection forward and wraps. With no track selected FindIndex gives -1, so
            // the first track is selected.
            case Key.Tab:
            {
                List<TrackViewModel> allTracks = EditingViewSolution.EditViewModel.CurrentTimeline.GetAllTracks();
                int count = allTracks.Count;
                // One track or none leaves the selection as it is, and this guard also keeps count
                // from being 0 in the modulo. Example: with 3 tracks and index 2 selected,
                // (2+1)%3=0 picks the first track.
                if (count > 1)
                {
                    int currentTrackIndex = allTracks.FindIndex((TrackViewModel iter) => iter.IsSelected);
                    int nextTrackIndex = (currentTrackIndex + 1) % count;
                    if (currentTrackIndex >= 0)
                    {
                        allTracks[currentTrackIndex].IsSelected = false;
                    }
                    allTracks[nextTrackIndex].IsSelected = true;
                }
                e.Handled = true;
                break;
            }
            // When not tracking and paused, Return publishes a tracking start at the timeline's
            // current time. When tracking and paused, it stops tracking.
            case Key.Return:
                if (!EditingViewSolution.EditViewModel.CurrentTimeline.IsMotionTracking() && EditingViewSolution.PreivewView.MainPlayback.State != SelleVan.Common.PlaybackState.Playing)
                {
                    SelleVan.Editing.EditingSolution.GetEvent<MotionTrackerChangedEvent>().Publish(new MotionTrackerChangedEventArgs(MotionTrackerStatus.StartWithNothing, EditingViewSolution.EditViewModel.CurrentTimeline.CurrentTime));
                }
                else
                {
                    if (EditingViewSolution.PreivewView.MainPlayback.State == SelleVan.Common.PlaybackState.Playing)
                    {
                        // Returning here leaves e.Handled false, so Return keeps routing while
                        // playback runs.
                        return;
                    }
                    EditingViewSolution.EditViewModel.CurrentTimeline.StopTracking();
                }
                e.Handled = true;
                break;
            // Ctrl+N adds a track through the timeline command.
            case Key.N:
                if (Keyboard.IsKeyDown(System.Windows.Input.Key.LeftCtrl) || Keyboard.IsKeyDown(System.Windows.Input.Key.RightCtrl))
                {
                    TimelineCommands.AddTrackCommand.Execute(null);
                }
                e.Handled = true;
                break;
            // Ctrl+Shift+S starts Save As and Ctrl+S starts Save. Both calls are made without
            // awaiting.
            case Key.S:
                if (Keyboard.IsKeyDown(System.Windows.Input.Key.LeftCtrl) || Keyboard.IsKeyDown(System.Windows.Input.Key.RightCtrl))
                {
                    if (Keyboard.IsKeyDown(System.Windows.Input.Key.LeftShift) || Keyboard.IsKeyDown(System.Windows.Input.Key.RightShift))
                    {
                        ProjectManager.Instance.SaveAsProjectAsync();
                    }
                    else
                    {
                        ProjectManager.Instance.SaveProjectAsync(true);
                    }
                }
                e.Handled = true;
                break;
            // Ctrl+C copies the current effect, only while playback is paused.
            case Key.C:
                if (Keyboard.IsKeyDown(System.Windows.Input.Key.LeftCtrl) || Keyboard.IsKeyDown(System.Windows.Input.Key.RightCtrl))
                {
                    if (EditingViewSolution.PreivewView.MainPlayback.State != SelleVan.Common.PlaybackState.Playing)
                    {
                        EditingViewSolution.PreivewView.CopyCurrentEffect();
                    }
                }
                e.Handled = true;
                break;
            // Ctrl+V pastes and Shift+V flips vertically, each only while paused. Ctrl is tested
            // first, so Ctrl+Shift+V pastes.
            case Key.V:
                if (Keyboard.IsKeyDown(System.Windows.Input.Key.LeftCtrl) || Keyboard.IsKeyDown(System.Windows.Input.Key.RightCtrl))
                {
                    if (EditingViewSolution.PreivewView.MainPlayback.State != SelleVan.Common.PlaybackState.Playing)
                    {
                        EditingViewSolution.PreivewView.PasteCurrentEffect();
                    }
                }
                else if ((Keyboard.IsKeyDown(System.Windows.Input.Key.LeftShift) || Keyboard.IsKeyDown(System.Windows.Input.Key.RightShift)) && EditingViewSolution.PreivewView.MainPlayback.State != SelleVan.Common.PlaybackState.Playing)
                {
                    EditingViewSolution.PreivewView.VerticalFlipEffect();
                    e.Handled = true;
                }
                e.Handled = true;
                break;
            // Ctrl+Z and Ctrl+Y (below) run the toolbar's undo and redo commands.
            case Key.Z:
                if (Keyboard.IsKeyDown(System.Windows.Input.Key.LeftCtrl) || Keyboard.IsKeyDown(System.Windows.Input.Key.RightCtrl))
                {
                    PageToolBarCommands.UndoCommand.Execute(null);
                }
                e.Handled = true;
                break;
            case Key.Y:
                if (Keyboard.IsKeyDown(System.Windows.Input.Key.LeftCtrl) || Keyboard.IsKeyDown(System.Windows.Input.Key.RightCtrl))
                {
                    PageToolBarCommands.RedoCommand.Execute(null);
                }
                e.Handled = true;
                break;
            // Ctrl+A selects every effect item, only while paused.
            case Key.A:
                if (Keyboard.IsKeyDown(System.Windows.Input.Key.LeftCtrl) || Keyboard.IsKeyDown(System.Windows.Input.Key.RightCtrl))
                {
                    if (EditingViewSolution.PreivewView.MainPlayback.State != SelleVan.Common.PlaybackState.Playing)
                    {
                        EditingViewSolution.PreivewView.SelectAllEffectItem();
                    }
                }
                e.Handled = true;
                break;
            // Ctrl+L rotates the current effect by -90 degrees, the reverse of Ctrl+R.
            case Key.L:
                if (Keyboard.IsKeyDown(System.Windows.Input.Key.LeftCtrl) || Keyboard.IsKeyDown(System.Windows.Input.Key.RightCtrl))
                {
                    if (EditingViewSolution.PreivewView.MainPlayback.State != SelleVan.Common.PlaybackState.Playing)
                    {
                        EditingViewSolution.PreivewView.ClockWiseEffectItem(-90.0);
                    }
                }
                e.Handled = true;
                break;
            // Delete and Backspace (below) both remove the selected effects while playback is
            // paused.
            case Key.Delete:
                if (EditingViewSolution.PreivewView.MainPlayback.State != SelleVan.Common.PlaybackState.Playing)
                {
                    EditingViewSolution.PreivewView.DeleteSelectEffect();
                }
                e.Handled = true;
                break;
            case Key.Back:
                if (EditingViewSolution.PreivewView.MainPlayback.State != SelleVan.Common.PlaybackState.Playing)
                {
                    EditingViewSolution.PreivewView.DeleteSelectEffect();
                }
                e.Handled = true;
                break;
            // Shift+H flips the current effect horizontally while paused.
            case Key.H:
                if ((Keyboard.IsKeyDown(System.Windows.Input.Key.LeftShift) || Keyboard.IsKeyDown(System.Windows.Input.Key.RightShift)) && EditingViewSolution.PreivewView.MainPlayback.State != SelleVan.Common.PlaybackState.Playing)
                {
                    EditingViewSolution.PreivewView.HorizontalFlipEffect();
                }
                e.Handled = true;
                break;
            case Key.OemPeriod:
                PreviewCommands.JumpToLastFrameCommand.Execute(null);
                e.Handled = true;
                break;
            // Oem4 and Oem6 are the bracket keys on a US layout. With Ctrl they bring the current
            // effect to the top or send it to the bottom, while paused.
            case Key.Oem4:
                if (Keyboard.IsKeyDown(System.Windows.Input.Key.LeftCtrl) || Keyboard.IsKeyDown(System.Windows.Input.Key.RightCtrl))
                {
                    if (EditingViewSolution.PreivewView.MainPlayback.State != SelleVan.Common.PlaybackState.Playing)
                    {
                        EditingViewSolution.PreivewView.TopCurrentEffect();
                    }
                }
                e.Handled = true;
                break;
            case Key.Oem6:
                if (Keyboard.IsKeyDown(System.Windows.Input.Key.LeftCtrl) || Keyboard.IsKeyDown(System.Windows.Input.Key.RightCtrl))
                {
                    if (EditingViewSolution.PreivewView.MainPlayback.State != SelleVan.Common.PlaybackState.Playing)
                    {
                        EditingViewSolution.PreivewView.BottomCurrentEffect();
                    }
                }
                e.Handled = true;
                break;
        }
    }

    /// <summary>
    /// Reinserts the last removed item at its former position by cloning it, then forgets it, so a
    /// second call does nothing.
    /// </summary>
    public void UndoRemove()
    {
        if (_removeItem != null)
        {
            (DataContext as PreviewViewModel).ClonePreviewEffectItem(_removeItem, PreviewViewModel.PasteEffectOption.KeepLastPosition, 0.0, 0.0);
            _removeItem = null;
        }
    }

    /// <summary>
    /// Handles drags on the frame's edge bars. It rebuilds all four margins from the frame's
    /// current canvas placement, then replaces only the sides named by the bar's alignment.
    /// Example: a bottom-aligned bar with root 540 high and pointer Y=400 sets the bottom margin to
    /// 140. A stretched alignment leaves that axis at None.
    /// </summary>
    private void Rectangle_MouseMove(object sender, MouseEventArgs e)
    {
        if (e.LeftButton != MouseButtonState.Pressed || (DataContext is PreviewViewModel previewViewModel && previewViewModel.IsTextEditingProcessing))
        {
            return;
        }
        // The pointer is read relative to control_root, while the corner handler below reads it
        // relative to root.
        Point position = e.GetPosition(control_root);
        Thickness margin = CropFrame.Margin;
        margin.Top = Canvas.GetTop(CropFrame);
        margin.Left = Canvas.GetLeft(CropFrame);
        // The right and bottom margins are derived from the window size, so sides that this bar
        // does not touch stay where they are.
        margin.Right = base.ActualWidth - CropFrame.Width - margin.Left;
        margin.Bottom = base.ActualHeight - CropFrame.Height - margin.Top;
        Rectangle rectangle = sender as Rectangle;
        HorizontalEdge horEdge = HorizontalEdge.None;
        VerticalEdge vertEdge = VerticalEdge.None;
        if (rectangle.VerticalAlignment == VerticalAlignment.Top)
        {
            vertEdge = VerticalEdge.Top;
            margin.Top = position.Y;
        }
        else if (rectangle.VerticalAlignment == VerticalAlignment.Bottom)
        {
            vertEdge = VerticalEdge.Bottom;
            margin.Bottom = root.ActualHeight - position.Y;
        }
        if (rectangle.HorizontalAlignment == HorizontalAlignment.Left)
        {
            horEdge = HorizontalEdge.Left;
            margin.Left = position.X;
        }
        else if (rectangle.HorizontalAlignment == HorizontalAlignment.Right)
        {
            horEdge = HorizontalEdge.Right;
            margin.Right = root.ActualWidth - position.X;
        }
        ApplyCrop(margin, horEdge, vertEdge);
    }

    /// <summary>
    /// Same margin rebuild as Rectangle_MouseMove, for the corner ellipses. A corner carries both a
    /// vertical and a horizontal alignment, so two margins change at once.
    /// </summary>
    private void Ellipse_MouseMove(object sender, MouseEventArgs e)
    {
        if (e.LeftButton != MouseButtonState.Pressed || (DataContext is PreviewViewModel previewViewModel && previewViewModel.IsTextEditingProcessing))
        {
            return;
        }
        Point position = e.GetPosition(root);
        Thickness margin = CropFrame.Margin;
        margin.Top = Canvas.GetTop(CropFrame);
        margin.Left = Canvas.GetLeft(CropFrame);
        margin.Right = base.ActualWidth - CropFrame.Width - margin.Left;
        margin.Bottom = base.ActualHeight - CropFrame.Height - margin.Top;
        Ellipse ellipse = sender as Ellipse;
        HorizontalEdge horEdge = HorizontalEdge.None;
        VerticalEdge vertEdge = VerticalEdge.None;
        if (ellipse.VerticalAlignment == VerticalAlignment.Top)
        {
            vertEdge = VerticalEdge.Top;
            margin.Top = position.Y;
        }
        else if (ellipse.VerticalAlignment == VerticalAlignment.Bottom)
        {
            vertEdge = VerticalEdge.Bottom;
            margin.Bottom = root.ActualHeight - position.Y;
        }
        if (ellipse.HorizontalAlignment == HorizontalAlignment.Left)
        {
            horEdge = HorizontalEdge.Left;
            margin.Left = position.X;
        }
        else if (ellipse.HorizontalAlignment == HorizontalAlignment.Right)
        {
            horEdge = HorizontalEdge.Right;
            margin.Right = root.ActualWidth - position.X;
        }
        ApplyCrop(margin, horEdge, vertEdge);
    }

    /// <summary>
    /// Converts overlay-pixel margins to source pixels, checks the minimum size, lets CropSettings
    /// apply its aspect ratio, then commits the crop and places the frame. Example: source
    /// 1920x1080 on root 960x540 is 2 source px per pixel, so margins L50 T25 R100 B50 become crop
    /// 100, 50, 200, 100, leaving a width of 1620.
    /// </summary>
    private void ApplyCrop(Thickness margin, HorizontalEdge horEdge, VerticalEdge vertEdge, bool resizeRect = true)
    {
        PreviewViewModel previewViewModel = DataContext as PreviewViewModel;
        if (previewViewModel == null || previewViewModel.CropSettings == null || root.ActualHeight == 0.0 || root.ActualWidth == 0.0)
        {
            return;
        }
        VideoCropVM cropSettings = previewViewModel.CropSettings;
        double sourcePerPixelY = cropSettings.SourceResolution.Vertical / root.ActualHeight;
        double sourcePerPixelX = cropSettings.SourceResolution.Horizontal / root.ActualWidth;
        CropRectD cropRect = new CropRectD
        {
            Left = margin.Left * sourcePerPixelX,
            Top = margin.Top * sourcePerPixelY,
            Right = margin.Right * sourcePerPixelX,
            Bottom = margin.Bottom * sourcePerPixelY
        };
        bool widthFits = cropSettings.SourceResolution.Horizontal - cropRect.Left - cropRect.Right >= _cropWidthLimit;
        bool heightFits = (double)cropSettings.SourceResolution.Vertical - cropRect.Top - cropRect.Bottom >= _cropHeightLimit;
        // If neither axis keeps its minimum, the drag event is dropped and nothing changes.
        if (!widthFits && !heightFits)
        {
            return;
        }
        // If only one axis is too small, that axis takes the crop values already in CropSettings
        // while the other axis still follows the pointer. Example: dragging a corner past the
        // right edge's limit still moves the top or bottom.
        if (!widthFits)
        {
            cropRect.Left = cropSettings.Left;
            cropRect.Right = cropSettings.Right;
        }
        else if (!heightFits)
        {
            cropRect.Top = cropSettings.Top;
            cropRect.Bottom = cropSettings.Bottom;
        }
        // cropRect is passed by reference, so ApplyAspectRatio may rewrite it. The edges tell it
        // which sides are being dragged, and resizeRect=false comes from whole-frame moves.
        cropSettings.ApplyAspectRatio(ref cropRect, horEdge, vertEdge, resizeRect);
        // The frame's on-screen size comes from the margins, not from the ratio-adjusted cropRect.
        double left = Math.Max(0.0, margin.Left);
        double top = Math.Max(0.0, margin.Top);
        double width = control_root.ActualWidth - left - margin.Right;
        double height = control_root.ActualHeight - top - margin.Bottom;
        // A zero or negative frame size leaves both CropSettings.Crop and the frame untouched.
        if (!(width <= 0.0) && !(height <= 0.0))
        {
            cropSettings.Crop = cropRect;
            if (cropRect.Left < 0.0)
            {
                width += cropRect.Left;
            }
            if (cropRect.Top < 0.0)
            {
                height += cropRect.Top;
            }
            Canvas.SetTop(CropFrame, top);
            Canvas.SetLeft(CropFrame, left);
            CropFrame.Width = width;
            CropFrame.Height = height;
        }
    }

    /// <summary>
    /// Press on the rotation handle. It records the press point, and with multi-selection it
    /// narrows to this item, or returns if the sender carries no item. _isMoving becomes true only
    /// when this press lands somewhere other than the previously stored point, and Rotate_MouseMove
    /// does nothing until it is true.
    /// </summary>
    private void RopeElement_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        Point startPoint = _startPoint;
        _startPoint = e.GetPosition(root);
        PreviewViewModel previewViewModel = DataContext as PreviewViewModel;
        ItemPreviewViewModel itemPreviewViewModel = (sender as FrameworkElement).DataContext as ItemPreviewViewModel;
        if (previewViewModel != null && previewViewModel.IsEffectMultiSelect())
        {
            if (itemPreviewViewModel != null)
            {
                previewViewModel.SelectOne(itemPreviewViewModel);
            }
            else
            {
                return;
            }
        }
        // An item in the Open state is closed first, so the rotation drag acts on a closed item.
        if (itemPreviewViewModel.CurrentStatus == EditStatus.Open)
        {
            itemPreviewViewModel.CurrentStatus = EditStatus.Close;
        }
        _isMoving = _startPoint.X != startPoint.X || !(startPoint.Y == _startPoint.Y);
        (sender as FrameworkElement).CaptureMouse();
        itemPreviewViewModel?.History.Start("PreivewItem Rotation", EditingViewSolution.OnTimelineChanged, true);
    }

    /// <summary>
    /// Press on a draggable element. It cancels text editing, leaves only this item selected, and
    /// opens a History transaction on the item, or on the editing view's own history when the
    /// sender carries no item.
    /// </summary>
    private void Element_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        Point startPoint = _startPoint;
        _startPoint = e.GetPosition(root);
        _isMoving = _startPoint.X != startPoint.X || !(startPoint.Y == _startPoint.Y);
        (sender as FrameworkElement).CaptureMouse();
        if (DataContext is PreviewViewModel previewViewModel)
        {
            previewViewModel.CancelTextEditingProcessing();
            if ((sender as FrameworkElement).DataContext is ItemPreviewViewModel itemPreviewViewModel)
            {
                previewViewModel.UnSelectAllButThis(itemPreviewViewModel);
                itemPreviewViewModel.History.Start("PreivewItem Position", EditingViewSolution.OnTimelineChanged);
            }
            else
            {
                EditingViewSolution.Current.History.Start("Tracker Rect Position", EditingViewSolution.OnTimelineChanged);
            }
        }
        // Marking the event handled stops the press from bubbling to the outer handlers.
        e.Handled = true;
    }

    /// <summary>
    /// Ends any drag: it releases capture, resets the drag fields, and commits the History opened
    /// on press. An item still in the Open state is not committed.
    /// </summary>
    private void Element_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
        (sender as FrameworkElement).ReleaseMouseCapture();
        _isMoving = false;
        _moveStatus = -1;
        _movedirection = 1.0;
        if ((sender as FrameworkElement).DataContext is ItemPreviewViewModel itemPreviewViewModel)
        {
            if (itemPreviewViewModel.CurrentStatus != EditStatus.Open)
            {
                itemPreviewViewModel.History.Commit();
            }
        }
        else
        {
            EditingViewSolution.Current.History.Commit();
        }
    }

    /// <summary>
    /// Drag branch for an item frame, taken when the button is held and _isMoving is set. Otherwise
    /// the method falls through to the hover branch at the end, which only picks cursors. Dragging
    /// needs a laid-out root, crop settings, an enabled seek slider and an item not in the Open
    /// state.
    /// </summary>
    private void ItemCropFrame_MouseMove(object sender, MouseEventArgs e)
    {
        if (e.LeftButton == MouseButtonState.Pressed && _isMoving)
        {
            if (!(sender is Grid grid))
            {
                return;
            }
            PreviewViewModel previewViewModel = DataContext as PreviewViewModel;
            if (previewViewModel == null || previewViewModel.CropSettings == null || root.ActualHeight == 0.0 || root.ActualWidth == 0.0 || !previewViewModel.IsSeekSliderEnable)
            {
                return;
            }
            _ = ItemsGroup.Items;
            if (!(grid.DataContext is ItemPreviewViewModel itemPreviewViewModel))
            {
                return;
            }
            if (itemPreviewViewModel.CurrentStatus == EditStatus.Open)
            {
                return;
            }
            bool isTextEffect = false;
            if (itemPreviewViewModel != null)
            {
                isTextEffect = itemPreviewViewModel.IsTextEffect();
                _ = itemPreviewViewModel.CurrentStatus;
            }
            double rotationValue = itemPreviewViewModel.RotationValue;
            double angleTolerance = 20.0;
            // The first drag event picks the mode from where the pointer sits in the grid, using
            // 10-pixel bands checked in order: left, top, right, bottom, then interior. Example:
            // in a grid 200 wide, X=195 selects width scaling with _flipPos=1. A top-left corner
            // counts as the left band. Text effects always move.
            if (_isMoving && _moveStatus == -1 && sender is Grid grid2)
            {
                double directionSign = 1.0;
                // Rotations in (90, 270] turn the item upside down, so the sign of an unrotated
                // delta is inverted.
                if (rotationValue > 90.0 && rotationValue <= 270.0)
                {
                    directionSign = -1.0;
                }
                Point position = e.GetPosition(grid2);
                if (position.X <= 10.0)
                {
                    _moveStatus = 1;
                    _movedirection = -1.0;
                    _flipPos = -1.0;
                }
                else if (position.Y <= 10.0)
                {
                    _movedirection = -1.0;
                    _moveStatus = 2;
                    _flipPos = -1.0;
                }
                else if (position.X >= grid2.ActualWidth - 10.0)
                {
                    _moveStatus = 1;
                    _flipPos = 1.0;
                }
                else if (position.Y >= grid2.ActualHeight - 10.0)
                {
                    _moveStatus = 2;
                    _flipPos = 1.0;
                }
                else if (position.Y > 0.0 && position.Y < grid2.ActualHeight && position.X < grid2.ActualWidth && position.X > 0.0)
                {
                    _moveStatus = 0;
                }
                // If no band matched, _moveStatus stays -1, and the decision is tried again on the
                // next event.
                _movedirection *= directionSign;
                if (isTextEffect)
                {
                    _moveStatus = 0;
                }
            }
            // Move mode. The pointer delta is normalized to root size, and the room is the
            // distance from the frame's center to each window edge as a fraction. Example: window
            // 800 and frame at left 200, width 400 give leftRoom = rightRoom = 0.5.
            if (_moveStatus == 0)
            {
                Point currentPoint = e.GetPosition(root);
                double deltaX = currentPoint.X - _startPoint.X;
                double deltaY = currentPoint.Y - _startPoint.Y;
                double offsetX = deltaX * 1.0 / root.ActualWidth;
                double offsetY = deltaY * 1.0 / root.ActualHeight;
                Thickness margin = CropFrame.Margin;
                margin.Top = Canvas.GetTop(CropFrame) + CropFrame.Height / 2.0;
                margin.Left = Canvas.GetLeft(CropFrame) + CropFrame.Width / 2.0;
                margin.Right = base.ActualWidth - CropFrame.Width / 2.0 - Canvas.GetLeft(CropFrame);
                margin.Bottom = base.ActualHeight - CropFrame.Height / 2.0 - Canvas.GetTop(CropFrame);
                double leftRoom = margin.Left / base.ActualWidth;
                double topRoom = margin.Top / base.ActualHeight;
                double rightRoom = margin.Right / base.ActualWidth;
                double bottomRoom = margin.Bottom / base.ActualHeight;
                // Only the item under the pointer is checked. When it would leave the room it is
                // pinned to the limit and the event ends there: other selected items do not move
                // and _startPoint does not advance, so the delta keeps growing until the pointer
                // comes back.
                if (itemPreviewViewModel.PositionValueX + offsetX < 0.0 - leftRoom)
                {
                    itemPreviewViewModel.PositionValueX = 0.0 - leftRoom;
                    return;
                }
                if (itemPreviewViewModel.PositionValueX + offsetX > rightRoom)
                {
                    itemPreviewViewModel.PositionValueX = rightRoom;
                    return;
                }
                if (itemPreviewViewModel.PositionValueY + offsetY < 0.0 - topRoom)
                {
                    itemPreviewViewModel.PositionValueY = 0.0 - topRoom;
                    return;
                }
                if (itemPreviewViewModel.PositionValueY + offsetY > bottomRoom)
                {
                    itemPreviewViewModel.PositionValueY = bottomRoom;
                    return;
                }
                // Every selected item moves by the same normalized offset. Advancing _startPoint
                // afterwards keeps the next delta incremental.
                previewViewModel.MoveAllSelectedEffect(offsetX, offsetY);
                _startPoint.X += deltaX;
                _startPoint.Y += deltaY;
                return;
            }
            // Width scaling. Near 90 degrees (70 to 110) the on-screen width runs vertically, so
            // the Y delta is used. Near 270 or -90 the Y delta is used with its sign inverted. At
            // other angles the X delta is used, signed by _movedirection.
            if (_moveStatus == 1)
            {
                if (itemPreviewViewModel.IsTextEffect())
                {
                    return;
                }
                Point previousPoint = _startPoint;
                _startPoint = e.GetPosition(root);
                double deltaX = _startPoint.X - previousPoint.X;
                double deltaY = _startPoint.Y - previousPoint.Y;
                if (rotationValue >= 90.0 - angleTolerance && rotationValue <= 90.0 + angleTolerance)
                {
                    SetItemScale(deltaY * _flipPos, 0.0, itemPreviewViewModel);
                }
                else if ((rotationValue >= 270.0 - angleTolerance && rotationValue <= 270.0 + angleTolerance) || (rotationValue >= -90.0 - angleTolerance && rotationValue <= -90.0 + angleTolerance))
                {
                    SetItemScale(0.0 - deltaY * _flipPos, 0.0, itemPreviewViewModel);
                }
                else
                {
                    SetItemScale(deltaX * _movedirection, 0.0, itemPreviewViewModel);
                }
            }
            else
            {
                // Height scaling, mirroring the width case with X and Y swapped. Text effects
                // never scale.
                if (_moveStatus != 2 || itemPreviewViewModel.IsTextEffect())
                {
                    return;
                }
                Point previousPoint = _startPoint;
                _startPoint = e.GetPosition(root);
                double deltaX = _startPoint.X - previousPoint.X;
                double deltaY = _startPoint.Y - previousPoint.Y;
                if (rotationValue >= 90.0 - angleTolerance && rotationValue <= 90.0 + angleTolerance)
                {
                    SetItemScale(0.0, 0.0 - deltaX * _flipPos, itemPreviewViewModel);
                }
                else if ((rotationValue >= 270.0 - angleTolerance && rotationValue <= 270.0 + angleTolerance) || (rotationValue >= -90.0 - angleTolerance && rotationValue <= -90.0 + angleTolerance))
                {
                    SetItemScale(0.0, deltaX * _flipPos, itemPreviewViewModel);
                }
                else
                {
                    SetItemScale(0.0, deltaY * _movedirection, itemPreviewViewModel);
                }
            }
            return;
        }
        // Hover branch: the cursor follows the band under the pointer, turned to match the item's
        // rotation. _flipPos is also updated here for the next press.
        if (sender is Grid grid3)
        {
            bool isTextEffect = false;
            ItemPreviewViewModel itemPreviewViewModel = (sender as FrameworkElement).DataContext as ItemPreviewViewModel;
            if (itemPreviewViewModel != null)
            {
                isTextEffect = itemPreviewViewModel.IsTextEffect();
            }
            Point position = e.GetPosition(grid3);
            double rotationValue = itemPreviewViewModel.RotationValue;
            if (isTextEffect)
            {
                grid3.Cursor = Cursors.SizeAll;
            }
            else if (position.X <= 10.0)
            {
                _flipPos = -1.0;
                grid3.Cursor = ConvertCropItemCursor(rotationValue, Cursors.SizeWE, Cursors.SizeNWSE, Cursors.SizeNS, Cursors.SizeNESW);
            }
            else if (position.Y <= 10.0)
            {
                _flipPos = -1.0;
                grid3.Cursor = ConvertCropItemCursor(rotationValue, Cursors.SizeNS, Cursors.SizeNESW, Cursors.SizeWE, Cursors.SizeNWSE);
            }
            else if (position.X < grid3.ActualWidth && position.X >= grid3.ActualWidth - 10.0)
            {
                _flipPos = 1.0;
                grid3.Cursor = ConvertCropItemCursor(rotationValue, Cursors.SizeWE, Cursors.SizeNWSE, Cursors.SizeNS, Cursors.SizeNESW);
            }
            else if (position.Y < grid3.ActualHeight && position.Y >= grid3.ActualHeight - 10.0)
            {
                _flipPos = 1.0;
                grid3.Cursor = ConvertCropItemCursor(rotationValue, Cursors.SizeNS, Cursors.SizeNESW, Cursors.SizeWE, Cursors.SizeNWSE);
            }
            else if (position.Y > 0.0 && position.Y < grid3.ActualHeight && position.X < grid3.ActualWidth && position.X > 0.0)
            {
                grid3.Cursor = Cursors.SizeAll;
            }
        }
        e.Handled = true;
    }

    /// <summary>
    /// Picks one of four resize cursors from the rotation angle, using 20-degree bands around each
    /// multiple of 45. Opposite angles share a cursor. Example: 100 gives pos90, 45 gives pos45,
    /// 200 gives pos0. Angles outside every band, such as 350 or -120, keep pos0.
    /// </summary>
    private Cursor ConvertCropItemCursor(double angle, Cursor pos0, Cursor pos45, Cursor pos90, Cursor pos135)
    {
        Cursor cursor = pos0;
        double angleTolerance = 20.0;
        if (angle >= 0.0 - angleTolerance && angle <= 0.0 + angleTolerance)
        {
            cursor = pos0;
        }
        if (angle > 0.0 + angleTolerance && angle < 90.0 - angleTolerance)
        {
            cursor = pos45;
        }
        else if (angle >= 90.0 - angleTolerance && angle <= 90.0 + angleTolerance)
        {
            cursor = pos90;
        }
        else if (angle > 90.0 + angleTolerance && angle < 180.0 - angleTolerance)
        {
            cursor = pos135;
        }
        else if (angle >= 180.0 - angleTolerance && angle <= 180.0 + angleTolerance)
        {
            cursor = pos0;
        }
        else if (angle > 180.0 + angleTolerance && angle < 270.0 - angleTolerance)
        {
            cursor = pos45;
        }
        else if ((angle >= 270.0 - angleTolerance && angle <= 270.0 + angleTolerance) || (angle >= -90.0 - angleTolerance && angle <= -90.0 + angleTolerance))
        {
            cursor = pos90;
        }
        else if ((angle > -90.0 + angleTolerance && angle < 0.0 - angleTolerance) || (angle > 270.0 + angleTolerance && angle < 360.0 - angleTolerance))
        {
            cursor = pos135;
        }
        return cursor;
    }

    /// <summary>
    /// Moves the whole crop frame. All four margins shift by the pointer delta, top and left in one
    /// direction and bottom and right in the other, so the size is unchanged. Example: a delta of
    /// (10, -5) gives left+10, right-10, top-5, bottom+5. resizeRect is false so the aspect step
    /// does not resize.
    /// </summary>
    private void CropFrame_MouseMove(object sender, MouseEventArgs e)
    {
        if (e.LeftButton != MouseButtonState.Pressed || !_isMoving || !(DataContext is PreviewViewModel previewViewModel) || previewViewModel.CropSettings == null || root.ActualHeight == 0.0 || root.ActualWidth == 0.0 || !previewViewModel.IsSeekSliderEnable || previewViewModel.IsTextEditingProcessing)
        {
            return;
        }
        Point position = e.GetPosition(root);
        Thickness margin = CropFrame.Margin;
        margin.Top = Canvas.GetTop(CropFrame);
        margin.Left = Canvas.GetLeft(CropFrame);
        margin.Right = base.ActualWidth - CropFrame.Width - margin.Left;
        margin.Bottom = base.ActualHeight - CropFrame.Height - margin.Top;
        margin.Top += position.Y - _startPoint.Y;
        margin.Bottom -= position.Y - _startPoint.Y;
        margin.Left += position.X - _startPoint.X;
        margin.Right -= position.X - _startPoint.X;
        _startPoint = position;
        ApplyCrop(margin, HorizontalEdge.None, VerticalEdge.None, resizeRect: false);
    }

    private void Frame_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
    {
    }

    /// <summary>
    /// Handling this event suppresses WPF's default boundary feedback, which would otherwise shift
    /// the window when a touch manipulation hits its limit.
    /// </summary>
    private void CropFrame_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
    {
        e.Handled = true;
    }

    /// <summary>
    /// Rotates the item toward the pointer around its on-screen center, which is the frame center
    /// plus the item's normalized offset scaled to root. 57.29577951308232 is 180/π, converting
    /// radians to degrees. After the +90 the result lies in (-90, 270]. Example: pointer straight
    /// below the center gives 0, left gives 90, above gives 180, right gives 270.
    /// </summary>
    private void Rotate_MouseMove(object sender, MouseEventArgs e)
    {
        if (e.LeftButton != MouseButtonState.Pressed || !_isMoving)
        {
            return;
        }
        PreviewViewModel previewViewModel = DataContext as PreviewViewModel;
        if (!(sender is FrameworkElement frameworkElement))
        {
            return;
        }
        if (previewViewModel == null || previewViewModel.CropSettings == null || root.ActualHeight == 0.0 || root.ActualWidth == 0.0 || !previewViewModel.IsSeekSliderEnable)
        {
            return;
        }
        _ = ItemsGroup.Items;
        ItemPreviewViewModel itemPreviewViewModel = frameworkElement.DataContext as ItemPreviewViewModel;
        Point position = e.GetPosition(root);
        Thickness margin = CropFrame.Margin;
        margin.Top = Canvas.GetTop(CropFrame);
        margin.Left = Canvas.GetLeft(CropFrame);
        double centerX = margin.Left + CropFrame.Width / 2.0 + itemPreviewViewModel.PositionValueX * root.ActualWidth;
        double angle = Math.Atan2(margin.Top + CropFrame.Height / 2.0 + itemPreviewViewModel.PositionValueY * root.ActualHeight - position.Y, centerX - position.X) * 57.29577951308232;
        angle += 90.0;
        itemPreviewViewModel.SetRoation(angle);
    }

    /// <summary>
    /// Signed angle in degrees from the end point to the start point around the center. Y is
    /// flipped so counterclockwise on screen counts as positive, and the result is wrapped into
    /// [-180, 180]. Example: center (0,0), start (1,0) and end (0,-1) give 0 - 90 = -90.
    /// </summary>
    private double CountAngle(Point center, Point start, Point end)
    {
        double endRadians = Math.Atan2(center.Y - end.Y, end.X - center.X);
        double degrees = (Math.Atan2(center.Y - start.Y, start.X - center.X) - endRadians) * 180.0 / Math.PI;
        if (degrees > 180.0)
        {
            degrees -= 360.0;
        }
        if (degrees < -180.0)
        {
            degrees += 360.0;
        }
        return degrees;
    }

    /// <summary>
    /// Point is a struct passed by value, so the caller's point is unchanged and a new value comes
    /// back. Example: θ=π/2 and (1,0) give about (0, 1).
    /// </summary>
    private Point RotatePoint(double theta, Point point)
    {
        double x = point.X;
        double y = point.Y;
        point.X = x * Math.Cos(theta) + y * Math.Sin(theta);
        point.Y = y * Math.Cos(theta) + x * Math.Sin(theta);
        return point;
    }

    /// <summary>
    /// Converts a length in source pixels to root pixels using the horizontal ratio only, and is
    /// used for heights too. Example: root 960 wide, source 1920, item 400 gives 200.
    /// </summary>
    private double EffectWidthToUI(double itemWidth)
    {
        double actualWidth = root.ActualWidth;
        double horizontal = (DataContext as PreviewViewModel).CropSettings.SourceResolution.Horizontal;
        return actualWidth * itemWidth / horizontal;
    }

    /// <summary>
    /// Turns a pointer delta into a scale change. The item's size, minus 20 padding, is halved and
    /// divided by the current scale, 10 is added back, and the result is converted to UI pixels.
    /// Example: ItemWidth 420 at scale 2 gives 400/2/2+10=110 source px, or 55 UI px at half
    /// resolution, so delX=11 adds 0.2 for a new scale of 2.2.
    /// </summary>
    private void SetItemScale(double delX, double delY, ItemPreviewViewModel currentItem, bool keepAspectRatio = false)
    {
        EffectWidthToUI(currentItem.ItemWidth - 20.0);
        EffectWidthToUI(currentItem.ItemHeight - 20.0);
        double scaleHorizontal = currentItem.ScaleHorizontal;
        double scaleVertical = currentItem.ScaleVertical;
        Thickness margin = CropFrame.Margin;
        margin.Top = Canvas.GetTop(CropFrame);
        margin.Left = Canvas.GetLeft(CropFrame);
        _ = margin.Left;
        _ = CropFrame.Width / 2.0;
        _ = currentItem.PositionValueX;
        _ = root.ActualWidth;
        _ = margin.Top;
        _ = CropFrame.Height / 2.0;
        _ = currentItem.PositionValueY;
        _ = root.ActualHeight;
        double halfWidth = EffectWidthToUI((currentItem.ItemWidth - 20.0) / 2.0 / scaleHorizontal + 10.0);
        double halfHeight = EffectWidthToUI((currentItem.ItemHeight - 20.0) / 2.0 / scaleVertical + 10.0);
        Point point = default(Point);
        point.X = Math.Cos(0.0 - currentItem.RotationValue / 180.0 * Math.PI);
        point.Y = Math.Sin(0.0 - currentItem.RotationValue / 180.0 * Math.PI);
        double horizontalFactor = 1.0;
        double verticalFactor = 1.0;
        double deltaScaleX = delX * horizontalFactor / halfWidth;
        double deltaScaleY = delY * verticalFactor / halfHeight;
        double newScaleX = deltaScaleX + scaleHorizontal;
        double newScaleY = deltaScaleY + scaleVertical;
        // With keepAspectRatio, the vertical scale follows the new horizontal scale in the old
        // ratio and delY is ignored.
        if (keepAspectRatio)
        {
            newScaleY = newScaleX * (scaleVertical / scaleHorizontal);
        }
        currentItem.SetScaleX(newScaleX);
        currentItem.SetScaleY(newScaleY);
    }

    /// <summary>
    /// Handles the corner scale handle. _startPoint and _isMoving are refreshed on every move,
    /// pressed or not, so here _isMoving just means the pointer moved since the last event. Scaling
    /// is uniform and driven by the X delta. It is skipped while several effects are selected or
    /// the item is Open.
    /// </summary>
    private void Scale_MouseMove(object sender, MouseEventArgs e)
    {
        PreviewViewModel previewViewModel = DataContext as PreviewViewModel;
        if (previewViewModel != null && previewViewModel.IsEffectMultiSelect())
        {
            return;
        }
        Point startPoint = _startPoint;
        _startPoint = e.GetPosition(root);
        _isMoving = _startPoint.X != startPoint.X || !(startPoint.Y == _startPoint.Y);
        if ((sender as Rectangle).Parent is FrameworkElement frameworkElement && frameworkElement.DataContext is ItemPreviewViewModel itemPreviewViewModel)
        {
            if (itemPreviewViewModel.CurrentStatus == EditStatus.Open)
            {
                return;
            }
            if (e.LeftButton == MouseButtonState.Pressed && _isMoving)
            {
                _ = (frameworkElement.Parent as Grid).Parent;
                if (previewViewModel == null || previewViewModel.CropSettings == null || root.ActualHeight == 0.0 || root.ActualWidth == 0.0 || !previewViewModel.IsSeekSliderEnable)
                {
                    return;
                }
                _ = ItemsGroup.Items;
                e.GetPosition(root);
                double delX = _startPoint.X - startPoint.X;
                double delY = _startPoint.Y - startPoint.Y;
                SetItemScale(delX, delY, itemPreviewViewModel, keepAspectRatio: true);
            }
        }
    }

    /// <summary>
    /// The remove button sits inside the item's element, so the item is taken from the parent's
    /// DataContext.
    /// </summary>
    private void Remove_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        if ((sender as FrameworkElement).Parent is FrameworkElement frameworkElement)
        {
            ItemPreviewViewModel item = frameworkElement.DataContext as ItemPreviewViewModel;
            RemoveEffectItem(item);
        }
    }

    /// <summary>
    /// With multi-selection, this item becomes the only selected one before removal. It is
    /// remembered for UndoRemove, replacing any earlier one.
    /// </summary>
    public void RemoveEffectItem(ItemPreviewViewModel item)
    {
        if (DataContext is PreviewViewModel previewViewModel)
        {
            if (previewViewModel.IsEffectMultiSelect())
            {
                previewViewModel.SelectOne(item);
            }
            _removeItem = item;
            previewViewModel.RemovePreviewEffectItem(item);
        }
    }

    /// <summary>
    /// Clones the item into the center of the preview, wrapped in a History transaction on the
    /// source item so it can be undone as one step.
    /// </summary>
    private void AddOne_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        PreviewViewModel previewViewModel = DataContext as PreviewViewModel;
        if ((sender as FrameworkElement).Parent is FrameworkElement frameworkElement)
        {
            ItemPreviewViewModel currentItem = frameworkElement.DataContext as ItemPreviewViewModel;
            if (previewViewModel != null && currentItem != null)
            {
                currentItem.History.Start("Clone effect", EditingViewSolution.OnTimelineChanged);
                previewViewModel.ClonePreviewEffectItem(currentItem, PreviewViewModel.PasteEffectOption.KeepInCenter, 0.0, 0.0);
                currentItem.History.Commit();
            }
        }
    }

    /// <summary>
    /// Copy is blocked during multi-selection. The target is the MenuItem's own item, then the item
    /// stored when the context menu opened (cleared after use), and otherwise InternalCopyEffect
    /// with null.
    /// </summary>
    private void CopyItem_Click(object sender, RoutedEventArgs e)
    {
        PreviewViewModel previewViewModel = DataContext as PreviewViewModel;
        if (previewViewModel != null && previewViewModel.IsEffectMultiSelect())
        {
            return;
        }
        if (sender is MenuItem menuItem)
        {
            ItemPreviewViewModel itemPreviewViewModel = menuItem.DataContext as ItemPreviewViewModel;
            if (itemPreviewViewModel == null)
            {
                if (_menuItem != null)
                {
                    CopyLastItem(_menuItem);
                    _menuItem = null;
                }
                else
                {
                    previewViewModel.InternalCopyEffect(null);
                }
            }
            else
            {
                CopyLastItem(itemPreviewViewModel);
            }
        }
    }

    public void CopyLastItem(ItemPreviewViewModel currentItem)
    {
        if (DataContext is PreviewViewModel previewViewModel)
        {
            previewViewModel.CopyEffect(currentItem);
        }
    }

    /// <summary>
    /// Pastes the copied effect with the given option and zero offsets, centered by default.
    /// </summary>
    public void PasteLastItem(PreviewViewModel.PasteEffectOption option = PreviewViewModel.PasteEffectOption.KeepInCenter)
    {
        (DataContext as PreviewViewModel).PasteEffect(option, 0.0, 0.0);
    }

    /// <summary>
    /// Uses the screen position captured at right-click as the custom paste point.
    /// </summary>
    private void PasteItem_Click(object sender, RoutedEventArgs e)
    {
        if (DataContext is PreviewViewModel previewViewModel)
        {
            previewViewModel.PasteEffect(PreviewViewModel.PasteEffectOption.Custmize, _menuPoint.X, _menuPoint.Y);
        }
    }

    /// <summary>
    /// Same three-step fallback as CopyItem_Click: the element's own item, then the stored menu
    /// item, then the view model's current effect.
    /// </summary>
    private void TopmostItem_Click(object sender, RoutedEventArgs e)
    {
        if (sender is FrameworkElement frameworkElement)
        {
            PreviewViewModel previewViewModel = DataContext as PreviewViewModel;
            if (previewViewModel != null && previewViewModel.IsEffectMultiSelect())
            {
                return;
            }
            if (frameworkElement.DataContext is ItemPreviewViewModel itemPreviewViewModel)
            {
                itemPreviewViewModel.MoveEffectTop();
            }
            else if (_menuItem != null)
            {
                _menuItem.MoveEffectTop();
                _menuItem = null;
            }
            else
            {
                previewViewModel?.TopCurrentEffect();
            }
        }
    }

    /// <summary>
    /// Mirror of TopmostItem_Click that sends the effect to the back.
    /// </summary>
    private void BackmostItem_Click(object sender, RoutedEventArgs e)
    {
        if (sender is FrameworkElement frameworkElement)
        {
            PreviewViewModel previewViewModel = DataContext as PreviewViewModel;
            if (previewViewModel != null && previewViewModel.IsEffectMultiSelect())
            {
                return;
            }
            if (frameworkElement.DataContext is ItemPreviewViewModel itemPreviewViewModel)
            {
                itemPreviewViewModel.MoveEffectBottom();
            }
            else if (_menuItem != null)
            {
                _menuItem.MoveEffectBottom();
                _menuItem = null;
            }
            else
            {
                previewViewModel?.BottomCurrentEffect();
            }
        }
    }

    /// <summary>
    /// Press on an item frame. Ctrl toggles this item's selection. A plain click on an unselected
    /// item selects only it, and a click on an already selected item keeps the group, so a group
    /// drag still works. Text effects are closed.
    /// </summary>
    private void ItemCropFrame_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        PreviewViewModel previewViewModel = DataContext as PreviewViewModel;
        ItemPreviewViewModel itemPreviewViewModel = null;
        if (previewViewModel != null)
        {
            itemPreviewViewModel = (sender as FrameworkElement).DataContext as ItemPreviewViewModel;
            if (itemPreviewViewModel != null)
            {
                if (Keyboard.IsKeyDown(System.Windows.Input.Key.LeftCtrl) || Keyboard.IsKeyDown(System.Windows.Input.Key.RightCtrl))
                {
                    bool isSelected = itemPreviewViewModel.IsSelected;
                    itemPreviewViewModel.IsSelected = !isSelected;
                }
                else if (!itemPreviewViewModel.IsSelected)
                {
                    previewViewModel.UnSelectAllButThis(itemPreviewViewModel);
                }
                if (itemPreviewViewModel != null && itemPreviewViewModel.IsTextEffect())
                {
                    itemPreviewViewModel.CurrentStatus = EditStatus.Close;
                }
            }
        }
        previewViewModel.UpdateTextProperty();
        _startPoint = e.GetPosition(root);
        // Unlike the other press handlers, this one starts the drag without checking whether the
        // pointer moved.
        _isMoving = true;
        (sender as FrameworkElement).CaptureMouse();
        // Taking focus lets the window's KeyDown shortcuts reach Tracker_ShortCutKey after a click
        // on an item.
        Focus();
        itemPreviewViewModel?.History.Start("PreivewItem Position", EditingViewSolution.OnTimelineChanged, true);
        e.Handled = true;
    }

    /// <summary>
    /// Highlights the four corner dots of the item element orange and sets an initial cursor from
    /// the 10-pixel bands. Rotation is not considered until ItemCropFrame_MouseMove runs.
    /// </summary>
    private void ItemCropFrame_MouseEnter(object sender, MouseEventArgs e)
    {
        if ((sender as FrameworkElement).Parent is FrameworkElement frameworkElement)
        {
            if (frameworkElement.FindChildByName("TopLeftCorner") is Ellipse ellipse)
            {
                ellipse.Fill = Brushes.Orange;
            }
            ellipse = frameworkElement.FindChildByName("TopRightCorner") as Ellipse;
            if (ellipse != null)
            {
                ellipse.Fill = Brushes.Orange;
            }
            ellipse = frameworkElement.FindChildByName("BottomLeftCorner") as Ellipse;
            if (ellipse != null)
            {
                ellipse.Fill = Brushes.Orange;
            }
            ellipse = frameworkElement.FindChildByName("BottomRightCorner") as Ellipse;
            if (ellipse != null)
            {
                ellipse.Fill = Brushes.Orange;
            }
        }
        if (sender is Grid grid)
        {
            Point point = e.GetPosition(grid);
            if (point.X <= 10.0)
            {
                grid.Cursor = Cursors.SizeWE;
            }
            else if (point.Y <= 10.0)
            {
                grid.Cursor = Cursors.SizeNS;
            }
            else if (point.X < grid.ActualWidth && point.X >= grid.ActualWidth - 10.0)
            {
                grid.Cursor = Cursors.SizeWE;
            }
            else if (point.Y < grid.ActualHeight && point.Y >= grid.ActualHeight - 10.0)
            {
                grid.Cursor = Cursors.SizeNS;
            }
            else if (point.Y > 0.0 && point.Y < grid.ActualHeight && point.X < grid.ActualWidth && point.X > 0.0)
            {
                grid.Cursor = Cursors.SizeNWSE;
            }
        }
        e.Handled = true;
    }

    /// <summary>
    /// Restores the four corner dots to white when the pointer leaves.
    /// </summary>
    private void ItemCropFrame_MouseLeave(object sender, MouseEventArgs e)
    {
        if ((sender as FrameworkElement).Parent is FrameworkElement frameworkElement)
        {
            if (frameworkElement.FindChildByName("TopLeftCorner") is Ellipse ellipse)
            {
                ellipse.Fill = Brushes.White;
            }
            ellipse = frameworkElement.FindChildByName("TopRightCorner") as Ellipse;
            if (ellipse != null)
            {
                ellipse.Fill = Brushes.White;
            }
            ellipse = frameworkElement.FindChildByName("BottomLeftCorner") as Ellipse;
            if (ellipse != null)
            {
                ellipse.Fill = Brushes.White;
            }
            ellipse = frameworkElement.FindChildByName("BottomRightCorner") as Ellipse;
            if (ellipse != null)
            {
                ellipse.Fill = Brushes.White;
            }
        }
        e.Handled = true;
    }

    /// <summary>
    /// Narrows multi-selection to this item and records the screen point for pasting. It then
    /// toggles the element's context menu, but forces it closed when the view model reports no
    /// tracked object at the current time.
    /// </summary>
    private void ItemCropFrame_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
    {
        FrameworkElement frameworkElement = sender as FrameworkElement;
        PreviewViewModel previewViewModel = DataContext as PreviewViewModel;
        if (previewViewModel != null && previewViewModel.IsEffectMultiSelect() && (sender as FrameworkElement).DataContext is ItemPreviewViewModel itemPreviewViewModel)
        {
            previewViewModel.SelectOne(itemPreviewViewModel);
        }
        _menuPoint = new Point(System.Windows.Forms.Control.MousePosition.X, System.Windows.Forms.Control.MousePosition.Y);
        if (frameworkElement != null && frameworkElement.ContextMenu != null)
        {
            bool isOpen = frameworkElement.ContextMenu.IsOpen;
            isOpen = !isOpen;
            if (previewViewModel != null && !previewViewModel.HasTrackeObjectAtCurrentTime)
            {
                isOpen = false;
            }
            frameworkElement.ContextMenu.IsOpen = isOpen;
        }
    }

    /// <summary>
    /// A press outside any item ends text editing.
    /// </summary>
    private void outside_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        if (DataContext is PreviewViewModel previewViewModel)
        {
            previewViewModel.ExitTextEdit();
        }
    }

    /// <summary>
    /// Accepts only drops that do not come from Windows Explorer and whose data is a string array
    /// with an existing file first. That file becomes a clip-art item at the drop point inside one
    /// History step, and the preview is then cleared.
    /// </summary>
    private void control_root_Drop(object sender, DragEventArgs e)
    {
        if (!DragDropHelper.IsFromWindowsExplorer(e) && e.Data.GetData(typeof(string[])) is string[] files && System.IO.File.Exists(files[0]))
        {
            Mouse.GetPosition(sender as IInputElement);
            EditingViewSolution.Current.History.Start("Add clip art", EditingViewSolution.OnTimelineChanged);
            (DataContext as PreviewViewModel).CreateNewClipArtItem(files[0], PreviewViewModel.PasteEffectOption.DropPlace);
            EditingViewSolution.Current.History.Commit();
            CleanAdornRect();
        }
    }

    /// <summary>
    /// Only records the screen position for a later paste at the pointer.
    /// </summary>
    private void ItemCropFrame_RightMouseDown(object sender, MouseButtonEventArgs e)
    {
        _menuPoint = new Point(System.Windows.Forms.Control.MousePosition.X, System.Windows.Forms.Control.MousePosition.Y);
    }

    /// <summary>
    /// The preview image path is taken from index 1 of the dragged string array. Its first load is
    /// queued through the dispatcher, so several events can queue loads before _createOnce is set.
    /// DrawAdornRect checks _createOnce again, so only the first of them loads the image.
    /// </summary>
    private void control_root_DragOver(object sender, DragEventArgs e)
    {
        Point pos = e.GetPosition(root);
        if (!DragDropHelper.IsFromWindowsExplorer(e))
        {
            if (!_createOnce)
            {
                if (e.Data.GetData(typeof(string[])) is string[] clipartUrl && System.IO.File.Exists(clipartUrl[1]))
                {
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(delegate
                    {
                        DrawAdornRect(pos, clipartUrl[1]);
                    }));
                }
            }
            else
            {
                DrawAdornRect(pos);
            }
        }
    }

    /// <summary>
    /// Resets the preview for the next drag and drops the image reference.
    /// </summary>
    public void CleanAdornRect()
    {
        _createOnce = false;
        AdornRect.Visibility = Visibility.Hidden;
        (AdornRect.FindChildByName("image") as System.Windows.Controls.Image).Source = null;
    }

    /// <summary>
    /// The first call with a uri loads the image and sizes the preview but does not position it;
    /// later calls only position it. OnLoad caching reads the whole image into memory during
    /// EndInit. Example: a 200x100 image with root at half the source width gives a preview of
    /// 110x60.
    /// </summary>
    public void DrawAdornRect(Point pos, string uri = null)
    {
        if (!_createOnce && uri != null)
        {
            BitmapImage bitmapImage = new BitmapImage();
            bitmapImage.BeginInit();
            bitmapImage.UriSource = new Uri(uri);
            bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
            bitmapImage.EndInit();
            PreviewViewModel previewViewModel = DataContext as PreviewViewModel;
            _ = previewViewModel.CropSettings.SourceResolution.Horizontal;
            _ = previewViewModel.CropSettings.SourceResolution.Vertical;
            double width = bitmapImage.Width;
            double height = bitmapImage.Height;
            double scale = 1.0;
            double adornWidth = EffectWidthToUI(width * scale + 20.0);
            double adornHeight = EffectWidthToUI(height * scale + 20.0);
            AdornRect.Width = adornWidth;
            AdornRect.Height = adornHeight;
            (AdornRect.FindChildByName("image") as System.Windows.Controls.Image).Source = bitmapImage;
            AdornRect.Visibility = Visibility.Visible;
            _createOnce = true;
        }
        else
        {
            Canvas.SetLeft(AdornRect, pos.X);
            Canvas.SetTop(AdornRect, pos.Y);
        }
    }

    /// <summary>
    /// Leaving the drop area hides the preview and resets _createOnce for the next drag.
    /// </summary>
    private void control_root_DragLeave(object sender, DragEventArgs e)
    {
        CleanAdornRect();
    }

    /// <summary>
    /// Clicking a text item that is not yet selected makes it the only selected item.
    /// </summary>
    private void textGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        if (DataContext is PreviewViewModel previewViewModel && (sender as FrameworkElement).DataContext is ItemPreviewViewModel itemPreviewViewModel && !itemPreviewViewModel.IsSelected)
        {
            previewViewModel.UnSelectAllButThis(itemPreviewViewModel);
        }
    }

    /// <summary>
    /// Capture can be lost without a button-up, for example when focus changes. Resetting the mode
    /// here makes the next drag choose its mode again. The History transaction is left open.
    /// </summary>
    private void Grid_LostMouseCapture(object sender, MouseEventArgs e)
    {
        _moveStatus = -1;
        _movedirection = 1.0;
    }

    /// <summary>
    /// The second menu entry is enabled only while copying is allowed. The menu opens only when an
    /// object is tracked at the current time, and the clicked item is stored so later menu clicks
    /// can fall back to it.
    /// </summary>
    private void ContextMenu_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
    {
        MenuItem menuItem = ((sender as FrameworkElement).ContextMenu.Items.GetItemAt(1) as MenuItem);
        PreviewViewModel previewViewModel = DataContext as PreviewViewModel;
        (sender as FrameworkElement).ContextMenu.IsOpen = previewViewModel.HasTrackeObjectAtCurrentTime;
        if (previewViewModel != null)
        {
            menuItem.IsEnabled = previewViewModel.IsCopyEffectEnabled;
        }
        if ((sender as FrameworkElement).DataContext is ItemPreviewViewModel itemPreviewViewModel)
        {
            _menuItem = itemPreviewViewModel;
            if (previewViewModel != null && previewViewModel.IsEffectMultiSelect())
            {
                previewViewModel.SelectOne(itemPreviewViewModel);
            }
        }
    }
}
