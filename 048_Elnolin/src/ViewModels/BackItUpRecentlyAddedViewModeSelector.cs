/*
 * Exports two view mode selectors under recently-added browsing, ordered 1 and 2. They switch the
 * content to photo-and-video browsing and to music browsing. Both report themselves as always
 * enabled and carry a null item context.
 */
namespace Elnolin.ViewModels
{
	using Elnolin.Sdk.Attributes;

	[ExportViewModeSelector(MainViewMode.BackItUpRecentlyAddedBrowsing, 1)]
	public class BIURecentlyAddedImageVideoViewModeSelector: Sdk.Composition.IViewModeSelector
	{
		public string Title { get { return Elnolin.Resources.Strings.IDS_PHOTOS_AND_VIDEOS; } }
		public object ViewMode { get { return MainViewMode.BackItUpRecentlyAddedImageAndVideoBrowsing; } }
		public object ItemContext { get { return null; } }
		public bool IsEnabled { get { return true; } }
	}

	[ExportViewModeSelector(MainViewMode.BackItUpRecentlyAddedBrowsing, 2)]
	public class BIURecentlyAddedMusicViewModeSelector : Sdk.Composition.IViewModeSelector
	{
		public string Title { get { return Elnolin.Resources.Strings.IDS_MUSIC; } }
		public object ViewMode { get { return MainViewMode.BackItUpRecentlyAddedMusicBrowsing; } }
		public object ItemContext { get { return null; } }
		public bool IsEnabled { get { return true; } }
	}
}
