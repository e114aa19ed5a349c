namespace Elnolin.Sdk.ViewModels
{
    /// <summary>
    /// Where a selection was made.
    /// </summary>
    public enum SelectionSource
    {
        Main,
        MainView,
        Library,
        List,
        DetailView,
        DataView,
        MediaItems,
        BrowsingsAlbumsView,
        GroupingHeader,
        Area,
        FreeForm,
        Direct,
        UI
    }
}
