using System.ComponentModel.Composition;
using System.Windows.Controls;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;

namespace Elnolin.Views
{
    /// <summary>
    /// The slideshows of the library, each with its number of items.
    /// </summary>
    [ExportView("MainViewMode.SlideshowBrowsing")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class SlideshowBrowsingView : UserControl
    {
        public SlideshowBrowsingView()
        {
            InitializeComponent();
            DataContext = Locator.Instance.ViewModels["MainViewMode.SlideshowBrowsing"];
        }
    }
}
