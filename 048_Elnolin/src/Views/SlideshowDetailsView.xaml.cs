using System.ComponentModel.Composition;
using System.Windows.Controls;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;

namespace Elnolin.Views
{
    /// <summary>
    /// The details of the slideshow shown (the item context): its name, theme, slide duration and items.
    /// </summary>
    [ExportView("MainViewMode.SlideshowDetails")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class SlideshowDetailsView : UserControl
    {
        public SlideshowDetailsView()
        {
            InitializeComponent();
            DataContext = Locator.Instance.ViewModels["MainViewMode.SlideshowDetails"];
        }
    }
}
