/*
 * Lets a track be reordered by dragging it onto another track. As drag source, OnDragBegin selects
 * the track and starts a drag whose data is the track view model. As drop target, each instance
 * finds the dragged effect track in the data, shows an insertion line above or below itself, and
 * on drop asks the timeline to move the track from its index to this one. _isAllowed is set on
 * enter and cleared on leave or after a drop, so later over and drop events do nothing until the
 * next enter. The DragAdorner property supplies the image that follows the mouse.
 */
using System;
using System.Linq;
using System.Windows;
using SelleVan.Common;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Controls;
using SelleVan.Editing;

namespace MotionTracker.EditingUI
{
    public class TrackMoveDragDrop : IDragDropHandler, IDragBeginHandler
    {
        private FrameworkElement _view;
        private readonly TrackViewModel _track;
        private UIElement _dragAdornerElement;
        private bool _isAllowed = true;
        private TrackDragLineAdorner _dragLineAdorner;
        private FrameworkElement _headerView;
        private DragStatus _dragStatus = DragStatus.Moveing;

        public TrackMoveDragDrop(FrameworkElement moveView, FrameworkElement headerView ,TrackViewModel trackViewModel)
        {
            this._view = moveView;
            this._headerView = headerView;
            this._track = trackViewModel;
        }

        public void OnCancelDragLeave(DragEventArgs e)
        {
            if (!_isAllowed)
            {
                e.Effects = DragDropEffects.Link;
            }
            e.Handled = true;
        }

        public void OnDragEnter(object sender, DragEventArgs e)
        {
            if (DragDropHelper.IsFromWindowsExplorer(e))
                return;

            TrackViewModel trackVM = null;
            // Every format is tried because the view model is stored under its own type name,
            // which may be a derived effect-track type; the first one that casts is used.
            foreach (string format in e.Data.GetFormats())
            {
                EffectTrackViewModel temp = e.Data.GetData(format) as EffectTrackViewModel;
                if (temp != null)
                {
                    trackVM = temp;
                    break;
                }
            }
            // Drags carrying no effect track return without being handled, so the event can reach
            // other handlers.
            if (trackVM == null)
                return;

            _isAllowed = true;

            int _effectTrackIndex = _track.GetTrackIndex();

            // Dragging a track over itself sets _dragStatus to None, which skips the effect
            // assignment below.
            if (_track == trackVM)
            {
                _dragStatus = DragStatus.None;
            }

            if (_dragStatus != DragStatus.None)
            {
                if (_isAllowed)
                {
                    e.Effects = DragDropEffects.Copy;
                }
                else
                {
                    e.Effects = DragDropEffects.Link;
                }
            }

            // The line adorner is created once per handler and then reused; its width is read from
            // the header when it is created, so the line spans the header column.
            if (_dragLineAdorner == null)
            {
                _dragLineAdorner = new TrackDragLineAdorner(_view);
                if (_headerView != null)
                {
                    _dragLineAdorner.LineWidth = _headerView.ActualWidth;
                }
                _dragLineAdorner.IsHitTestVisible = false;
            }

            AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(_view);
            // GetAdorners returns null when the element has no adorners, so both checks are
            // needed, and together they keep the same adorner from being added twice.
            if (adornerLayer.GetAdorners(_view) == null
                || adornerLayer.GetAdorners(_view).Contains(_dragLineAdorner) == false)
            {
                AdornerLayer.GetAdornerLayer(_view).Add(_dragLineAdorner);
            }

            // Kept hidden until OnDragOver knows which edge to draw on.
            _dragLineAdorner.Visibility = Visibility.Hidden;
            e.Handled = true;
        }

        public void OnDragLeave(object sender, DragEventArgs e)
        {
            // A leave after a drop, or before any accepted enter, does nothing.
            if (!_isAllowed || DragDropHelper.IsFromWindowsExplorer(e))
                return;

            if (_dragLineAdorner != null)
            {
                _dragLineAdorner.Visibility = Visibility.Hidden;
            }
            _isAllowed = false;
            e.Handled = true;
        }

        public void OnDragOver(object sender, DragEventArgs e)
        {

            // Without a matching enter, the drag shows no permitted effect.
            if (!_isAllowed)
            {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
                return;
            }

            if (_dragStatus != DragStatus.None)
            {
                if (_isAllowed)
                {
                    e.Effects = DragDropEffects.Copy;
                }
                else
                {
                    e.Effects = DragDropEffects.Link;
                }
            }

            TrackViewModel trackVM = null;
            foreach (string format in e.Data.GetFormats())
            {
                EffectTrackViewModel temp = e.Data.GetData(format) as EffectTrackViewModel;
                if (temp != null)
                {
                    trackVM = temp;
                    break;
                }
            }
            if (trackVM == null)
            {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
                return;
            }

            int sourceTrackIndex = trackVM.GetTrackIndex();
            int targetTrackIndex = _track.GetTrackIndex();

            // Equal indexes mean the track is over itself, so no line is shown.
            if (sourceTrackIndex == targetTrackIndex)
            {
                _dragLineAdorner.Visibility = Visibility.Hidden;
                e.Handled = true;
                return;
            }

            // Example: dragging track 1 over track 3 draws the line at the bottom of track 3,
            // since height + 1 is clamped by the adorner to the height; dragging track 3 over
            // track 1 draws it at the top.
            if (sourceTrackIndex < targetTrackIndex)
            {
                _dragLineAdorner.UpdatePosition(_view.ActualHeight+1);
            }
            else
            {
                _dragLineAdorner.UpdatePosition(0);
            }

            _dragLineAdorner.Visibility = Visibility.Visible;
            e.Handled = true;
        }

        public void OnDrop(object sender, DragEventArgs e)
        {
            if (!_isAllowed || DragDropHelper.IsFromWindowsExplorer(e))
                return;

            if (_dragLineAdorner != null)
            {
                _dragLineAdorner.Visibility = Visibility.Hidden;
            }

            TrackViewModel trackVM = null;
            foreach (string format in e.Data.GetFormats())
            {
                EffectTrackViewModel temp = e.Data.GetData(format) as EffectTrackViewModel;
                if (temp != null)
                {
                    trackVM = temp;
                    break;
                }
            }
            if (trackVM == null)
            {
                e.Handled = true;
                return;
            }

            int sourceTrackIndex = trackVM.GetTrackIndex();
            // Indexes are read again at drop time rather than taken from OnDragOver.
            int targetTrackIndex = _track.GetTrackIndex();

            if (sourceTrackIndex == targetTrackIndex)
            {
                e.Handled = true;
                return;
            }

            _track.Timeline.MoveTrack(sourceTrackIndex, targetTrackIndex);

            // Cleared so that a leave following the drop, and any further over events, are ignored
            // until the next enter.
            _isAllowed = false;

            e.Handled = true;
        }

        public DragAdorner DragAdorner
        {
            get
            {
                // The adorner visual is built once and cached; each call wraps it in a new
                // DragAdorner placed in the adorner layer of the timeline view.
                if (_dragAdornerElement == null && _view != null)
                {
                    ContentControl content = new ContentControl(); //content of adorner
                    content.Content = _track; //make itself as adorner's content

                    DataTemplate dataTemplate = _view.FindResource("TrackDragAdornerTemplate") as DataTemplate;
                    if (dataTemplate != null)
                    {
                        content.ContentTemplate = dataTemplate;
                        // Measuring within a 200 by 200 limit gives the template a desired size
                        // before it is shown.
                        content.Measure(new Size(200, 200));
                    }


                    _dragAdornerElement = content;
                }

                return new DragAdorner(_view, _dragAdornerElement, AdornerLayer.GetAdornerLayer(_track.FindParent<TimelineViewModel>().View),1);
            }
        }

        public Point GetRelativeOffset(ref bool isVisible)
        {
            isVisible = true;
            // Shifting X by half the view width centres the drag image horizontally on the
            // pointer; isVisible is always reported as true.
            Point point = MouseUtilities.GetMousePosition(_view);
            if (_view != null)
                point.X -= _view.ActualWidth / 2;
            return point;
        }

        public void OnDragBegin(DragBeginEventArgs e)
        {
            if (_view != null && _track != null)
            {
                _track.Timeline.ClearAllSelectors();
                _track.IsSelected = true;
                // Copy, Move and Link are all allowed so each target can choose; DoDragDrop blocks
                // until the drag ends.
                DragDrop.DoDragDrop(_view, _track, DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link);
            }
        }

        public void OnGiveFeedback(GiveFeedbackEventArgs e)
        {
            // Targets report Link for a refused drop, so Link shows the prohibition cursor and
            // every other effect shows the hand; marking the event handled stops the default
            // cursor from replacing it.
            if (e.Effects == DragDropEffects.Link)
            {
                Mouse.SetCursor(CursorHelper.Prohibition);
            }
            else
            {
                System.Windows.Input.Mouse.SetCursor(Cursors.Hand);
            }
            e.Handled = true;
        }
    }
}
