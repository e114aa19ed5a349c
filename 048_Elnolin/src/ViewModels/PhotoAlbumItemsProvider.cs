/*
 * Supplies the photo album manager's custom items to the sidebar. The composition container builds
 * this provider and injects the manager into it.
 */
using System.Collections;
using System.ComponentModel.Composition;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Interfaces;

namespace Elnolin.ViewModels
{
	[ExportSidebarItemsProvider("SidebarCategory.Photo", 4105)]
	public class PhotoAlbumItemsProvider : IItemsProvider
	{
		private readonly AlbumManagerViewModel albumCategory;

		[ImportingConstructor]
		public PhotoAlbumItemsProvider(ImageAlbumManagerViewModel albumCategory)
		{
			this.albumCategory = albumCategory;
		}

		/// <summary>
		/// This is an explicit interface implementation, so Items is reachable only through an
		/// IItemsProvider reference, and it reads CustomItems on every access.
		/// </summary>
		IList IItemsProvider.Items => albumCategory.CustomItems;
	}
}
