using Ellemex.Library.Diagnostics;
using Elnolin.Helper;
using System.Windows.Controls;

namespace Elnolin.Views
{
    /// <summary>
    /// The view of the photo and video album modes; its subclasses set the mode's view model as DataContext.
    /// </summary>
    public partial class AlbumBrowsingView : UserControl
    {
        static AlbumBrowsingView()
        {
            Trace.SetMark(typeof(AlbumBrowsingView).FullName + " (.cctor)");
            DesignerSupport.Initialize();
        }

        public AlbumBrowsingView()
        {
            Trace.SetMark(GetType().FullName + " (.ctor)");
            InitializeComponent();
        }
    }
}
