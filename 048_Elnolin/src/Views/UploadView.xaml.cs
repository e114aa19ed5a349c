using System.ComponentModel.Composition;
using System.Windows.Controls;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;

namespace Elnolin.Views
{
    /// <summary>
    /// The upload screen: the entries being uploaded.
    /// </summary>
    [ExportView("MainViewMode.Upload")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class UploadView : UserControl
    {
        public UploadView()
        {
            DataContext = Locator.Instance.ViewModels["MainViewMode.Upload"];
            InitializeComponent();
        }
    }
}
