using Ellemex.Library.Diagnostics;
using Elnolin.Helper;
using System.Windows.Controls;

namespace Elnolin.Views
{
    /// <summary>
    /// The view of the image and video browsing modes; its subclasses set the mode's view model as DataContext.
    /// </summary>
    public partial class ImageVideoBrowsingView : UserControl
    {
        static ImageVideoBrowsingView()
        {
            Trace.SetMark(typeof(ImageVideoBrowsingView).FullName + " (.cctor)");
            DesignerSupport.Initialize();
        }

        public ImageVideoBrowsingView()
        {
            Trace.SetMark(GetType().FullName + " (.ctor)");
            InitializeComponent();
        }
    }
}
