/*
 * Hosts the face editing page, exposing the shared face edit view model from
 * EditingViewSolution.FaceManager as its data context and container state. A tunneling mouse
 * handler drops keyboard focus from a text box when a click lands outside it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SelleVan.Common;
using SelleVan.Editing;
using MotionTracker.EditingView;

namespace MotionTracker.EditingUI
{
    /// <summary>
    /// Interaction logic for Face.xaml
    /// </summary>
    public partial class Face : UserControl,IEditContainer
    {
        public Face()
        {
            // Called before InitializeComponent, so it runs before any XAML element is created.
            EditingSolution.FaceManager.Loader.PreLoad();
            InitializeComponent();
            this.DataContext = EditingViewSolution.FaceManager.EditViewModel;
        }

        #region IPage
        public PageId PageId
        {
            get { return PageId.FacePage; }
        }
        #endregion

        #region IEditContainer
        /// <summary>
        /// Getters read the view model on each call rather than caching a value.
        /// </summary>
        public object CurrentTimeline
        {
            get { return EditingViewSolution.FaceManager.EditViewModel.CurrentTimeline; }
        }

        public object CurrentPreview
        {
            get { return EditingViewSolution.FaceManager.EditViewModel.PreviewViewModel; }
        }
        public bool IsTracking
        {
            get { return EditingViewSolution.FaceManager.EditViewModel.IsTracking; }
        }
        #endregion

        #region Override
        /// <summary>
        /// Preview (tunneling) handling sees the click before child controls do.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);

            var tb = Keyboard.FocusedElement as TextBox;

            if (tb != null)
            {
                Point clickPos = e.GetPosition(tb);

                // Coordinates are relative to the text box: a click at (-5, 10) has X below zero,
                // so it is outside and focus clears.
                bool clickIntoTB = (clickPos.X >= 0 && clickPos.X <= tb.ActualWidth
                	&& clickPos.Y >= 0 && clickPos.Y <= tb.ActualHeight);

                //loose focus when click outside TextBox
                if (!clickIntoTB)
                {
                    Keyboard.ClearFocus();
                }
            }
        }
        #endregion

        #region EventHandle
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Subscribing on load and unsubscribing on unload keeps the event from holding this
            // handler while unloaded.
            AppSolution.GetEvent<NotifySwitchPageEvent>().Subscribe(OnSwitchPage);
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            AppSolution.GetEvent<NotifySwitchPageEvent>().Unsubscribe(OnSwitchPage);
        }

        private void OnSwitchPage(NotifySwitchPageEventArgs args)
        {
        }
        #endregion
    }
}
