using System.Windows.Controls;

namespace MotionTracker.EditingUI
{
    /// <summary>
    /// A part of the tracker panel (EditTracker.xaml); it shows the tracker view model it inherits.
    /// </summary>
    public partial class TrackingOptions : UserControl
    {
        public TrackingOptions()
        {
            InitializeComponent();
        }
    }
}
