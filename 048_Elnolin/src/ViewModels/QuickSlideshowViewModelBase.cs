/*
 * Plays items as a slideshow through the controller the factory supplies, either in the screen's
 * own panel or on a full-screen window. PlayFullScreen builds the window once and hooks its key,
 * close and controller events. While it is open, later calls only restart playback on it. Escape
 * or the end of the last item closes it. Closing unhooks every handler, forgets the window and
 * stops the current controller. Because the current controller can change while the window is
 * open, the end-of-slideshow subscription is moved to each new controller.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Elnolin.Helper;
using Elnolin.Sdk.ViewModels;
using MediaController.PlayTo;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// Shows items as a slideshow through the dual (local / play-to device) slideshow controller of its factory.
    /// PlayFullScreen shows them on a full-screen window over the owner, which Escape or the end of the slideshow
    /// closes (the playback stops with it).
    /// </summary>
    public abstract class QuickSlideshowViewModelBase : MainViewModelBase, IPlaybackViewModel
    {
        private readonly IDualPlaybackController dualController;

        private Window fullScreenWindow;

        protected QuickSlideshowViewModelBase(IDualPlaybackControllerFactory controllerFactory)
        {
            if (controllerFactory == null)
            {
                throw new ArgumentNullException(nameof(controllerFactory));
            }

            // The factory is called with null and this view model; the controller is kept for the
            // object's lifetime.
            dualController = controllerFactory.Get(null, this);
        }

        protected override string ContentType
        {
            get { return ContentTypeIdentifier.QuickSlideshow; }
        }

        protected IDualPlaybackController DualController
        {
            get { return dualController; }
        }

        #region IPlaybackViewModel

        public PlaybackController Controller
        {
            // Null when the current controller is not a PlaybackController.
            get { return dualController.CurrentPlaybackController as PlaybackController; }
        }

        public bool IsGlobalDurationSliderVisible
        {
            get { return false; }
        }

        public void SetRenderingSurfaceContainer(Panel panel)
        {
            // Only a DualPlaybackController can move its surface; for other controllers, or a null
            // panel, nothing happens.
            var dual = dualController as DualPlaybackController;
            if (dual != null && panel != null)
            {
                dual.MoveRenderingSurfaceTo(panel);
            }
        }

        public void Play()
        {
            dualController.Play();
        }

        public void Play(ICollectionView items)
        {
            dualController.Play(items);
            // Bindings re-read Controller after playback starts.
            ReportPropertyChanged("Controller");
        }

        #endregion

        /// <summary>
        /// Shows the items as a slideshow on a full-screen window over the owner.
        /// </summary>
        public void PlayFullScreen(ICollectionView items, Window owner)
        {
            if (items == null)
            {
                throw new ArgumentNullException(nameof(items));
            }

            // The window is built once; while it is open, further calls only restart playback on
            // it and bring it forward.
            if (fullScreenWindow == null)
            {
                var surface = new Grid { Background = Brushes.Black };
                fullScreenWindow = new Window
                {
                    WindowStyle = WindowStyle.None,
                    ResizeMode = ResizeMode.NoResize,
                    WindowState = WindowState.Maximized,
                    Background = Brushes.Black,
                    ShowInTaskbar = false,
                    Content = surface,
                    DataContext = this
                };
                // WPF refuses an owner window that has not been shown, so a hidden owner is left
                // unset.
                if (owner != null && owner.IsVisible)
                {
                    fullScreenWindow.Owner = owner;
                }

                fullScreenWindow.KeyDown += FullScreenWindow_KeyDown;
                fullScreenWindow.Closed += FullScreenWindow_Closed;
                dualController.PropertyChanged += DualController_PropertyChanged;
                // The end of the slideshow is watched before the window is shown.
                HookLastItemFinished(true);
                fullScreenWindow.Show();
                // The rendering surface moves into the window after it is shown.
                SetRenderingSurfaceContainer(surface);
            }

            Play(items);
            // Activating gives the window keyboard focus, so Escape reaches
            // FullScreenWindow_KeyDown.
            fullScreenWindow.Activate();
        }

        private void FullScreenWindow_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                e.Handled = true;
                CloseFullScreen();
            }
        }

        private void FullScreenWindow_Closed(object sender, EventArgs e)
        {
            // Every subscription made in PlayFullScreen is removed here, however the window was
            // closed.
            var window = (Window)sender;
            window.KeyDown -= FullScreenWindow_KeyDown;
            window.Closed -= FullScreenWindow_Closed;
            dualController.PropertyChanged -= DualController_PropertyChanged;
            HookLastItemFinished(false);
            // With the field cleared, the next PlayFullScreen builds a new window.
            fullScreenWindow = null;
            var controller = Controller;
            if (controller != null)
            {
                controller.Stop();
            }
        }

        /// <summary>
        /// A switch to another device makes another controller current: the end of the slideshow is watched on it.
        /// </summary>
        private void DualController_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of the current controller moves the subscription and refreshes
            // Controller.
            if (e.PropertyName == "CurrentPlaybackController")
            {
                HookLastItemFinished(true);
                ReportPropertyChanged("Controller");
            }
        }

        /// <summary>
        /// The controller whose LastItemFinished is subscribed, kept so the handler is removed from
        /// that same one after Controller has changed.
        /// </summary>
        private PlaybackController watchedController;

        /// <summary>
        /// Always unhooks first, so a controller is never subscribed twice; false only unhooks.
        /// </summary>
        private void HookLastItemFinished(bool hook)
        {
            if (watchedController != null)
            {
                watchedController.LastItemFinished -= Controller_LastItemFinished;
                watchedController = null;
            }

            if (hook)
            {
                watchedController = Controller;
                if (watchedController != null)
                {
                    watchedController.LastItemFinished += Controller_LastItemFinished;
                }
            }
        }

        private void Controller_LastItemFinished(object sender, EventArgs e)
        {
            // The close is queued on the Dispatcher, not done inside the controller's event.
            Dispatcher.BeginInvoke(new Action(CloseFullScreen));
        }

        private void CloseFullScreen()
        {
            // Does nothing when the window is already closed; Close raises Closed, which does the
            // cleanup.
            if (fullScreenWindow != null)
            {
                fullScreenWindow.Close();
            }
        }
    }
}
