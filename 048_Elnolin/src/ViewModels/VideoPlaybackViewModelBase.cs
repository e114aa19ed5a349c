/*
 * Drives a video playback screen through a dual playback controller taken from the factory. It
 * exposes the current controller, the playing item as a one-item selection, the full-screen state
 * and the delete commands. The constructor subscribes to the dual controller's property changes
 * and to PlaybackController's static CurrentItemChanged event, and attaches to the current
 * controller's PlaybackFailed; Dispose undoes all three. When the dual controller switches
 * controllers, WatchController moves the failure subscription to the new one. Play clears
 * LastError, and a later failure sets it again.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Ellemex.Library;
using Elnolin.Features.Playback;
using Elnolin.Helper;
using Elnolin.Sdk.ViewModels;
using Ellemex.MediaLibrary;
using MediaController.PlayTo;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// A screen that plays videos through the dual (local / play-to device) video controller of its factory. The
    /// selection is the video being played; deleting it leaves the screen. A playback failure is shown as LastError
    /// until the next play.
    /// </summary>
    public abstract class VideoPlaybackViewModelBase : MainViewModelBase, IPlaybackViewModel, ISelectionProvider
    {
        private readonly IDualPlaybackController dualController;

        /// <summary>
        /// The controller whose PlaybackFailed is subscribed, kept so the handler can be detached
        /// from that exact instance after Controller has moved on.
        /// </summary>
        private GenericPlaybackController watchedController;

        private ErrorViewModel lastError;

        private bool isFullScreen;

        /// <summary>
        /// Backs the explicit ISelectionProvider.SelectionChanged event; it is raised from
        /// PlaybackController_CurrentItemChanged.
        /// </summary>
        private EventHandler selectionChanged;

        protected VideoPlaybackViewModelBase(IDualPlaybackControllerFactory controllerFactory)
        {
            if (controllerFactory == null)
            {
                throw new ArgumentNullException(nameof(controllerFactory));
            }

            dualController = controllerFactory.Get(null, this);
            dualController.PropertyChanged += DualController_PropertyChanged;
            // CurrentItemChanged is a static event, so it holds this instance until Dispose
            // unsubscribes, and it fires for every controller; the handler filters by sender.
            PlaybackController.CurrentItemChanged += PlaybackController_CurrentItemChanged;
            // Attaches to whichever controller is current at construction.
            WatchController();
        }

        protected override string ContentType
        {
            get { return ContentTypeIdentifier.Video; }
        }

        /// <summary>
        /// The videos being played (set by Play).
        /// </summary>
        public ICollectionView CurrentCollectionView { get; private set; }

        public virtual bool IsPlaybackLocalFile
        {
            get
            {
                var item = Controller != null ? Controller.CurrentItem : null;
                // True only for an item whose Uri is a file URI; no controller, no item or no Uri
                // all give false.
                return item != null && item.Uri != null && item.Uri.IsFile;
            }
        }

        public virtual bool IsMoreButtonVisible
        {
            get { return true; }
        }

        public bool IsFullScreen
        {
            get { return isFullScreen; }
            set
            {
                if (isFullScreen != value)
                {
                    isFullScreen = value;
                    ReportPropertyChanged(nameof(IsFullScreen));
                }
            }
        }

        /// <summary>
        /// The last playback failure; null while playback has not failed since the last play.
        /// </summary>
        public ErrorViewModel LastError
        {
            get { return lastError; }
            private set
            {
                if (lastError != value)
                {
                    lastError = value;
                    ReportPropertyChanged(nameof(LastError));
                }
            }
        }

        public double RenderingSurfaceContainerWidth { get; set; }

        public double RenderingSurfaceContainerHeight { get; set; }

        public virtual ICommand DeleteItemCommand
        {
            get { return CreateDeleteCommand(true); }
        }

        public virtual ICommand PermanentDeleteItemCommand
        {
            get { return CreateDeleteCommand(false); }
        }

        public void CloseFullScreen()
        {
            IsFullScreen = false;
        }

        /// <summary>
        /// A double click on the video switches full screen on and off.
        /// </summary>
        public virtual void DefaultAction()
        {
            IsFullScreen = !IsFullScreen;
        }

        #region IPlaybackViewModel

        public PlaybackController Controller
        {
            // Null when the current controller is not a PlaybackController.
            get { return dualController.CurrentPlaybackController as PlaybackController; }
        }

        public bool IsGlobalDurationSliderVisible
        {
            // Shown only while the controller is playing or paused.
            get { return Controller != null && (Controller.IsPlaying || Controller.IsPaused); }
        }

        public void SetRenderingSurfaceContainer(Panel panel)
        {
            // Only the concrete DualPlaybackController can move its surface; other
            // implementations, or a null panel, leave the surface where it is.
            var dual = dualController as DualPlaybackController;
            if (dual != null && panel != null)
            {
                dual.MoveRenderingSurfaceTo(panel);
            }
        }

        public void Play()
        {
            LastError = null;
            dualController.Play();
        }

        public void Play(ICollectionView items)
        {
            if (items == null)
            {
                throw new ArgumentNullException(nameof(items));
            }

            // The collection is recorded before playing, so ISelectionProvider.Items returns it
            // once playback starts.
            CurrentCollectionView = items;
            LastError = null;
            dualController.Play(items);
            ReportPropertyChanged(nameof(CurrentCollectionView), nameof(Controller), nameof(IsGlobalDurationSliderVisible));
        }

        #endregion

        #region ISelectionProvider

        public IEnumerable SelectedItems
        {
            get
            {
                var item = Controller != null ? Controller.CurrentItem : null;
                // A one-element array holding the playing item, or an empty array, never null.
                return item != null ? new[] { item } : new IUIMediaItem[0];
            }
        }

        public bool IsSingleSelection
        {
            get { return Controller != null && Controller.CurrentItem != null; }
        }

        public bool IsEmptySelection
        {
            get { return !IsSingleSelection; }
        }

        SelectionSource ISelectionProvider.SelectionSource
        {
            get { return SelectionSource.Area; }
        }

        IEnumerable ISelectionProvider.Items
        {
            get { return CurrentCollectionView; }
        }

        GroupDescription ISelectionProvider.Description
        {
            get { return null; }
        }

        SortDescription? ISelectionProvider.SortDescription
        {
            get { return null; }
        }

        event EventHandler ISelectionProvider.SelectionChanged
        {
            add { selectionChanged += value; }
            remove { selectionChanged -= value; }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The static event's delegate refers to this instance, so unsubscribing here is
                // what releases it; WatchController(false) detaches PlaybackFailed without
                // attaching again.
                dualController.PropertyChanged -= DualController_PropertyChanged;
                PlaybackController.CurrentItemChanged -= PlaybackController_CurrentItemChanged;
                WatchController(false);
            }

            base.Dispose(disposing);
        }

        private ICommand CreateDeleteCommand(bool toRecycle)
        {
            return new GenericCommand
            {
                CanExecuteCallback = parameter => BrowsingCommands.AnyItemsFitForDelete(this),
                ExecuteCallback = parameter => BrowsingCommands.DeleteItems(this, () =>
                {
                    // After the deletion the screen leaves full screen first and then navigates
                    // back, since the deleted video is the one being shown.
                    CloseFullScreen();
                    GoBack();
                }, toRecycle)
            };
        }

        /// <summary>
        /// A switch to another device makes another controller current: its failures are watched then.
        /// </summary>
        private void DualController_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The property name is matched as a string, so it has to stay equal to the dual
            // controller's property name.
            if (e.PropertyName == "CurrentPlaybackController")
            {
                WatchController();
                ReportPropertyChanged(nameof(Controller), nameof(IsGlobalDurationSliderVisible));
            }
        }

        private void WatchController(bool watch = true)
        {
            // Detaching first means repeated calls never leave two subscriptions; with watch false
            // nothing is attached again.
            if (watchedController != null)
            {
                watchedController.PlaybackFailed -= Controller_PlaybackFailed;
                watchedController = null;
            }

            if (watch)
            {
                watchedController = Controller as GenericPlaybackController;
                if (watchedController != null)
                {
                    watchedController.PlaybackFailed += Controller_PlaybackFailed;
                }
            }
        }

        private void Controller_PlaybackFailed(object sender, PlaybackFailedEventArgs e)
        {
            // Every failure replaces LastError with a new ErrorViewModel; e is not read, and the
            // assignment is handed to PlaybackController.InvokeInUIThread.
            PlaybackController.InvokeInUIThread(() => LastError = new ErrorViewModel());
        }

        private void PlaybackController_CurrentItemChanged(object sender, EventArgs e)
        {
            // Only changes of this screen's current controller update the selection and the file
            // flag and raise SelectionChanged.
            if (sender == Controller)
            {
                ReportPropertyChanged(nameof(SelectedItems), nameof(IsPlaybackLocalFile));
                var handler = selectionChanged;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }
        }
    }
}
