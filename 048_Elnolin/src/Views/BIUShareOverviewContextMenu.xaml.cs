/*
 * Code-behind for a composition items container that is exported as the menu container for three
 * view modes: image-and-video, music and slideshow browsing. It only loads its XAML, and each
 * import gets a new instance.
 */
using System.ComponentModel.Composition;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Composition;

namespace Elnolin.Views
{
	/// <summary>
	/// Interaction logic for BIUShareOverviewContextMenu.xaml
	/// </summary>
	[ExportMenuContainer("MainViewMode.BIUShareImageAndVideoBrowsing")]
	[ExportMenuContainer("MainViewMode.BIUShareMusicBrowsing")]
	[ExportMenuContainer("MainViewMode.BIUShareSlideshowBrowsing")]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public partial class BIUShareOverviewContextMenu : CompositionItemsContainer
	{
		public BIUShareOverviewContextMenu()
		{
			InitializeComponent();
		}
	}
}
