/*
 * Exports a selector for the music browsing view, with value 2 in its export attribute, that
 * groups items by genre and, when clicked, returns the music browser to its overview.
 */
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Composition;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.Resources;

namespace Elnolin.ViewModels
{
    [ExportViewModeSelector(MainViewMode.MusicBrowsing, 2)]
    public class MusicBrowsingViewGenreModeSelector : IClickableViewModeSelector
    {
	    public string Title => Strings.IDS_GENRES;
	    public object ViewMode => null;
	    public object ItemContext => MediaItemGroupingMode.Genre;
	    public bool IsEnabled => true;

	    public void HandleSelectorClicked()
	    {
		    MusicBrowsingViewModelBase.BackToOverview();
	    }
    }
}
