using System.Windows.Controls;

namespace MotionTracker.EditingUI
{
    /// <summary>
    /// A part of the tracker panel (EditTracker.xaml): the tracker's properties (adaptive scaling) of
    /// the tracker view model it inherits, whose Loaded/UnLoaded commands follow imports and selection.
    /// </summary>
    public partial class TrackerProperty : UserControl
    {
        public TrackerProperty()
        {
            InitializeComponent();
        }
    }
}
