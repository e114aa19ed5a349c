using System.Collections.Generic;
using System.ComponentModel.Composition;
using Elnolin.Sdk.Attributes;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// The recently added music of the cloud backup (the content of "MainViewMode.BackItUpRecentlyAddedBrowsing").
    /// The cloud is asked by MIME top-level type, as the cloud photo/video tab asks it. The period filter is kept
    /// for the session: no setting stores it.
    /// </summary>
    [Export]
    [ExportViewModel("MainViewMode.BackItUpRecentlyAddedMusicBrowsing")]
    public class BackItUpRecentlyAddedMusicBrowsingViewModel : BackItUpRecentlyAddedViewModelBase
    {
        protected override IEnumerable<string> MediaTypes
        {
            get
            {
                yield return "audio";
            }
        }

        protected override RecentlySmartAlbumGroupingMode FilterMode { get; set; }
    }
}
