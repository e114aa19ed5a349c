using System.Windows.Controls;

namespace SelleVan.EditingUI
{
    /// <summary>
    /// The editing view that the editing page hosts (EditingViewManager.LoadEditingView). Its
    /// panels (library, preview, timeline) are not among the parts.
    /// </summary>
    public partial class EditingView : UserControl
    {
        public EditingView()
        {
            InitializeComponent();
        }
    }
}
