/*
 * A transparent overlay window over the preview turns mouse clicks into area tags and routes
 * keyboard shortcuts to the editor. SegmentOverlayStateControl builds a SegmentOverlayControl
 * window that shares its DataContext. Left and right clicks on the window root add area tags
 * through the PreviewViewModel, and a left click on an existing tag removes that tag. KeyDown
 * first drops keys while a TextBox has focus or the left button is held. While motion tracking it
 * also drops every key except Return and Escape, then maps the rest onto playback, tracker shape,
 * track selection, project, undo and redo actions reached through the static EditingViewSolution.
 */
using System;
using System.Windows;
using System.Windows.Input;
using SelleVan.Editing;
using EditingSolution = MotionTracker.EditingView.EditingViewSolution;

namespace MotionTracker.Controls
{
    /// <summary>
    /// Supplies the overlay window for the base holder and passes on its own DataContext, which the
    /// window's handlers cast to PreviewViewModel.
    /// </summary>
    public class SegmentOverlayStateControl : OverlayWindowHolder
    {
        private SegmentOverlayControl overlayControl;

         /// <summary>
         /// A new window is built on every call. Closing the previous one is left to the base
         /// class's Unloaded handler.
         /// </summary>
         protected override Window CreateOverlayWindow()
        {
            if (overlayControl != null)
            {
                overlayControl = null;
            }
            overlayControl = new SegmentOverlayControl(DataContext);
            return overlayControl;
        }
    }

    public partial class SegmentOverlayControl
    {
        public SegmentOverlayControl(object dataContext)
        {
            // The XAML elements must exist before the DataContext is set so their bindings resolve
            // against it.
            InitializeComponent();
            this.DataContext = dataContext;
            // Shortcuts are handled on this window so they work while the overlay has keyboard
            // focus.
            this.KeyDown += Tracker_ShortCutKey;
        }

        private void AreaTag_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Only elements whose DataContext is an AreaActionViewModel count as tags. Marking the
        /// click handled keeps ancestor mouse-down handlers from also adding a tag at the same
        /// point.
        /// </summary>
        private void AreaTag_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var editControl = sender as FrameworkElement;
            if (editControl != null)
            {
                var AAVM = editControl.DataContext as EditingUI.AreaActionViewModel;
                if (AAVM != null)
                {
                    (this.DataContext as EditingUI.PreviewViewModel).RemoveSegmentAreaTag(AAVM);
                    e.Handled = true;
                }
            }
        }

        private void control_root_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            // The point is taken relative to root. The final flag is false for a left click, while
            // the right-button handler passes true.
            Point point = e.GetPosition(root);
            (this.DataContext as EditingUI.PreviewViewModel).AddSegmentAreaTag(point.X, point.Y, false);
        }
        
    private void control_root_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A right click first leaves cutting mode on the timeline, then adds a tag with the
            // flag set to true.
            if (EditingSolution.Manager.CurrentTimeline.IsCutting)
            {
                EditingSolution.Manager.CurrentTimeline.IsCutting = false;
            }
            Point point = e.GetPosition(root);
            (this.DataContext as EditingUI.PreviewViewModel).AddSegmentAreaTag(point.X, point.Y,true);
        }
        private void Tracker_ShortCutKey(object sender, KeyEventArgs e)
        {
            try
            {
                // Keys typed into a text box are left alone so text entry isn't turned into
                // shortcuts.
                if (System.Windows.Input.Keyboard.FocusedElement is System.Windows.Controls.TextBox)
                {
                    return;
                }

                // Keys pressed during a left-button drag are ignored.
                if (Mouse.LeftButton == MouseButtonState.Pressed)  
                {
                    return; 
                }
                // While tracking, only Return and Escape get through, and both can stop tracking.
                if (EditingSolution.EditViewModel.CurrentTimeline.IsMotionTracking() && e.Key != System.Windows.Input.Key.Return && e.Key != System.Windows.Input.Key.Escape)
                {
                    return; 
                }
            }
            catch(Exception)
            {

            }

            // If any check above throws, the exception is dropped and the key still reaches this
            // switch.
            switch (e.Key)
            {
                // Escape always leaves cutting mode. It stops tracking if tracking is running;
                // otherwise it resets the tracker to free form with both shape flags cleared.
                case System.Windows.Input.Key.Escape:
                    if (EditingSolution.Manager.CurrentTimeline.IsCutting)
                    {
                        EditingSolution.Manager.CurrentTimeline.IsCutting = false;
                    }
                    if (EditingSolution.EditViewModel.CurrentTimeline.IsMotionTracking())
                    {
                        EditingSolution.EditViewModel.CurrentTimeline.StopTracking();
                    }
                    else
                    {
                        EditingSolution.EditViewModel.TrackerViewModel.CurrentTrackerShape = SelleVan.Common.TrackerShape.FreeForm;
                        EditingSolution.EditViewModel.TrackerViewModel.IsCircle = false;
                        EditingSolution.EditViewModel.TrackerViewModel.IsRectangle = false;
                    }
                    e.Handled = true;
                    break;
                // Space toggles between pause and play depending on the current playback state.
                case System.Windows.Input.Key.Space:

                    if (EditingSolution.PreivewView.MainPlayback.State == SelleVan.Common.PlaybackState.Running)
                    {
                        EditingSolution.PreivewView.MainPlayback.Pause();
                    }
                    else
                    {
                        EditingSolution.PreivewView.MainPlayback.Play();
                    }
                    e.Handled = true;
                    break;
                case System.Windows.Input.Key.R:
                    // Ctrl+R rotates the current effect item by 90 only while playback is not
                    // running. Plain R selects the rectangle tracker shape.
                    if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                    {
                        if (EditingSolution.PreivewView.MainPlayback.State != SelleVan.Common.PlaybackState.Running)
                        {
                            EditingSolution.PreivewView.ClockWiseEffectItem(90);
                        }
                    }
                    else
                    {
                         EditingSolution.EditViewModel.TrackerViewModel.CurrentTrackerShape = SelleVan.Common.TrackerShape.Rectangle;
                        EditingSolution.EditViewModel.TrackerViewModel.IsCircle = false;
                        EditingSolution.EditViewModel.TrackerViewModel.IsRectangle = true;
                    }
                    e.Handled = true;
                    break;
                case System.Windows.Input.Key.O:
                    // Ctrl+O starts loading a project, and plain O selects the circle tracker
                    // shape.
                    if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                    {
                        EditingUI.ProjectManager.Instance.LoadProjectAsync();
                    }
                    else
                    {
                        EditingSolution.EditViewModel.TrackerViewModel.CurrentTrackerShape = SelleVan.Common.TrackerShape.Circle;
                        EditingSolution.EditViewModel.TrackerViewModel.IsCircle = true;
                        EditingSolution.EditViewModel.TrackerViewModel.IsRectangle = false; 
                    }
                    e.Handled = true;
                    break;
                case System.Windows.Input.Key.Left:
                    // Left and Right differ only in the value passed to Seek.
                    EditingSolution.PreivewView.Seek(-240, false);
                    e.Handled = true;
                    break;
                case System.Windows.Input.Key.Right:
                    EditingSolution.PreivewView.Seek(-241, false);
                    e.Handled = true;
                    break;
                case System.Windows.Input.Key.Up: // 上一条track
                    // Walks the tracks while remembering the previous one, and moves the selection
                    // back one when it reaches the selected track. Example: with A, B, C and B
                    // selected, A becomes selected. Nothing changes if the first track is selected
                    // or none is.
                    var list_U = EditingSolution.EditViewModel.CurrentTimeline.GetAllTracks();
                    EditingUI.TrackViewModel temp_U = null;
                    foreach (var iter in list_U)
                    {
                        if (iter.IsSelected)
                        {
                            if (temp_U == null)
                            { break; }
                            iter.IsSelected = false;
                            temp_U.IsSelected = true;
                            break;
                        }
                        temp_U = iter;
                    }
                    e.Handled = true;
                    break;
                case System.Windows.Input.Key.Down: // 下一条track
                    // Once the selected track is found, the next iteration moves the selection
                    // onto the following track. Example: with A, B, C and B selected, C becomes
                    // selected. Nothing changes if the last track is selected or none is.
                    var list_D = EditingSolution.EditViewModel.CurrentTimeline.GetAllTracks();
                    EditingUI.TrackViewModel temp_D = null;
                    foreach (var iter in list_D)
                    {
                        if (temp_D != null)
                        {
                            temp_D.IsSelected = false;
                            iter.IsSelected = true;
                            break;
                        }
                        if (iter.IsSelected)
                        {
                            temp_D = iter;
                        }
                    }
                    e.Handled = true;
                    break;
                case System.Windows.Input.Key.Tab:
                    var list = EditingSolution.EditViewModel.CurrentTimeline.GetAllTracks();
                    int count = list.Count;
                    // With zero or one track the key is consumed without changing the selection.
                    if (count > 1)
                    {
                        // FindIndex returns -1 when no track is selected, and the first track is
                        // then selected.
                        int index = list.FindIndex(iter => iter.IsSelected);
                        //select next target
                        int nextIndex = (index + 1) % count;
                        // Example: with three tracks and the last one selected, index is 2 and
                        // nextIndex is (2 + 1) % 3 = 0, so the selection wraps to the first track.
                        if (index >= 0)
                        {
                            list[index].IsSelected = false;
                        }
                        list[nextIndex].IsSelected = true;
                    }
                    e.Handled = true;
                    break;
                    
                case System.Windows.Input.Key.Return:
                    {
                        // Ctrl+Return runs the effect step when playback is running, or when it is
                        // stopped and not tracking. When tracking while stopped it returns without
                        // marking the key handled.
                        if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                        {
                            if (!EditingSolution.EditViewModel.CurrentTimeline.IsMotionTracking() && EditingSolution.PreivewView.MainPlayback.State != SelleVan.Common.PlaybackState.Running)
                            {
                                (EditingSolution.PreivewView as EditingUI.PreviewViewModel).ToVOSEffectStep();
                            }
                            else if (EditingSolution.PreivewView.MainPlayback.State == SelleVan.Common.PlaybackState.Running)
                            {
                                (EditingSolution.PreivewView as EditingUI.PreviewViewModel).ToVOSEffectStep();
                            }
                            else
                            {
                                // Returning before e.Handled leaves the key free for other
                                // handlers.
                                return;
                            }
                        }
                        else
                        {
                            // Plain Return starts tracking from the current timeline time when
                            // idle and stopped. During playback it passes the key on unhandled.
                            // Otherwise, that is while tracking, it stops tracking.
                            if (!EditingSolution.EditViewModel.CurrentTimeline.IsMotionTracking() && EditingSolution.PreivewView.MainPlayback.State != SelleVan.Common.PlaybackState.Running)
                            {
                                SelleVan.Editing.EditingSolution.GetEvent<SelleVan.Movie.Interface.MotionTrackerChangedEvent>().Publish(new SelleVan.Movie.Interface.MotionTrackerChangedEventArgs(SelleVan.Movie.Interface.MotionTrackerStatus.Start, EditingSolution.EditViewModel.CurrentTimeline.CurrentTime));
                            }
                            else
                            {
                                if (EditingSolution.PreivewView.MainPlayback.State == SelleVan.Common.PlaybackState.Running)
                                {
                                    return;
                                }

                                EditingSolution.EditViewModel.CurrentTimeline.StopTracking();
                            }
                        }
                        e.Handled = true;
                        break;
                    }
                case System.Windows.Input.Key.N:
                    {
                        if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                        {
                            // Ctrl+N adds a track; plain N is consumed with no action.
                            EditingUI.TimelineCommands.AddTrackCommand.Execute(null);
                        }
                        e.Handled = true;
                        break;
                    }

                case System.Windows.Input.Key.A:
                    var trackVM = EditingSolution.EditViewModel?.TrackerViewModel;
                    // A switches the tracker to adding areas only when the tracker is idle, but
                    // the key is consumed either way.
                    if (trackVM != null && trackVM.IsIdle) 
                    {
                        trackVM.TrackAreaAction = EditingUI.TrackAreaAction.AddArea;
                    }
                    e.Handled = true;
                    break;
                case System.Windows.Input.Key.S:
                    {
                        // Ctrl+Shift+S saves the project under a new name, Ctrl+S saves it, and
                        // plain S switches an idle tracker to removing areas.
                        if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                        {
                            if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                            {
                                EditingUI.ProjectManager.Instance.SaveAsProjectAsync();
                            }
                            else
                            {
                                EditingUI.ProjectManager.Instance.SaveProjectAsync(true);
                            }
                        }
                        else
                        {
                            var trackVM2 = EditingSolution.EditViewModel?.TrackerViewModel;
                            if (trackVM2 != null && trackVM2.IsIdle)
                            {
                                trackVM2.TrackAreaAction = EditingUI.TrackAreaAction.RemoveArea;
                                e.Handled = true;
                            }
                        }
                        e.Handled = true;
                        break;
                    }

                case System.Windows.Input.Key.Y:
                    {
                        if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                        {
                            // Ctrl+Y redoes; plain Y is consumed with no action.
                            EditingUI.PageToolBarCommands.RedoCommand.Execute(null);
                        }
                        e.Handled = true;
                        break;
                    }
                case System.Windows.Input.Key.L:
                    {
                        if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                        {
                            (EditingSolution.PreivewView as EditingUI.PreviewViewModel).FinalizeVOSObject();
                        }
                        e.Handled = true;
                        break;
                    }
                case System.Windows.Input.Key.OemPeriod:
                    // Period jumps to the last frame and comma jumps to the first frame.
                    EditingUI.PreviewCommands.JumpToLastFrameCommand.Execute(null);
                    e.Handled = true;
                    break;
                case System.Windows.Input.Key.OemComma:
                    EditingUI.PreviewCommands.JumpToFirstFrameCommand.Execute(null);
                    e.Handled = true;
                    break;
                case System.Windows.Input.Key.Z:
                    {
                        if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                        {
                            // Ctrl+Z undoes; plain Z is consumed with no action.
                            EditingUI.PageToolBarCommands.UndoCommand.Execute(null);
                        }
                        e.Handled = true;
                        break;
                    }
                case System.Windows.Input.Key.Delete:
                    {
                        // Only Ctrl+Delete is consumed; it clears this overlay's area points, and
                        // plain Delete passes through to other handlers.
                        if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                        {
                            (this.DataContext as EditingUI.PreviewViewModel)?.ClearAreaPoints();
                            e.Handled = true;
                        }
                        break;
                    }
            }
        }
    }

}
