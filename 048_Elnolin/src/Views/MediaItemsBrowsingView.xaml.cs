using System.Linq;
using System.Windows.Controls;
using Ellemex.Library.Diagnostics;
using Ellemex.MediaLibrary;
using Elnolin.Helper;
using Elnolin.Sdk.ViewModels;
using Elnolin.ViewModels;

namespace Elnolin.Views
{
    /// <summary>
    /// The list of a browsing view model's items (its CurrentCollectionView, in its groups): the items chosen in the
    /// list are the view model's selection, a double click runs its default action and the context menu offers the
    /// menu items exported for its view mode. Its subclasses set the mode's view model as DataContext.
    /// </summary>
    public partial class MediaItemsBrowsingView : UserControl
    {
        static MediaItemsBrowsingView()
        {
            Trace.SetMark(typeof(MediaItemsBrowsingView).FullName + " (.cctor)");
            DesignerSupport.Initialize();
        }

        public MediaItemsBrowsingView()
        {
            Trace.SetMark(GetType().FullName + " (.ctor)");
            InitializeComponent();
        }

        private void contentView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var items = contentView.SelectedItems.OfType<IUIMediaItem>().ToList();
            var browsing = DataContext as IBrowsingViewModel;
            if (browsing != null)
            {
                browsing.SetSelectedItems(items);
            }

            var marked = DataContext as MarkedViewModelBase;
            if (marked != null)
            {
                marked.SetSelectedItems(items);
            }
        }
    }
}
