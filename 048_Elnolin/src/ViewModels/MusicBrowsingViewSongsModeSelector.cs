/*
 * Exports a music browsing selector, with value 3 in its export attribute, that groups items by
 * title; it has no click handler, so it does not call BackToOverview.
 */
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Composition;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.Resources;

namespace Elnolin.ViewModels
{
    [ExportViewModeSelector(MainViewMode.MusicBrowsing, 3)]
    public class MusicBrowsingViewSongsModeSelector : IViewModeSelector
    {
	    public string Title => Strings.IDS_TITLES;
	    public object ViewMode => null;
	    public object ItemContext => MediaItemGroupingMode.Title;
	    public bool IsEnabled => true;
    }
}
