/*
 * Supplies the video album manager's custom items to the sidebar. It mirrors the photo provider,
 * with a different category key and a different injected manager.
 */
using System.Collections;
using System.ComponentModel.Composition;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Interfaces;

namespace Elnolin.ViewModels
{
	[ExportSidebarItemsProvider("SidebarCategory.Video", 4105)]
	public class VideoAlbumItemsProvider : IItemsProvider
	{
		private readonly AlbumManagerViewModel albumCategory;

        [ImportingConstructor]
		public VideoAlbumItemsProvider(VideoAlbumManagerViewModel albumCategory)
		{
			this.albumCategory = albumCategory;
		}
		
		/// <summary>
		/// CustomItems is read on each access rather than cached at construction.
		/// </summary>
		IList IItemsProvider.Items => albumCategory.CustomItems;
	}
}
