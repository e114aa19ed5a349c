/*
 * A user control that binds the shared tracker view model and starts category loading while it is
 * built.
 */
using System.Windows;
using System.Windows.Controls;
using SelleVan.Editing;
using MotionTracker.EditingView;
using SelleVan.AssetsManager;

namespace MotionTracker.EditingUI
{
    /// <summary>
    /// Interaction logic for EditAllTracker.xaml
    /// </summary>
    public partial class EditAllTracker : UserControl
    {        
           

        public EditAllTracker()
        {
            // CategoryManager is initialized on a thread-pool thread, so the constructor does not
            // wait for it and may finish first.
            System.Threading.ThreadPool.QueueUserWorkItem(obj =>
            {
                CategoryManager.Instance.Initialize();
            });
            InitializeComponent();
            
            this.DataContext = EditingViewSolution.EditViewModel.TrackerViewModel;
        }
    }
}
