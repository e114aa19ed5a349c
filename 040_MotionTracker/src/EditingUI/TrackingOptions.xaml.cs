using System.Windows.Controls;

namespace MotionTracker.EditingUI
{
    /// <summary>
    /// A part of the tracker panel (EditTracker.xaml): the tracking options of the tracker view model
    /// it inherits, a button for each tracking direction (TrackingCommand with its TrackingType).
    /// </summary>
    public partial class TrackingOptions : UserControl
    {
        public TrackingOptions()
        {
            InitializeComponent();
        }
    }
}
