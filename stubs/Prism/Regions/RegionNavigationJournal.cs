// Stand-in for Prism 4 (Microsoft.Practices.Prism), which no registry serves: only the members the backup program calls.
using System;
using System.Collections.Generic;

namespace Microsoft.Practices.Prism.Regions
{
    /// <summary>
    /// Records each successful navigation; going back or forward navigates the region again
    /// without recording it as new.
    /// </summary>
    public class RegionNavigationJournal : IRegionNavigationJournal
    {
        private readonly Stack<IRegionNavigationJournalEntry> backStack = new Stack<IRegionNavigationJournalEntry>();
        private readonly Stack<IRegionNavigationJournalEntry> forwardStack = new Stack<IRegionNavigationJournalEntry>();
        private bool isNavigatingInternal;

        public IRegionNavigationService NavigationTarget { get; set; }

        public IRegionNavigationJournalEntry CurrentEntry { get; private set; }

        public bool CanGoBack
        {
            get { return backStack.Count > 0; }
        }

        public bool CanGoForward
        {
            get { return forwardStack.Count > 0; }
        }

        public void GoBack()
        {
            if (!CanGoBack)
                return;
            IRegionNavigationJournalEntry entry = backStack.Peek();
            InternalNavigate(entry, succeeded =>
            {
                if (!succeeded)
                    return;
                if (CurrentEntry != null)
                    forwardStack.Push(CurrentEntry);
                backStack.Pop();
                CurrentEntry = entry;
            });
        }

        public void GoForward()
        {
            if (!CanGoForward)
                return;
            IRegionNavigationJournalEntry entry = forwardStack.Peek();
            InternalNavigate(entry, succeeded =>
            {
                if (!succeeded)
                    return;
                if (CurrentEntry != null)
                    backStack.Push(CurrentEntry);
                forwardStack.Pop();
                CurrentEntry = entry;
            });
        }

        public void RecordNavigation(IRegionNavigationJournalEntry entry)
        {
            if (isNavigatingInternal)
                return;
            if (CurrentEntry != null)
                backStack.Push(CurrentEntry);
            forwardStack.Clear();
            CurrentEntry = entry;
        }

        public void Clear()
        {
            CurrentEntry = null;
            backStack.Clear();
            forwardStack.Clear();
        }

        private void InternalNavigate(IRegionNavigationJournalEntry entry, Action<bool> callback)
        {
            isNavigatingInternal = true;
            try
            {
                // A null navigation result reaches the callback here as a failure, while Prism
                // leaves the callback uncalled; this stub also clears isNavigatingInternal once
                // RequestNavigate returns, while Prism clears it in the completion callback.
                NavigationTarget.RequestNavigate(entry.Uri, result => callback(result.Result == true));
            }
            finally
            {
                isNavigatingInternal = false;
            }
        }
    }

    internal class RegionNavigationJournalEntry : IRegionNavigationJournalEntry
    {
        public RegionNavigationJournalEntry(Uri uri)
        {
            Uri = uri;
        }

        public Uri Uri { get; private set; }
    }
}
