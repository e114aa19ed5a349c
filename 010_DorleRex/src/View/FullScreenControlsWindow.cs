using DrawingRectangle = System.Drawing.Rectangle;
using System;
using System.Windows;
using System.Windows.Controls;
using GlueHelper = System.Windows.DependencyObject;
using System.Diagnostics;
using DorleRex.Helper;
using System.ComponentModel;
using SysForms = System.Windows.Forms;
using Screen = System.Windows.Forms.Screen;
using System.Windows.Controls.Primitives;

namespace DorleRex.View
{
    /// <summary>
    /// Abstract base type for window that show playback controls over a full screen rendering.
    /// </summary>
    public class FullScreenControlsWindow : FadeInWindow

    {
        public FullScreenControlsWindow()
        {
            Loaded += Window_Loaded;
            Unloaded += Window_Unloaded;
        }

        // Wrapper for OnLoaded event that is invoked when the Loaded event is raised.
        // Actually, we don't "override" the OnLoaded function as it is not "virtual"
        // and the other derived class may decide to hide this function by way of "new".
        // We wrapper the "OnLoaded" to invoke so that it will allow the custom behavior
        // to be executed without having to have the child class subscribe to our this
        // class's Loaded event.
        private void Window_Loaded(object sender, RoutedEventArgs args)
        {
            OnLoaded(args);
        }

        /// <summary>
        /// This function is invoked when the window's Loaded event is raised.
        /// </summary>
        /// <param name="args">Arguments provided to the Loaded event</param>
        protected virtual void OnLoaded(RoutedEventArgs args)
        {
        }

        // Wrapper for OnUnloaded event that is invoked when the Unloaded event is raised
        private void Window_Unloaded(object sender, RoutedEventArgs args)
        {
            OnUnloaded(args);
        }

        /// <summary>
        /// This function is invoked when the window's Unloaded event is raised.
        /// </summary>
        /// <param name="args">Arguments provided to the Unloaded event</param>
        protected virtual void OnUnloaded(RoutedEventArgs args)
        {
        }

        /// <summary>
        /// Adds nothing beyond the base call.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
        }

        // Boolean flag to know when hide the window
        protected override bool CanHide
        {
            get
            {
                return base.CanHide;
            }
        }

        /// <summary>
        /// Every close request is cancelled, so calling Close on this window never closes it. A
        /// null argument throws instead.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }
            e.Cancel = true;
            Trace.TraceInformation(
                "FullScreenControlsWindow.OnClosing: Ignore the wish to close this window");
        }
    }
}
