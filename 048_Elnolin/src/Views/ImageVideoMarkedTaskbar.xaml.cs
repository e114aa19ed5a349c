using Ellemex.Library.Diagnostics;
using Elnolin.Helper;
using System.Windows.Controls;

namespace Elnolin.Views
{
    /// <summary>
    /// The taskbar of the marked image and video modes: its subclasses bind the inner composition taskbar
    /// (<c>taskbar</c>) to the mode's view model.
    /// </summary>
    public partial class ImageVideoMarkedTaskbar : UserControl
    {
        static ImageVideoMarkedTaskbar()
        {
            Trace.SetMark(typeof(ImageVideoMarkedTaskbar).FullName + " (.cctor)");
            DesignerSupport.Initialize();
        }

        public ImageVideoMarkedTaskbar()
        {
            Trace.SetMark(GetType().FullName + " (.ctor)");
            InitializeComponent();
        }
    }
}
