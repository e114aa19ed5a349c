/*
 * Hosts both segment effect panels: the constructor creates one tracker-effect and one
 * background-effect view model and exposes them through read-only properties.
 */
using System.Windows.Controls;
namespace MotionTracker.EditingUI
{
    /// <summary>
    /// Interaction logic for SegmentAllEffect.xaml
    /// </summary>
    public partial class SegmentAllEffect : UserControl
    {
        private SegmentBackgroundEffectViewModel _backgroundEffectVM;
        private SegmentEffectViewModel _trackerEffectVM;

        public SegmentAllEffect()
        {
            InitializeComponent();
            // Setting the control as its own data context lets binding paths in the markup, such
            // as TrackerEffectVM, reach the view models below.
            this.DataContext = this;

            // create tracker effects
            _trackerEffectVM = new SegmentEffectViewModel();
            _backgroundEffectVM = new SegmentBackgroundEffectViewModel();
        }

        public SegmentBackgroundEffectViewModel BackgroundEffectVM
        {
            get { return _backgroundEffectVM; }
        }

        public SegmentEffectViewModel TrackerEffectVM
        {
            get { return _trackerEffectVM; }
        }
    }
}
