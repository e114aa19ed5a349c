using System.ComponentModel.Composition;
using System.Windows.Controls;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;

namespace Elnolin.Views
{
    /// <summary>
    /// The projects (the library's slideshows), or the content view mode chosen for them (the shared slideshows
    /// that the share dialog shows after a slideshow was shared).
    /// </summary>
    [ExportView("MainViewMode.ProjectBrowsing")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class ProjectBrowsingView : UserControl
    {
        public ProjectBrowsingView()
        {
            InitializeComponent();
            DataContext = Locator.Instance.ViewModels["MainViewMode.ProjectBrowsing"];
        }
    }
}
