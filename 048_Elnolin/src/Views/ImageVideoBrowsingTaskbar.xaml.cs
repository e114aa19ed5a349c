using Ellemex.Library.Diagnostics;
using Elnolin.Helper;
using System.Windows.Controls;

namespace Elnolin.Views
{
    /// <summary>
    /// The taskbar of the image and video browsing modes: its subclasses set the mode's view model as DataContext, which
    /// the composition taskbar inside inherits.
    /// </summary>
    public partial class ImageVideoBrowsingTaskbar : UserControl
    {
        static ImageVideoBrowsingTaskbar()
        {
            Trace.SetMark(typeof(ImageVideoBrowsingTaskbar).FullName + " (.cctor)");
            DesignerSupport.Initialize();
        }

        public ImageVideoBrowsingTaskbar()
        {
            Trace.SetMark(GetType().FullName + " (.ctor)");
            InitializeComponent();
        }
    }
}
