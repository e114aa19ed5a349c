using System.ComponentModel.Composition;
using System.Windows.Controls;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;

namespace MiniHub.Views
{
    /// <summary>
    /// The image tab's scene tags: the stack of scene tags (SceneTagStackView) and, once one is
    /// opened, its photos.
    /// </summary>
    [ExportView("MainViewMode.ImageSceneTagBrowsing")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class ImageSceneTagBrowsingView : UserControl
    {
        public ImageSceneTagBrowsingView()
        {
            InitializeComponent();
            DataContext = Locator.Instance.ViewModels["MainViewMode.ImageSceneTagBrowsing"];
        }
    }
}
