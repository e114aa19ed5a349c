using System.Windows.Controls;

namespace MotionTracker.EditingUI
{
    /// <summary>
    /// A part of the tracker panel (EditTracker.xaml): the clip art that can be attached to a tracker,
    /// shown while the tracker view model it inherits has this part expanded.
    /// </summary>
    public partial class TextAndClipArt : UserControl
    {
        public TextAndClipArt()
        {
            InitializeComponent();
        }
    }
}
