/*
 * Full-screen controls window built on the fading behaviour of FadeInWindow. It refuses every
 * close request and stays shown while the main view model wants the play-to-device text visible.
 * Loaded and Unloaded are forwarded to virtual OnLoaded and OnUnloaded hooks, which do nothing
 * here, so derived windows can react without subscribing themselves.
 */
namespace Elnolin.Sdk.Controls
{
    using System;
    using System.ComponentModel;
    using System.Windows;

    using Elnolin.Sdk.ViewModels;

    public class FullScreenControlsWindow : FadeInWindow
    {
        #region Constructor

        public FullScreenControlsWindow()
            : base()
        {
            this.Loaded += Window_Loaded;
            this.Unloaded += Window_Unloaded;
        }

        #endregion

        #region Properties

        /// <summary>
        /// DataContext must be a MainViewModelBase; the cast runs on each access.
        /// </summary>
        public MainViewModelBase MainViewModel => (MainViewModelBase)DataContext;

        #endregion

        #region Event handling methods

        private void Window_Loaded(object sender, RoutedEventArgs args)
        {
            this.OnLoaded(args);
        }

        protected virtual void OnLoaded(RoutedEventArgs args)
        {
        }

        private void Window_Unloaded(object sender, RoutedEventArgs args)
        {
            this.OnUnloaded(args);
        }

        protected virtual void OnUnloaded(RoutedEventArgs args)
        {
        }

        #endregion

        #region Other methods

        /// <inheritdoc />
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
        }

        #endregion

        #region FadeInWindow

        /// <summary>
        /// Adds a view-model condition to the base rule, so the idle timer keeps the window shown
        /// while ShallShowPlayToDeviceText is true.
        /// </summary>
        protected override bool CanHide => base.CanHide && !this.MainViewModel.ShallShowPlayToDeviceText;

        #endregion

        protected override void OnClosing(CancelEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException(nameof(e));
            }

            // Every close request is cancelled and only traced.
            e.Cancel = true;
            System.Diagnostics.Trace.TraceInformation("FullScreenControlsWindow.OnClosing: Ignore the wish to close this window");
        }

    }
}
