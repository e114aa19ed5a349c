/*
 * A user control whose only logic binds the shared tracker view model as its data context.
 */
using System.Windows;
using System.Windows.Controls;
using SelleVan.Editing;
using MotionTracker.EditingView;

namespace MotionTracker.EditingUI
{
    /// <summary>
    /// Interaction logic for EditTracker.xaml
    /// </summary>
    public partial class EditTracker : UserControl
    {        
           

        public EditTracker()
        {
            InitializeComponent();

            this.DataContext = EditingViewSolution.EditViewModel.TrackerViewModel;
        }
    }
}
