/*
 * Exposes separate selected lists for TV shows, seasons and episodes, plus the view mode.
 * ITVShowItemsViewModel extends this interface with setters for them.
 */
using System.Collections.Generic;

namespace Elnolin.Sdk.ViewModels
{
    public interface ITVShowBrowsingViewModel
    {
        IList<TVShowItemViewModel> SelectedTVShows { get; }

        IList<SeasonItemViewModel> SelectedSeasons { get; }

        IList<EpisodeItemViewModel> SelectedEpisodes { get; }

        string MediaItemViewMode { get; }
    }
}
