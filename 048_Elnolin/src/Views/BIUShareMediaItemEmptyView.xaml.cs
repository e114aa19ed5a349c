/*
 * Code-behind with no logic of its own beyond loading its markup. The static constructor sets a
 * trace mark and sets up designer support once, before the first instance.
 */
using Ellemex.Library.Diagnostics;

using Elnolin.Helper;


namespace Elnolin.Views
{
    /// <summary>
    /// Interaction logic for BIUShareMediaItemEmptyView.xaml
    /// </summary>
    public partial class BIUShareMediaItemEmptyView
    {
        static BIUShareMediaItemEmptyView()
        {
            Trace.SetMark(typeof(MediaItemMusicOverThumbnailView).FullName + " (.cctor)");
            DesignerSupport.Initialize();
        }

        public BIUShareMediaItemEmptyView()
        {
            Trace.SetMark(this.GetType().FullName + " (.ctor)");

            this.InitializeComponent();
        }
    }
}
