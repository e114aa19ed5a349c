/*
 * Code-behind for a composition items container that is exported as the context menu container of
 * the movie, movie smart album and movie album browsing modes. It only loads its XAML, and
 * NonShared gives each import a new instance.
 */
using System.ComponentModel.Composition;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Composition;

namespace Elnolin.Views
{
	/// <summary>
	/// Interaction logic for MovieBrowsingContextMenu.xaml
	/// </summary>
	[ExportMenuContainer("MainViewMode.MovieBrowsing")]
	[ExportMenuContainer("MainViewMode.MovieSmartAlbumBrowsing")]
	[ExportMenuContainer("MainViewMode.MovieAlbumBrowsing")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class MovieBrowsingCompositeContextMenu : CompositionItemsContainer
	{
		public MovieBrowsingCompositeContextMenu()
		{
			InitializeComponent();
		}
	}
}
