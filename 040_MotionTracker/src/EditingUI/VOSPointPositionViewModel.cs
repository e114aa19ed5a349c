/*
 * Holds a timeline position for a tree item and seeks the editing preview to it when its view is
 * clicked. The Loaded command attaches a left-button-release handler to the view element and the
 * UnLoaded command detaches it. Both must get the same element, or the handler stays attached. The
 * release handler queues the seek on the UI dispatcher.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MotionTracker.EditingView;
using SelleVan.Common;

namespace MotionTracker.EditingUI
{
    public class VOSPointPositionViewModel : TreeViewItemViewModel
    {
        private long _position;

        public VOSPointPositionViewModel(TreeViewItemViewModel parent) : base(parent)
        {
        }

        public ICommand DiamondClickCommand { get; }

        public Int64 Position
        {
            get
            {
                return _position;
            }
            set
            {
                _position = value;
                // Raises the change notification on every set, even when the value is unchanged.
                OnPropertyChanged("Position");
            }
        }

        /// <summary>
        /// Gets current track item timeline.
        /// </summary>
        public TimelineViewModel Timeline
        {
            get
            {
                // Returns null when no TrackViewModel ancestor is found in the tree.
                if (ParentTrack != null)
                {
                    return ParentTrack.Timeline;
                }
                return null;
            }
        }

        public TrackViewModel ParentTrack
        {
            get
            {
                return this.FindParent<TrackViewModel>();
            }
        }

        public ICommand Loaded
        {
            get
            {
                // A new command instance is built on each read, so bindings should not rely on
                // getting the same object.
                return new DelegateCommand<object>(Onloaded);
            }
        }

        public ICommand UnLoaded
        {
            get
            {
                return new DelegateCommand<object>(OnUnloaded);
            }
        }

        private void Onloaded(object sender)
        {
            FrameworkElement frameworkElement = sender as FrameworkElement;
            if (frameworkElement != null)
            {
                frameworkElement.MouseLeftButtonUp += View_MouseLeftButtonUp;
            }
        }

        private void OnUnloaded(object sender)
        {
            FrameworkElement frameworkElement = sender as FrameworkElement;
            if (frameworkElement != null)
            {
                frameworkElement.MouseLeftButtonUp -= View_MouseLeftButtonUp;
            }
        }


        private void View_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // BeginInvoke only queues the seek. Position is read when the queued action runs, not
            // at the moment of the click.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                (Action)(() =>
                {
                    EditingViewSolution.EditViewModel.PreviewViewModel.Seek(Position, false);
                }));

            // Marking the event handled stops the release from bubbling to ancestor elements.
            e.Handled = true;

        }
    }
}
