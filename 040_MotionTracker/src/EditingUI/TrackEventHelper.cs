using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using SelleVan.Editing;

namespace MotionTracker.EditingUI
{
    /// <summary>
    /// The mouse handling of one timeline track: resizing the track by its thumb, renaming it in
    /// place (double click on its name, or the rename command), the time under the mouse while
    /// something is dragged over it, and where the track lies in the timeline's scroll viewer.
    /// </summary>
    public class TrackEventHelper : IEventHelper
    {
        private readonly TrackViewModel _track;
        private FrameworkElement _element;
        private TextBlock _nameBlock;
        private RenameAdorner _renameAdorner;

        public TrackEventHelper(TrackViewModel track)
        {
            _track = track;
        }

        #region IEventHelper

        public void AttachUIEvent(FrameworkElement element)
        {
            _element = element;
        }

        public void DetachUIEvent(FrameworkElement element)
        {
            if (_element == element)
            {
                _element = null;
            }
        }

        #endregion

        /// <summary>
        /// The top of the track's content in the timeline's scroll viewer, 0 while not shown.
        /// </summary>
        public double TopOffset
        {
            get
            {
                FrameworkElement viewer = GetTimelineViewer();
                if (_element == null || viewer == null || !_element.IsLoaded || !viewer.IsAncestorOf(_element))
                {
                    return 0;
                }
                return _element.TranslatePoint(new Point(0, 0), viewer).Y;
            }
        }

        /// <summary>
        /// The bottom of the track's content in the timeline's scroll viewer.
        /// </summary>
        public double BottomOffset
        {
            get
            {
                return TopOffset + (_element != null ? _element.ActualHeight : 0);
            }
        }

        /// <summary>
        /// The timeline time under the mouse over the track's content.
        /// </summary>
        public double GetDraggingTime(DragEventArgs e)
        {
            TimelineViewModel timeline = _track.Timeline;
            if (_element == null || timeline == null)
            {
                return 0;
            }
            double x = Math.Max(0, e.GetPosition(_element).X);
            return TimeLineConstant.ConvertUIWidthToTime(timeline.Zoom, x);
        }

        #region Resize

        public void InitResizeThumb(Thumb thumb)
        {
            thumb.DragDelta += ResizeThumb_DragDelta;
        }

        public void UnInitResizeThumb(Thumb thumb)
        {
            thumb.DragDelta -= ResizeThumb_DragDelta;
        }

        /// <summary>
        /// Dragging the thumb gives the affected track a user height, its height plus the drag,
        /// kept between its minimum and maximum.
        /// </summary>
        private void ResizeThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            TrackViewModel target = _track.ResizeAffectedTrack ?? _track;
            double height = Math.Max(target.MinHeight, Math.Min(target.MaxHeight, target.ActualHeight + e.VerticalChange));
            target.Height = TrackHeight.User;
            target.UserDefinedHeight = height;
        }

        #endregion

        #region Rename

        public void InitTrackRename(TextBlock name)
        {
            if (name == null)
            {
                return;
            }
            _nameBlock = name;
            name.MouseLeftButtonDown += NameBlock_MouseLeftButtonDown;
        }

        public void UnInitTrackRename(TextBlock name)
        {
            if (name == null)
            {
                return;
            }
            name.MouseLeftButtonDown -= NameBlock_MouseLeftButtonDown;
            if (_nameBlock == name)
            {
                ChangeRenameStatus(false);
                _nameBlock = null;
            }
        }

        /// <summary>
        /// Opens (true) or closes (false) the in-place editor of the track's name. Closing keeps
        /// what was typed.
        /// </summary>
        public void ChangeRenameStatus(bool isRenaming)
        {
            if (isRenaming)
            {
                if (_renameAdorner != null || _nameBlock == null)
                {
                    return;
                }
                AdornerLayer layer = AdornerLayer.GetAdornerLayer(_nameBlock);
                if (layer == null)
                {
                    return;
                }
                _renameAdorner = new RenameAdorner(_nameBlock, _track.Name);
                _renameAdorner.Finished += RenameAdorner_Finished;
                layer.Add(_renameAdorner);
                _renameAdorner.Begin();
            }
            else if (_renameAdorner != null)
            {
                RenameAdorner adorner = _renameAdorner;
                _renameAdorner = null;
                adorner.Finished -= RenameAdorner_Finished;
                Commit(adorner.Text);
                AdornerLayer layer = AdornerLayer.GetAdornerLayer(adorner.AdornedElement);
                if (layer != null)
                {
                    layer.Remove(adorner);
                }
            }
        }

        private void NameBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
            {
                ChangeRenameStatus(true);
                e.Handled = true;
            }
        }

        private void RenameAdorner_Finished(object sender, EventArgs e)
        {
            ChangeRenameStatus(false);
        }

        /// <summary>
        /// A name that is empty or only blanks leaves the track's name as it was.
        /// </summary>
        private void Commit(string text)
        {
            if (!string.IsNullOrWhiteSpace(text) && text != _track.Name)
            {
                _track.Name = text.Trim();
                if (_nameBlock != null)
                {
                    _nameBlock.Text = _track.Name;
                }
            }
        }

        #endregion

        private FrameworkElement GetTimelineViewer()
        {
            TimelineViewModel timeline = _track.Timeline;
            if (timeline == null || timeline.View == null)
            {
                return null;
            }
            return timeline.View.FindName("Timeline_ContentTrackScrollViewer") as FrameworkElement;
        }

        /// <summary>
        /// A text box over the name; Enter or leaving it finishes, Escape puts the old name back
        /// first.
        /// </summary>
        private sealed class RenameAdorner : Adorner
        {
            private readonly VisualCollection _visuals;
            private readonly TextBox _textBox;
            private readonly string _original;

            public RenameAdorner(UIElement adornedElement, string name)
                : base(adornedElement)
            {
                _original = name ?? string.Empty;
                _textBox = new TextBox { Text = _original };
                _textBox.KeyDown += TextBox_KeyDown;
                _textBox.LostKeyboardFocus += (s, e) => OnFinished();
                _visuals = new VisualCollection(this) { _textBox };
            }

            public event EventHandler Finished;

            public string Text
            {
                get { return _textBox.Text; }
            }

            public void Begin()
            {
                _textBox.Focus();
                _textBox.SelectAll();
            }

            protected override int VisualChildrenCount
            {
                get { return _visuals.Count; }
            }

            protected override Visual GetVisualChild(int index)
            {
                return _visuals[index];
            }

            protected override Size ArrangeOverride(Size finalSize)
            {
                _textBox.Arrange(new Rect(AdornedElement.RenderSize));
                return finalSize;
            }

            private void TextBox_KeyDown(object sender, KeyEventArgs e)
            {
                if (e.Key == Key.Escape)
                {
                    _textBox.Text = _original;
                    OnFinished();
                    e.Handled = true;
                }
                else if (e.Key == Key.Enter)
                {
                    OnFinished();
                    e.Handled = true;
                }
            }

            private void OnFinished()
            {
                EventHandler handler = Finished;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }
        }
    }
}
