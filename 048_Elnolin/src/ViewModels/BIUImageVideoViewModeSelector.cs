/*
 * Two view-mode selectors are exported under the key "MainViewMode.BackItUpBrowsing", one for
 * image-and-video browsing and one for music browsing. Each reports a localized title, a fixed
 * view-mode string and no item context. Both are always enabled.
 */
using Elnolin.Properties;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Composition;
using Elnolin.Sdk.Dialogs;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;
using Strings = Elnolin.Resources.Strings;

namespace Elnolin.ViewModels
{
	/// <summary>
	/// Uses the same export key as the music selector below; the second argument is 1 here and 2
	/// there.
	/// </summary>
	[ExportViewModeSelector("MainViewMode.BackItUpBrowsing", 1)]
	public class BIUImageVideoViewModeSelector : IViewModeSelector
	{
		#region IViewModeSelector Members

		public string Title
		{
			get { return Strings.IDS_PHOTOS_AND_VIDEOS; }
		}

		public object ViewMode
		{
			// BackItUpBrowsingViewModelBase.LastView compares ContentViewMode against this exact
			// string to choose the image export instead of the music one.
			get { return "MainViewMode.BackItUpImageAndVideoBrowsing"; }
		}

		public object ItemContext
		{
			get { return null; }
		}

		public bool IsEnabled
		{
			get { return true; }
		}

		#endregion
	}

	[ExportViewModeSelector("MainViewMode.BackItUpBrowsing", 2)]
	public class BIUMusicViewModeSelector : IViewModeSelector
	{
		#region IViewModeSelector Members

		public string Title
		{
			get { return Strings.IDS_MUSIC; }
		}

		public object ViewMode
		{
			get { return "MainViewMode.BackItUpMusicBrowsing"; }
		}

		public object ItemContext
		{
			get { return null; }
		}

		public bool IsEnabled
		{
			get { return true; }
		}

		#endregion
	}
}
