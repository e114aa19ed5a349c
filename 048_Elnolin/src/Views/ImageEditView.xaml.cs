using System.ComponentModel.Composition;
using System.Windows.Controls;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;

namespace Elnolin.Views
{
    /// <summary>
    /// The photo viewer and editor: the picture shown and the strip of the pictures to step through (the one chosen
    /// there is shown); its taskbar offers the edits. Its subclasses set the mode's view model as DataContext.
    /// </summary>
    public partial class ImageEditView : UserControl
    {
        public ImageEditView()
        {
            InitializeComponent();
        }
    }

    [ExportView("MainViewMode.ImageEdit")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class LibraryImageEditView : ImageEditView
    {
        public LibraryImageEditView()
        {
            DataContext = Locator.Instance.ViewModels["MainViewMode.ImageEdit"];
        }
    }

    [ExportView("Moveit.DeviceImageEdit")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DeviceImageEditView : ImageEditView
    {
        public DeviceImageEditView()
        {
            DataContext = Locator.Instance.ViewModels["Moveit.DeviceImageEdit"];
        }
    }
}
