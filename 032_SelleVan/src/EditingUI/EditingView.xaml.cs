using System.Windows.Controls;

namespace SelleVan.EditingUI
{
    /// <summary>
    /// The editing view that the editing page hosts (EditingViewManager.LoadEditingView): the
    /// preview's playback state and the movie's tracks with their items. The editor's own panels
    /// (library, preview, timeline) are not among the parts.
    /// </summary>
    public partial class EditingView : UserControl
    {
        public EditingView()
        {
            InitializeComponent();
        }
    }
}
