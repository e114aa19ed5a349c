/*
 * A WPF user control that runs the editing loader's preload before building its XAML, then binds
 * to the zone manager's shared edit view model. Its container properties (page id, timeline,
 * preview) and the tracking flag are read straight through to that view model on each access, so
 * they always report its current state. While loaded it holds a subscription to the switch-page
 * event, and a preview mouse override drops keyboard focus from a TextBox when a click lands
 * outside it.
 */
using SelleVan.Common;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SelleVan.Editing;
using MotionTracker.EditingView;

namespace MotionTracker.EditingUI
{
    /// <summary>
    /// Interaction logic for Edit.xaml
    /// </summary>
    public partial class Edit : UserControl , IEditContainer
    {
        #region Constructor/Destructor
        public Edit()
        {
            // Preload runs before InitializeComponent, so whatever the loader prepares exists
            // before the XAML elements are created.
            EditingSolution.EditingManager.Loader.PreLoad();
            InitializeComponent();
            // The XAML bindings and the properties below resolve against the same shared view
            // model object.
            this.DataContext = EditingViewSolution.ZoneManager.EditViewModel;
        }

        #endregion

        #region IEditContainer members

        public PageId PageId
        {
            get
            {
                return PageId.ZonePage;
            }
        }
        public object CurrentTimeline
        {
            get
            {
                return EditingViewSolution.ZoneManager.EditViewModel.CurrentTimeline;
            }
        }
        public object CurrentPreview
        {
            get
            {
                return EditingViewSolution.ZoneManager.EditViewModel.PreviewViewModel;
            }
        }
        #endregion

        #region Public property

        public bool IsTracking
        {
            get
            {
                return EditingViewSolution.ZoneManager.EditViewModel.IsTracking;
            }
        }

        #endregion  Public property

        #region Protected Switch Page

        // A focused TextBox keeps its focus when the mouse goes down elsewhere, so clear it when the click lands outside the box.
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            TextBox focusedBox = Keyboard.FocusedElement as TextBox;
            if (focusedBox != null)
            {
                Point pos = e.GetPosition(focusedBox);

                // The position is relative to the box, so inside means 0..ActualWidth and
                // 0..ActualHeight; e.g. a 100x20 box clicked at (120, 5) fails the X test and
                // loses focus.
                if (pos.X >= 0 && pos.X <= focusedBox.ActualWidth && pos.Y >= 0 && pos.Y <= focusedBox.ActualHeight)
                {
                    // still in focus
                }
                else
                {
                    Keyboard.ClearFocus();
                }
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Subscribing on Loaded and unsubscribing on Unloaded pairs the calls, so a control
            // that is unloaded and loaded again holds exactly one subscription.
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
