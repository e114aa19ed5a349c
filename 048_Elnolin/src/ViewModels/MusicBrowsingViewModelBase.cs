using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using Ellemex.Library;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Elnolin.Sdk;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// Base of the library's music browsing screen ("MainViewMode.MusicBrowsing"): the library's audio
    /// items, grouped by album, artist, genre or title (the grouping modes its header selectors offer).
    /// </summary>
    public abstract class MusicBrowsingViewModelBase : MainBrowsingViewModelBase, IMusicViewModel
    {
        /// <summary>
        /// The album/artist/genre overview, then the songs (the item view modes its menus are exported for).
        /// </summary>
        protected override IEnumerable<string> SupportedMediaItemViewModes
        {
            get
            {
                yield return "MediaHub.MediaItemViewMode.Music.Overview";
                yield return "MediaHub.MediaItemViewMode.Music.DetailView";
            }
        }

        /// <summary>
        /// Plays the selected songs (all shown songs when fewer than two are selected) in the hub's music player,
        /// as the device views play their music.
        /// </summary>
        public override ICommand DefaultActionCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = param => this.ActiveCollectionView != null,
                    ExecuteCallback = param =>
                    {
                        var items = this.CreateCollectionViewFromSelection();
                        if (items == null || items.IsEmpty)
                        {
                            return;
                        }

                        var player = CompositionHelper.Default.Container.GetExportedValue<BackItUpMusicPlaybackViewModel>();
                        player.Play(items);
                        this.MainView.TrySelectView("MainViewMode.BackItUpMusicPlayback");
                    }
                };
            }
        }

        protected override IEnumerable<MediaKind> MediaKinds
        {
            get
            {
                yield return MediaKind.Audio;
            }
        }

        protected override IEnumerable<MediaItemGroupingMode> RawMediaItemGroupingModes
        {
            get
            {
                yield return MediaItemGroupingMode.Album;
                yield return MediaItemGroupingMode.Artist;
                yield return MediaItemGroupingMode.Genre;
                yield return MediaItemGroupingMode.Title;
            }
        }

        protected override string ContentType
        {
            get
            {
                return "ContentType.Music";
            }
        }

        /// <summary>
        /// A header selector hands in its grouping mode as the item context: the music is read again grouped so.
        /// </summary>
        protected override void OnItemContextChanged(object oldValue, object newValue)
        {
            base.OnItemContextChanged(oldValue, newValue);
            if (newValue is MediaItemGroupingMode)
            {
                MediaItemGroupingMode = (MediaItemGroupingMode)newValue;
                InvalidateQuery(UpdateQueryMode.Default);
            }
        }

        /// <summary>
        /// The music is read when the screen is first shown.
        /// </summary>
        protected override void OnActivated()
        {
            base.OnActivated();
            if (CurrentCollectionView == null)
            {
                InvalidateQuery(UpdateQueryMode.Default);
            }
        }

        /// <summary>
        /// Shows the music browsing screen's overview (the header's album, artist and genre selectors).
        /// </summary>
        public static void BackToOverview()
        {
            var mainView = CompositionHelper.Default.Container.GetExportedValue<IMainViewModel>();
            if (mainView != null)
            {
                mainView.TrySelectOverview(MainViewMode.MusicBrowsing);
            }
        }

        /// <summary>
        /// Adds the album's group to the selected groups, or takes it out, and selects their items.
        /// </summary>
        public void SetAlbumCoverSelected(bool isSelected, CollectionViewGroup group)
        {
            var groups = SelectedGroups.Where(selected => selected != group).ToList();
            if (isSelected && group != null)
            {
                groups.Add(group);
            }

            SetSelectedGroups(groups);
        }

        /// <summary>
        /// Groups the music by the music grouping modes (album, artist, genre); title lists the songs ungrouped.
        /// </summary>
        protected override ICollectionView CreateCollectionView(IEnumerable collection, GroupDescription groupDescription)
        {
            return base.CreateCollectionView(collection, groupDescription ?? GetMusicGroupDescription(MediaItemGroupingMode));
        }

        private static GroupDescription GetMusicGroupDescription(MediaItemGroupingMode groupingMode)
        {
            switch (groupingMode)
            {
                case MediaItemGroupingMode.Album:
                    return new PropertyGroupDescription(nameof(LibraryItemViewModel.Album));
                case MediaItemGroupingMode.Artist:
                    return new PropertyGroupDescription(nameof(LibraryItemViewModel.Artist));
                case MediaItemGroupingMode.Genre:
                    return new PropertyGroupDescription(nameof(LibraryItemViewModel.Genre));
                default:
                    return null;
            }
        }
    }
}
