// Stand-in for Prism 4 (Microsoft.Practices.Prism), which no registry serves: only the members the backup program calls.
namespace Microsoft.Practices.Prism.Regions
{
    /// <summary>
    /// The back and forward history of a region's navigation.
    /// </summary>
    public interface IRegionNavigationJournal
    {
        bool CanGoBack { get; }

        bool CanGoForward { get; }

        IRegionNavigationJournalEntry CurrentEntry { get; }

        void GoBack();

        void GoForward();

        void Clear();
    }

    /// <summary>
    /// One navigated URI in a journal.
    /// </summary>
    public interface IRegionNavigationJournalEntry
    {
        System.Uri Uri { get; }
    }
}
