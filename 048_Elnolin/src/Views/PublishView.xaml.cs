using System.ComponentModel.Composition;
using System.Windows.Controls;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;

namespace Elnolin.Views
{
    /// <summary>
    /// The publish screen: the entries made from the items to publish, and the ways to publish them (to a file, by
    /// upload).
    /// </summary>
    [ExportView("MainViewMode.Publish")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class PublishView : UserControl
    {
        public PublishView()
        {
            DataContext = Locator.Instance.ViewModels["MainViewMode.Publish"];
            InitializeComponent();
        }
    }
}
