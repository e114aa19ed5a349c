using System.Collections.Generic;
using System.ComponentModel.Composition;
using Elnolin.Sdk.Attributes;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// The recently added photos and videos of the cloud backup (the content of "MainViewMode.BackItUpRecentlyAddedBrowsing").
    /// The cloud is asked by MIME top-level type, as the cloud photo/video tab asks it. The period filter is kept
    /// for the session: no setting stores it.
    /// </summary>
    [Export]
    [ExportViewModel("MainViewMode.BackItUpRecentlyAddedImageAndVideoBrowsing")]
    public class BackItUpRecentlyAddedImageVideoBrowsingViewModel : BackItUpRecentlyAddedViewModelBase
    {
        protected override IEnumerable<string> MediaTypes
        {
            get
            {
                yield return "image";
                yield return "video";
            }
        }

        protected override RecentlySmartAlbumGroupingMode FilterMode { get; set; }
    }
}
