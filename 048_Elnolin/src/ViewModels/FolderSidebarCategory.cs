/*
 * Sidebar entries for folders, each holding a path and nesting level, with photo and video
 * variants that fix the category id and view model handed to the base SidebarCategory. Folder
 * entries report themselves as neither categories nor library items, and their automation id comes
 * from where they sit among their parent's items.
 */
using System.Globalization;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
	public class FolderSidebarCategory : SidebarCategory
	{
		public const string AutomationIdString = "Sidebar.Folder";

		public FolderSidebarCategory(string categoryId, string viewModel, string path, string name, int level,
			object itemContext, bool isVisible = true)
			: base(categoryId, name, "", viewModel, itemContext)
		{
			Path = path;
			IsVisible = isVisible;
			Level = level;
		}

		public override string AutomationId
		{
			get
			{
				// Needs Parent set; the id follows list position, so the third item gives
				// "Sidebar.Folder.2", an item missing from the list gives "Sidebar.Folder.-1", and
				// reordering changes ids.
				int index = Parent.Items.IndexOf(this);
				return string.Format(CultureInfo.InvariantCulture, "{0}.{1}", AutomationIdString, index);
			}
		}

		public override bool IsCategory => false;

		public string Path { get; set; }
		public int Level { get; set; }

		public override bool IsLibraryItem => false;
	}

	public class ImageFolderSidebarCategory : FolderSidebarCategory
	{
		/// <summary>
		/// Only path, name, level and context vary; the category id and view model are fixed for
		/// photo folders.
		/// </summary>
		public ImageFolderSidebarCategory(string path, string name, int level, object itemContext, bool isVisible = true)
			: base("SidebarCategory.Photo", "MainViewMode.ImageLibrary", path, name, level, itemContext, isVisible)
		{
			Path = path;
			IsVisible = isVisible;
			Level = level;
		}
	}

	public class VideoFolderSidebarCategory : FolderSidebarCategory
	{
		public VideoFolderSidebarCategory(string path, string name, int level, object itemContext, bool isVisible = true)
			: base("SidebarCategory.Video", "MainViewMode.VideoLibrary", path, name, level, itemContext, isVisible)
		{
			Path = path;
			IsVisible = isVisible;
			Level = level;
		}
	}
}
