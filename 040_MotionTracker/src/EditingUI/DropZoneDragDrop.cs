/*
 * Handles drops onto the preview area in two ways. An internal drag that carries a string[] whose
 * first entry is an existing file draws a placement outline while moving, and adds a clip art item
 * at the drop point as one undo history step. A file drag from Windows Explorer is vetted in
 * OnDragEnter, which stores the verdict in _isAllowed for OnDragOver and OnDrop. An accepted drop
 * is then passed to the dispatcher to open a project or import media, with _isDropFinished
 * guarding that deferred work against a nested drop.
 */
using System.Windows;
using System.Windows.Input;
using SelleVan.Common;
using SelleVan.Editing;
using System.Linq;
using System.Windows.Threading;
using MotionTracker.EditingView;
using System.IO;


namespace MotionTracker.EditingUI
{
    /// <summary>
    /// Drag and drop handler for drop zone area
    /// </summary>
    class DropZoneDragDrop : IDragDropHandler
    {
        private DragEventArgs _dragEventArgs = null;
        private string[] _droppedFiles = null;
        private bool _isAllowed = true;
        private bool _isDropFinished = true;

        public DropZoneDragDrop()
        {
        }

        #region IDragDropHandler Members

        public void OnCancelDragLeave(DragEventArgs e)
        {
        }

        public void OnDragEnter(object sender, DragEventArgs e)
        {
            // Drags from inside the application are always accepted here; their payload is checked
            // later in OnDragOver and OnDrop.
            if (!DragDropHelper.IsFromWindowsExplorer(e))
            {
                _isAllowed = true;
                e.Effects = DragDropEffects.Copy;
                e.Handled = true;
                return;
            }
            _droppedFiles = DragDropHelper.GetDragFiles(e, true);
            // An Explorer drag is refused when no file list can be read, when more than one file
            // is dragged, or while the edit view is exporting or the current timeline is motion
            // tracking; for example, two files dragged together set _isAllowed false and show the
            // prohibition cursor.
            if ((_droppedFiles == null) || (_droppedFiles.Count() > 1) ||
                EditingViewSolution.EditViewModel.IsExporting ||
                EditingViewSolution.EditViewModel.CurrentTimeline.IsMotionTracking())
            {
                _isAllowed = false;
                e.Effects = DragDropEffects.None;
                e.Handled = true;
                Mouse.SetCursor(CursorHelper.Prohibition);
            }
            else
            {
                _isAllowed = true;
                e.Effects = DragDropEffects.Copy;
                e.Handled = true;
            }
        }

        public void OnDragLeave(object sender, DragEventArgs e)
        {
            if (!DragDropHelper.IsFromWindowsExplorer(e))
            {
                object data = e.Data.GetData(typeof(string[]));
                string[] pathList = data as string[];
                if (pathList != null && File.Exists(pathList[0]))
                {
                    (EditingViewSolution.PreivewView as PreviewViewModel).CleanAdornCache();
                }
            }
        }

        public void OnDragOver(object sender, DragEventArgs e)
        {
            if (DragDropHelper.IsFromWindowsExplorer(e) == false || _isAllowed)
            {
                object data = e.Data.GetData(typeof(string[]));
                string[] pathList = data as string[];
                if (pathList != null && File.Exists(pathList[0]))
                {
                    // The position is taken relative to the sample player so the outline lines up
                    // with the video area; the second entry of the payload is passed to the
                    // outline drawing.
                    Point point = e.GetPosition(((EditingViewSolution.PreivewView as PreviewViewModel)._playbackPanel as PlaybackPanel).SamplePlayer as IInputElement);
                    (EditingViewSolution.PreivewView as PreviewViewModel).DrawAdornRectForClipArt(point, pathList[1]);
                }
            }
            e.Effects = DragDropEffects.Copy;
            e.Handled = true;
        }

        public void OnDrop(object sender, DragEventArgs e)
        {
            if (DragDropHelper.IsFromWindowsExplorer(e) == false || _isAllowed == false)
            {
                object data = e.Data.GetData(typeof(string[]));
                string[] pathList = data as string[];
                if (pathList != null && File.Exists(pathList[0]))
                {
                    var parentGrid = ((EditingViewSolution.PreivewView as PreviewViewModel)._playbackPanel as PlaybackPanel).SamplePlayer;
                    Point point = e.GetPosition(parentGrid as IInputElement);
                    // Only a drop inside the sample player's bounds creates an item: on a 640 by
                    // 360 player, a drop at (700, 100) only clears the outline.
                    if (point.X >= 0 && point.Y >= 0 && point.X <= parentGrid.ActualWidth && point.Y <= parentGrid.ActualHeight)
                    {
                        // Start and Commit bracket the insert so it is recorded as one history
                        // step named Add clip art, with OnTimelineChanged passed along as the
                        // callback.
                        MotionTracker.EditingView.EditingViewSolution.Current.History.Start("Add clip art",
                            MotionTracker.EditingView.EditingViewSolution.OnTimelineChanged);
                        (EditingViewSolution.PreivewView as PreviewViewModel).CreateNewClipArtItem(pathList[0], PreviewViewModel.PasteEffectOption.DropPlace);
                        MotionTracker.EditingView.EditingViewSolution.Current.History.Commit();
                    }
                    else
                    {
                        (EditingViewSolution.PreivewView as PreviewViewModel).CleanAdornCache();
                    }
                }
            }
            else
            {
                //we only process one drop event
                if (_isDropFinished == false)
                    return;

                // ResetDropData also sets _isDropFinished back to true, so it has to run after the
                // guard above, not before it.
                ResetDropData();
                _droppedFiles = DragDropHelper.GetDragFiles(e, true);
                if (_droppedFiles == null || _droppedFiles.Count() == 0)
                {
                    _droppedFiles = null;
                    return;
                }
                _dragEventArgs = e;
                // Only the first file is used, and it is captured in a local because _droppedFiles
                // is cleared before the deferred action runs.
                var fileName = _droppedFiles[0];
                // BeginInvoke returns at once, so the drop event finishes before the project load
                // or import starts; ContextIdle queues the work behind pending input and
                // rendering.
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.ContextIdle,
                    new System.Action(delegate
                    {
                        // The flag is false only while this action runs, so the guard above
                        // rejects drops that arrive during the load or import, not drops made
                        // before it starts.
                        _isDropFinished = false;

                        string ext = System.IO.Path.GetExtension(fileName);
                        // The extension is compared case-insensitively, so Project.NMT also opens
                        // as a project; the current project is replaced only when
                        // ConfirmSaveProject returns true.
                        if (string.Compare(".nmt", ext, System.StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            if (ProjectManager.Instance.ConfirmSaveProject() == true)
                                ProjectManager.Instance.LoadProject(fileName);
                        }
                        else
                        {
                            if ((EditingViewSolution.PreivewView as PreviewViewModel).ImportFile(fileName))
                            {
                                string strlog = "";
                                // Maps the active tracking method to an analytics label; any other
                                // method leaves the label empty and no event is sent.
                                switch (EditingSolution.TrackingMethod)
                                {
                                    case TrackingMethod.Clip:
                                        strlog = "TrackingMode_Segment";
                                        break;
                                    case TrackingMethod.Zone:
                                        strlog = "TrackingMode_Zone";
                                        break;
                                    case TrackingMethod.Face:
                                        strlog = "TrackingMode_Face";
                                        break;
                                    default:
                                        break;
                                }

                                if (!string.IsNullOrEmpty(strlog))
                                {
                                    GAnalyticsHelper.Instance.TrackEvent("Level 1", strlog);
                                }
                            }
                        }
                        _isDropFinished = true;
                    }));
                _droppedFiles = null;
            }
        }
        #endregion


        private void ResetDropData()
        {
            _dragEventArgs = null;
            _droppedFiles = null;
            _isDropFinished = true;
        }

    }
}
