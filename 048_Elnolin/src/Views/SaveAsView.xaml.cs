using System.ComponentModel.Composition;
using System.Windows.Controls;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;

namespace Elnolin.Views
{
    /// <summary>
    /// The items being saved to a file, by their titles.
    /// </summary>
    [ExportView("MainViewMode.SaveAs")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class SaveAsView : UserControl
    {
        public SaveAsView()
        {
            InitializeComponent();
            DataContext = Locator.Instance.ViewModels["MainViewMode.SaveAs"];
        }
    }
}
