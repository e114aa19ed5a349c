using System.Windows.Controls;

namespace Ellemex.Duplicate.Controls.OptionDialogs
{
    /// <summary>
    /// The detection options: similarity thresholds, time interval and the kind of copy to keep;
    /// everything goes through bindings to the DataContext (DetectionOptionViewModel).
    /// </summary>
    public partial class DetectionOptions : UserControl
    {
        public DetectionOptions()
        {
            InitializeComponent();
        }
    }
}
