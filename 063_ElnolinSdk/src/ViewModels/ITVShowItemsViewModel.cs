using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Ellemex.MediaLibrary;

namespace Elnolin.Sdk.ViewModels
{
    /// <summary>
    /// Container of current folder's items and selected TVShow,Season,Episode
    /// </summary>
    public interface ITVShowItemsViewModel : ITVShowBrowsingViewModel, IDisposable
    {
        /// <summary>
        /// Disposable; dispose when leaving the view.
        /// </summary>
        ICollectionView CurrentCollectionView { get; }

        /// <summary>
        /// Redeclares MediaItemViewMode with a setter.
        /// </summary>
        string MediaItemViewMode { get; set; }

        /// <summary>
        /// Methods to change a selection of TVShows without raising an event with SelectionSource = External_Call
        /// </summary>
        /// <param name="shows"></param>
        void SetSelectedTVShows(IList<TVShowItemViewModel> shows);

        /// <summary>
        /// Methods to change a selection of TVSeasons without raising an event with SelectionSource = External_Call
        /// </summary>
        /// <param name="seasons"></param>
        void SetSelectedSeasons(IList<SeasonItemViewModel> seasons);

        /// <summary>
        /// Methods to change a selection of Episodes without raising an event with SelectionSource = External_Call
        /// </summary>
        /// <param name="episodes"></param>
        void SetSelectedEpisodes(IList<EpisodeItemViewModel> episodes);

        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "pkshow")]
        void CreateMetadata(long pkshow);

        /// <summary>
        /// Creates the metadata of every show held.
        /// </summary>
        void CreateMetadata();

        IEnumerable<IUIMediaItem> GetItems(IEnumerable<TVShowItemViewModel> shows);

        /// <summary>
        /// The episodes of every show held.
        /// </summary>
        IEnumerable<IUIMediaItem> GetItems();

        void AddEpisode(EpisodeItemViewModel episode);

        /// <summary>
        /// Returns false when the episode was not in the list.
        /// </summary>
        bool RemoveEpisode(EpisodeItemViewModel episode);

        void Clear();

        void DefaultAction();
    }
}
