/*
 * Handles timeline items dragged onto a track's content area. OnDragEnter decides once whether the
 * dragged MoveItem may land here and caches that in _isAllowed and _moveItem, and OnDragOver and
 * OnDrop reuse that decision. A permitted drop of an effect item inserts a clone on this track and
 * removes the original, all inside one undo step. Link is the effect reported for a refused drop.
 */
using SelleVan.Common;
using SelleVan.Editing;
using MotionTracker.EditingView;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace MotionTracker.EditingUI
{
    public class TrackContentDragDrop : IDragDropHandler
    {
        private FrameworkElement _view;
        private bool _isAllowed = true;
        private TrackViewModel _trackVM;
        private MoveItem _moveItem;

        public TrackContentDragDrop(FrameworkElement view, TrackViewModel trackViewModel)
        {
            this._view = view;
            this._trackVM = trackViewModel;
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
            // Files from Explorer are left to other handlers: the event is not marked handled and
            // the cached decision is not touched.
            if (DragDropHelper.IsFromWindowsExplorer(e))
                return;

            if (e.Data != null)
            {
                if (e.Data.GetDataPresent(typeof(MoveItem)) == false)
                {
                    _isAllowed = false;
                    return;
                }

                _isAllowed = true;

                _moveItem = e.Data.GetData(typeof(MoveItem)) as MoveItem;
                if (_moveItem != null)
                {
                    if (_moveItem.SelectTracks.Contains(_trackVM))
                    {
                        _isAllowed = false;
                    }
                    VisualItemViewModel vvm = _moveItem.StartItem;
                    if (vvm != null)
                    {
                        // The track decides from the item's start time and duration whether that
                        // span can take it; fixed-area tracks refuse any drop regardless.
                        _isAllowed = _trackVM.QueryCanDrop(vvm.StartTime, vvm.Duration);
                        if (_trackVM.IsFixedArea)
                        {
                            _isAllowed = false;
                        }
                    }
                }
                else
                {
                    _isAllowed = false;
                }
            }

            if (_isAllowed)
            {
                e.Effects = DragDropEffects.Copy;
                // IsDraggingOver highlights the track; OnDragLeave and OnDrop clear it.
                _trackVM.IsDraggingOver = true;
            }
            else
            {
                e.Effects = DragDropEffects.Link;
            }

            e.Handled = true;
        }

        public void OnDragLeave(object sender, DragEventArgs e)
        {
            // Clearing the cached item means a drop after leaving, without entering again, does
            // nothing.
            _moveItem = null;
            e.Handled = true;
            _trackVM.IsDraggingOver = false;
        }

        public void OnDragOver(object sender, DragEventArgs e)
        {
            if (DragDropHelper.IsFromWindowsExplorer(e))
            {
                e.Handled = true;
                return;
            }

            if (!_isAllowed)
            {
                e.Effects = DragDropEffects.Link;
                e.Handled = true;
                return;
            }
            _trackVM.IsDraggingOver = true;
            e.Handled = true;
        }

        public void OnDrop(object sender, DragEventArgs e)
        {
            // A refused or empty drag still marks the event handled so no parent handler acts on
            // it.
            if (!_isAllowed || _moveItem == null)
            {
                e.Handled = true;
                return;
            }

            // Insert and removal share one undo transaction, so a single undo reverses the whole
            // move.
            _trackVM.Timeline.UndoHistory.Start("Move Effect Item", EditingViewSolution.OnTimelineChanged);
            VisualItemViewModel vvm = _moveItem.StartItem;
            // Only effect items are moved; for any other item the undo step is opened and
            // committed with nothing in it.
            if (vvm != null && vvm is EffectItemViewModel) //MOV-1284 Remove effect issue
            {
                List<VisualItem> items = new List<VisualItem>();
                // The inserted item comes from Clone on the original's data model, and the
                // original removes itself afterwards, so the move is an insert here plus a delete
                // at the source.
                items.Add(_moveItem.StartItem.DataModel.Clone() as VisualItem);
                _trackVM.InsertItems(items, 0, TrackOperateMode.Drop);
                // Selection is cleared and this track is selected, so the track that received the
                // effect becomes the current one.
                _trackVM.Timeline.ClearAllSelectors();
                _trackVM.IsSelected = true;
                (vvm as EffectItemViewModel).RemoveItSelf();
            }

            _trackVM.Timeline.UndoHistory.Commit();
            _trackVM.IsDraggingOver = false;
        }
    }
}
