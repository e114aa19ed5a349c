using Ellemex.Library.Diagnostics;
using Elnolin.Helper;
using System.Windows.Controls;

namespace Elnolin.Views
{
    /// <summary>
    /// The view of the photo and video tag modes; its subclasses set the mode's view model as DataContext.
    /// </summary>
    public partial class ImageVideoTagsView : UserControl
    {
        static ImageVideoTagsView()
        {
            Trace.SetMark(typeof(ImageVideoTagsView).FullName + " (.cctor)");
            DesignerSupport.Initialize();
        }

        public ImageVideoTagsView()
        {
            Trace.SetMark(GetType().FullName + " (.ctor)");
            InitializeComponent();
        }
    }
}
