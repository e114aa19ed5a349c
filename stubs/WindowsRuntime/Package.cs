// Stand-in for Windows.ApplicationModel.Package: an installed Store package and its app entries.
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.ApplicationModel.Core;

namespace Windows.ApplicationModel
{
    public class Package
    {
        private readonly List<AppListEntry> entries = new List<AppListEntry>();

        public Task<IReadOnlyList<AppListEntry>> GetAppListEntriesAsync()
        {
            return Task.FromResult<IReadOnlyList<AppListEntry>>(entries);
        }
    }
}
