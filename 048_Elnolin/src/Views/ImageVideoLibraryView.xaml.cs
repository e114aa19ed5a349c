using Ellemex.Library.Diagnostics;
using Elnolin.Helper;
using System.Windows.Controls;

namespace Elnolin.Views
{
    /// <summary>
    /// The view of the image and video library modes: the header's view mode selectors (those exported for the mode:
    /// timeline, folders, tags, places, faces...) choose the content view mode, whose view is shown below. Its subclasses
    /// name their mode and set its view model as DataContext.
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
        /// The view mode the view is exported under (e.g. "MainViewMode.ImageLibrary"), whose exported selectors the
        /// header shows.
        /// </summary>
        public string ViewMode
        {
            get { return headerBar.OuterViewMode; }
            set { headerBar.OuterViewMode = value; }
        }
    }
}
