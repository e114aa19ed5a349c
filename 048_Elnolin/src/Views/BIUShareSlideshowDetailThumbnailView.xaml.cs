/*
 * Code-behind for a thumbnail view that passes the list box selection to its
 * BIUShareSlideshowViewModel data context. The ViewModel property casts DataContext directly, so a
 * data context of any other non-null type throws instead of giving null.
 */
using System.Linq;
using System.Windows.Controls;
using System.Windows.Documents;
using Elnolin.ViewModels;
using Elnolin.Sdk.List;

namespace Elnolin.Views
{
	/// <summary>
	/// Interaction logic for BIUShareSlideshowDetailThumbnailView.xaml
	/// </summary>
	public partial class BIUShareSlideshowDetailThumbnailView : UserControl
	{
		public BIUShareSlideshowDetailThumbnailView()
		{
			InitializeComponent();
		}

		private BIUShareSlideshowViewModel ViewModel
		{
			get
			{
				return (BIUShareSlideshowViewModel)DataContext;
			}
		}

		private void thumbnailViewListBox_SelectionChanged(object sender, System.EventArgs e)
		{
			if (ViewModel != null)
			{
				var lb = sender as Elnolin.Sdk.List.ListBox;
				if (lb != null)
				{
					// Only selected items of type SlideshowViewModel are passed on, and items of
					// other types are dropped. An empty selection passes an empty list.
					ViewModel.SetSelectedItems(lb.SelectedItems.OfType<SlideshowViewModel>().ToList());
				}
			}
		}
	}
}
