using Ellemex.Library.Diagnostics;
using Elnolin.Helper;
using System.Windows.Controls;

namespace Elnolin.Views
{
    /// <summary>
    /// The view of the image and video library modes; its subclasses name their mode and set its view model as
    /// DataContext.
    /// </summary>
    public partial class ImageVideoLibraryView : UserControl
    {
        static ImageVideoLibraryView()
        {
            Trace.SetMark(typeof(ImageVideoLibraryView).FullName + " (.cctor)");
            DesignerSupport.Initialize();
        }

        public ImageVideoLibraryView()
        {
            Trace.SetMark(GetType().FullName + " (.ctor)");
            InitializeComponent();
        }

        /// <summary>
        /// The view mode the view is exported under (e.g. "MainViewMode.ImageLibrary").
        /// </summary>
        public string ViewMode { get; set; }
    }
}
