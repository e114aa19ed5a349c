/*
 * Code-behind for a composition items container that is exported as the context menu container of
 * the TV show, TV show album and TV show smart album browsing modes. It only loads its XAML, and
 * each import gets its own instance.
 */
using System.ComponentModel.Composition;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Composition;

namespace Elnolin.Views
{
	/// <summary>
	/// Interaction logic for TVShowBrowsingContextMenu.xaml
	/// </summary>
	[ExportMenuContainer("MainViewMode.TVShowBrowsing")]
	[ExportMenuContainer("MainViewMode.TVShowAlbumBrowsing")]
	[ExportMenuContainer("MainViewMode.TVShowSmartAlbumBrowsing")]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public partial class TVShowBrowsingContextMenu : CompositionItemsContainer
	{
		public TVShowBrowsingContextMenu()
		{
			InitializeComponent();
		}
	}
}
