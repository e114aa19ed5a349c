/*
 * Exports a selector for the music browsing view, with value 0 in its export attribute, that
 * groups items by album and, when clicked, returns the music browser to its overview.
 */
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Composition;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.Resources;

namespace Elnolin.ViewModels
{
    [ExportViewModeSelector(MainViewMode.MusicBrowsing, 0)]
    public class MusicBrowsingViewAlbumModeSelector : IClickableViewModeSelector
    {
	    public string Title => Strings.IDS_ALBUMS;
	    public object ViewMode => null;
	    public object ItemContext => MediaItemGroupingMode.Album;
	    public bool IsEnabled => true;

	    public void HandleSelectorClicked()
	    {
		    MusicBrowsingViewModelBase.BackToOverview();
	    }
    }
}
