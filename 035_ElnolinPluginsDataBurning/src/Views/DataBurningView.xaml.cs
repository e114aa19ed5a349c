using System.ComponentModel.Composition;
using System.Windows.Controls;
using Elnolin.Sdk.Attributes;

namespace Elnolin.Plugins.DataBurning.Views
{
    /// <summary>
    /// The data burning screen: the compilation's folder tree, the commands that add to it, and the
    /// recorder that burns it with its progress and result. Its data context is DataBurningViewModel.
    /// </summary>
    [ExportView("DataBurning.Default")]
    [ExportView("DataBurning.DataBurningViewModel")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class DataBurningView : UserControl
    {
        public DataBurningView()
        {
            this.InitializeComponent();
        }
    }
}
