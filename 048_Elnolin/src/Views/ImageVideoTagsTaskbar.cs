/*
 * Provides a tags taskbar control and two variants of it, one for image tags and one for video
 * tags, each exported for composition and created anew per import. The base class marks traces and
 * loads its markup. Each variant then binds the markup's taskbar element to the view model stored
 * under the same key as its export.
 */
namespace Elnolin.Views
{
    #region

    using Elnolin.Helper;
    using Elnolin.Sdk;
    using Elnolin.Sdk.Attributes;
    using Elnolin.Sdk.Controls;
    using System.ComponentModel.Composition;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Controls;
    using Trace = Ellemex.Library.Diagnostics.Trace;

    #endregion

    /// <summary>
    /// Interaction logic for ImageVideoTagsTaskbar.xaml
    /// </summary>
    public partial class ImageVideoTagsTaskbar : UserControl
    {
        static ImageVideoTagsTaskbar()
        {
            Trace.SetMark(typeof(ImageVideoTagsTaskbar).FullName + " (.cctor)");
            DesignerSupport.Initialize();
        }

        public ImageVideoTagsTaskbar()
        {
            Trace.SetMark(GetType().FullName + " (.ctor)");
            // The base constructor runs before each variant's constructor, so taskbar already
            // exists when the variants assign its DataContext.
            InitializeComponent();
        }
    }

    [ExportTaskbar("ImageVideoLibraryViewMode.ImageTags")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ImageTagsTaskbar : ImageVideoTagsTaskbar
    {
        public ImageTagsTaskbar()
        {
            taskbar.DataContext = Locator.Instance.ViewModels["ImageVideoLibraryViewMode.ImageTags"];
        }
    }

    [ExportTaskbar("ImageVideoLibraryViewMode.VideoTags")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class VideoTagsTaskbar : ImageVideoTagsTaskbar
    {
        public VideoTagsTaskbar()
        {
            taskbar.DataContext = Locator.Instance.ViewModels["ImageVideoLibraryViewMode.VideoTags"];
        }
    }
}
