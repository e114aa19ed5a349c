/*
 * Exports a selector for the music browsing view, with value 1 in its export attribute, that
 * groups items by artist and, when clicked, returns the music browser to its overview.
 */
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Composition;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.Resources;

namespace Elnolin.ViewModels
{
    [ExportViewModeSelector(MainViewMode.MusicBrowsing, 1)]
    public class MusicBrowsingViewArtistsModeSelector : IClickableViewModeSelector
    {
	    public string Title => Strings.IDS_ARTISTS;
	    public object ViewMode => null;
	    public object ItemContext => MediaItemGroupingMode.Artist;
	    public bool IsEnabled => true;

	    public void HandleSelectorClicked()
	    {
		    MusicBrowsingViewModelBase.BackToOverview();
	    }
    }
}
