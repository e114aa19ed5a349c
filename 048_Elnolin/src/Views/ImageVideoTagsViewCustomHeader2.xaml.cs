using Ellemex.Library.Diagnostics;
using Elnolin.Helper;
using System.Windows.Controls;

namespace Elnolin.Views
{
    /// <summary>
    /// The header-bar content of the photo and video tag modes (the tags chosen in the view); its subclasses set the
    /// mode's view model as DataContext.
    /// </summary>
    public partial class ImageVideoTagsViewCustomHeader2 : UserControl
    {
        static ImageVideoTagsViewCustomHeader2()
        {
            Trace.SetMark(typeof(ImageVideoTagsViewCustomHeader2).FullName + " (.cctor)");
            DesignerSupport.Initialize();
        }

        public ImageVideoTagsViewCustomHeader2()
        {
            Trace.SetMark(GetType().FullName + " (.ctor)");
            InitializeComponent();
        }
    }
}
