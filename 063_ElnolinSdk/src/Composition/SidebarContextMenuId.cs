/*
 * String ids for the sidebar's create-new context menus, one per media kind.
 */
namespace Elnolin.Sdk.Composition
{
	public static class SidebarContextMenuId
	{
		/// <summary>
		/// Each value is the class name, a dot, then the member name.
		/// </summary>
		public const string ImageCreateNew = "SidebarContextMenuId.ImageCreateNew";
		public const string VideoCreateNew = "SidebarContextMenuId.VideoCreateNew";
		public const string MovieCreateNew = "SidebarContextMenuId.MovieCreateNew";
		public const string TVShowCreateNew = "SidebarContextMenuId.TVShowCreateNew";
		public const string ProjectsCreateNew = "SidebarContextMenuId.ProjectsCreateNew";
	}
}
