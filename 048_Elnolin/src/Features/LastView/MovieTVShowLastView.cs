/*
 * Exposes one last-view object per movie and TV-show browsing destination through MEF static
 * property exports, each under its own contract name string. Each property builds its object on
 * first read by taking a part from the shared composition container, then setting its name, its
 * view mode and, for smart albums, its album type. It then caches that object in a static field.
 * The smart-album and album classes wait for their browsing view model's loaded event, then search
 * that view model's sidebar items for the matching entry and store it as ItemContext. The album
 * class also keeps a numeric key in its configuration, set through TrySelectView, to decide which
 * album matches.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using Elnolin.Sdk;
using Elnolin.Sdk.Features.LastView;
using Elnolin.Sdk.ViewModels;
using Elnolin.ViewModels;

namespace Elnolin.Features.LastView
{
    /// <summary>
    /// Export LastView factories for movies and TV shows.
    /// </summary>
    internal class MovieTVShowLastView
    {
        #region Movie

        // you can use this contract to import movie last view
        public const string MovieContractName = "Movie.All";

        /// <summary>
        /// Typed as ContentLastView rather than ILastView so the getter can set TargetView and
        /// ContentViewMode; null until Movie is first read.
        /// </summary>
        private static ContentLastView movieLastView;

        /// <summary>
        /// On first read, fetches a ContentLastView from the container and names it after its
        /// contract. It then points it at the view model exported under
        /// "MainViewMode.MovieBrowsing", and every later read returns that cached object.
        /// </summary>
        [Export(MovieContractName, typeof (ILastView))]
        public static ILastView Movie
        {
            get
            {
                if (movieLastView == null)
                {
                    movieLastView = CompositionHelper.Default.Container.GetExportedValue<ContentLastView>();
                    movieLastView.Name = MovieContractName;
                    // The "as" cast leaves TargetView null, rather than throwing, if that export
                    // is a ViewModelBase but not a MainViewModelBase. GetExportedValue itself
                    // throws when zero or several exports match the contract.
                    movieLastView.TargetView = CompositionHelper.Default.Container.GetExportedValue<ViewModelBase>("MainViewMode.MovieBrowsing") as MainViewModelBase;
                    // ViewMode and ContentViewMode both receive the same browsing mode string for
                    // the all-movies view.
                    movieLastView.ViewMode = "MainViewMode.MovieBrowsing";
                    movieLastView.ContentViewMode = "MainViewMode.MovieBrowsing";
                }

                return movieLastView;
            }
        }

        // you can use this contract to import movie last view
        public const string MovieMarkedAlbumContractName = "Movie.MarkedAlbum";

        private static ILastView movieMarkedAlbumLastView;

        /// <summary>
        /// A null field means not yet built; GetMovieSmartAlbum creates the object once and the
        /// field keeps it. Because MovieSmartAlbumLastView is NonShared, each of the five movie
        /// smart-album contracts holds its own object, differing only in Name and
        /// MovieSmartAlbumType.
        /// </summary>
        [Export(MovieMarkedAlbumContractName, typeof (ILastView))]
        public static ILastView MovieMarkedAlbum
        {
            get
            {
                if (movieMarkedAlbumLastView == null)
                {
                    movieMarkedAlbumLastView = GetMovieSmartAlbum(MovieMarkedAlbumContractName, MovieSmartAlbumType.Marked);
                }

                return movieMarkedAlbumLastView;
            }
        }

        // you can use this contract to import movie last view
        public const string MovieRatedAlbumContractName = "Movie.RatedAlbum";

        private static ILastView movieRatedAlbumLastView;

        [Export(MovieRatedAlbumContractName, typeof (ILastView))]
        public static ILastView MovieRatedAlbum
        {
            get
            {
                if (movieRatedAlbumLastView == null)
                {
                    movieRatedAlbumLastView = GetMovieSmartAlbum(MovieRatedAlbumContractName, MovieSmartAlbumType.Rated);
                }

                return movieRatedAlbumLastView;
            }
        }

        // you can use this contract to import movie last view
        public const string MovieRecentlyAddedAlbumContractName = "Movie.RecentlyAddedAlbum";

        private static ILastView movieRecentlyAddedAlbumLastView;

        [Export(MovieRecentlyAddedAlbumContractName, typeof (ILastView))]
        public static ILastView MovieRecentlyAddedAlbum
        {
            get
            {
                if (movieRecentlyAddedAlbumLastView == null)
                {
                    movieRecentlyAddedAlbumLastView = GetMovieSmartAlbum(MovieRecentlyAddedAlbumContractName, MovieSmartAlbumType.RecentlyAdded);
                }

                return movieRecentlyAddedAlbumLastView;
            }
        }

        // you can use this contract to import movie last view
        public const string MovieRecentlyWatchedAlbumContractName = "Movie.RecentlyWatchedAlbum";

        private static ILastView movieRecentlyWatchedAlbumLastView;

        [Export(MovieRecentlyWatchedAlbumContractName, typeof (ILastView))]
        public static ILastView MovieRecentlyWatchedAlbum
        {
            get
            {
                if (movieRecentlyWatchedAlbumLastView == null)
                {
                    movieRecentlyWatchedAlbumLastView = GetMovieSmartAlbum(MovieRecentlyWatchedAlbumContractName, MovieSmartAlbumType.RecentlyWatched);
                }

                return movieRecentlyWatchedAlbumLastView;
            }
        }

        // you can use this contract to import movie last view
        public const string MovieRecentlyReleasedAlbumContractName = "Movie.RecentlyReleasedAlbum";

        private static ILastView movieRecentlyReleasedAlbumLastView;

        [Export(MovieRecentlyReleasedAlbumContractName, typeof (ILastView))]
        public static ILastView MovieRecentlyReleasedAlbum
        {
            get
            {
                if (movieRecentlyReleasedAlbumLastView == null)
                {
                    movieRecentlyReleasedAlbumLastView = GetMovieSmartAlbum(MovieRecentlyReleasedAlbumContractName, MovieSmartAlbumType.RecentlyReleased);
                }

                return movieRecentlyReleasedAlbumLastView;
            }
        }


        // you can use this contract to import movie album last view
        public const string MovieAlbumContractName = "Movie.Album";

        /// <summary>
        /// Stored as IKeyedLastView so the one object can serve both export types declared on
        /// MovieAlbum.
        /// </summary>
        private static IKeyedLastView movieAlbumLastView;

        /// <summary>
        /// Two Export attributes under one contract name let importers ask for either ILastView or
        /// IKeyedLastView; both receive the object cached in movieAlbumLastView.
        /// </summary>
        [Export(MovieAlbumContractName, typeof (ILastView))]
        [Export(MovieAlbumContractName, typeof (IKeyedLastView))]
        public static IKeyedLastView MovieAlbum
        {
            get
            {
                if (movieAlbumLastView == null)
                {
                    // The local keeps the concrete MovieAlbumLastView type so Name and ViewMode
                    // can be set before the object is stored behind the interface.
                    var albumLastView = CompositionHelper.Default.Container.GetExportedValue<MovieAlbumLastView>();

                    albumLastView.Name = MovieAlbumContractName;
                    // Matches the ViewMode the MovieAlbumLastView constructor already assigns.
                    albumLastView.ViewMode = "MainViewMode.MovieAlbumBrowsing";

                    movieAlbumLastView = albumLastView;
                }

                return movieAlbumLastView;
            }
        }

        /// <summary>
        /// Each call yields a new MovieSmartAlbumLastView, because that part is NonShared. The call
        /// tags it with its contract name and the album type it will later look for, and all movie
        /// smart albums share one view mode. The calling getters cache the result, so each contract
        /// keeps the object from its first read.
        /// </summary>
        private static ILastView GetMovieSmartAlbum(string contract, MovieSmartAlbumType type)
        {
            var view = CompositionHelper.Default.Container.GetExportedValue<MovieSmartAlbumLastView>();
            view.Name = contract;
            view.ViewMode = "MainViewMode.MovieSmartAlbumBrowsing";
            view.MovieSmartAlbumType = type;
            return view;
        }

        #endregion

        #region TV Show

        // you can use this contract to import TV show last view
        public const string TVShowContractName = "TVShow.All";

        /// <summary>
        /// TV counterpart of movieLastView, typed as ContentLastView for the same reason.
        /// </summary>
        private static ContentLastView tvshowLastView;

        /// <summary>
        /// Same build steps as Movie, but targets the view model exported under
        /// "MainViewMode.TVShowBrowsing".
        /// </summary>
        [Export(TVShowContractName, typeof (ILastView))]
        public static ILastView TVShow
        {
            get
            {
                if (tvshowLastView == null)
                {
                    tvshowLastView = CompositionHelper.Default.Container.GetExportedValue<ContentLastView>();
                    tvshowLastView.Name = TVShowContractName;
                    tvshowLastView.TargetView = CompositionHelper.Default.Container.GetExportedValue<ViewModelBase>("MainViewMode.TVShowBrowsing") as MainViewModelBase;
                    tvshowLastView.ViewMode = "MainViewMode.TVShowBrowsing";
                    tvshowLastView.ContentViewMode = "MainViewMode.TVShowBrowsing";
                }

                return tvshowLastView;
            }
        }


        // you can use this contract to import TV show last view
        public const string TVShowMarkedAlbumContractName = "TVShow.MarkedAlbum";

        private static ILastView tvshowMarkedAlbumLastView;

        /// <summary>
        /// TV smart albums reuse the MovieSmartAlbumType enum. Marked here makes the lookup pick
        /// the TV album whose SmartAlbumType equals Marked.
        /// </summary>
        [Export(TVShowMarkedAlbumContractName, typeof (ILastView))]
        public static ILastView TVShowMarkedAlbum
        {
            get
            {
                if (tvshowMarkedAlbumLastView == null)
                {
                    tvshowMarkedAlbumLastView = GetTVShowSmartAlbum(TVShowMarkedAlbumContractName, MovieSmartAlbumType.Marked);
                }

                return tvshowMarkedAlbumLastView;
            }
        }

        // you can use this contract to import TV show last view
        public const string TVShowRatedAlbumContractName = "TVShow.RatedAlbum";

        private static ILastView tvshowRatedAlbumLastView;

        [Export(TVShowRatedAlbumContractName, typeof (ILastView))]
        public static ILastView TVShowRatedAlbum
        {
            get
            {
                if (tvshowRatedAlbumLastView == null)
                {
                    tvshowRatedAlbumLastView = GetTVShowSmartAlbum(TVShowRatedAlbumContractName, MovieSmartAlbumType.Rated);
                }

                return tvshowRatedAlbumLastView;
            }
        }

        // you can use this contract to import TV show last view
        public const string TVShowRecentlyAddedAlbumContractName = "TVShow.RecentlyAddedAlbum";

        private static ILastView tvshowRecentlyAddedAlbumLastView;

        [Export(TVShowRecentlyAddedAlbumContractName, typeof (ILastView))]
        public static ILastView TVShowRecentlyAddedAlbum
        {
            get
            {
                if (tvshowRecentlyAddedAlbumLastView == null)
                {
                    tvshowRecentlyAddedAlbumLastView = GetTVShowSmartAlbum(TVShowRecentlyAddedAlbumContractName, MovieSmartAlbumType.RecentlyAdded);
                }

                return tvshowRecentlyAddedAlbumLastView;
            }
        }

        // you can use this contract to import TV show last view
        public const string TVShowRecentlyWatchedAlbumContractName = "TVShow.RecentlyWatchedAlbum";

        private static ILastView tvshowRecentlyWatchedAlbumLastView;

        [Export(TVShowRecentlyWatchedAlbumContractName, typeof (ILastView))]
        public static ILastView TVShowRecentlyWatchedAlbum
        {
            get
            {
                if (tvshowRecentlyWatchedAlbumLastView == null)
                {
                    tvshowRecentlyWatchedAlbumLastView = GetTVShowSmartAlbum(TVShowRecentlyWatchedAlbumContractName, MovieSmartAlbumType.RecentlyWatched);
                }

                return tvshowRecentlyWatchedAlbumLastView;
            }
        }

        // you can use this contract to import TV show last view
        public const string TVShowRecentlyReleasedAlbumContractName = "TVShow.RecentlyReleasedAlbum";

        private static ILastView tvshowRecentlyReleasedAlbumLastView;

        [Export(TVShowRecentlyReleasedAlbumContractName, typeof (ILastView))]
        public static ILastView TVShowRecentlyReleasedAlbum
        {
            get
            {
                if (tvshowRecentlyReleasedAlbumLastView == null)
                {
                    tvshowRecentlyReleasedAlbumLastView = GetTVShowSmartAlbum(TVShowRecentlyReleasedAlbumContractName, MovieSmartAlbumType.RecentlyReleased);
                }

                return tvshowRecentlyReleasedAlbumLastView;
            }
        }

        // you can use this contract to import TV show album last view
        public const string TVShowAlbumContractName = "TVShow.Album";

        private static IKeyedLastView tvshowAlbumLastView;

        /// <summary>
        /// As with MovieAlbum, one cached TVShowAlbumLastView answers imports of both ILastView and
        /// IKeyedLastView.
        /// </summary>
        [Export(TVShowAlbumContractName, typeof (ILastView))]
        [Export(TVShowAlbumContractName, typeof (IKeyedLastView))]
        public static IKeyedLastView TVShowAlbum
        {
            get
            {
                if (tvshowAlbumLastView == null)
                {
                    var albumLastView = CompositionHelper.Default.Container.GetExportedValue<TVShowAlbumLastView>();

                    albumLastView.Name = TVShowAlbumContractName;
                    albumLastView.ViewMode = "MainViewMode.TVShowAlbumBrowsing";

                    tvshowAlbumLastView = albumLastView;
                }

                return tvshowAlbumLastView;
            }
        }

        /// <summary>
        /// Same as GetMovieSmartAlbum, but resolves a TVShowSmartAlbumLastView and uses the TV
        /// smart-album view mode. The type argument is still a MovieSmartAlbumType.
        /// </summary>
        private static ILastView GetTVShowSmartAlbum(string contract, MovieSmartAlbumType type)
        {
            var view = CompositionHelper.Default.Container.GetExportedValue<TVShowSmartAlbumLastView>();
            view.Name = contract;
            view.ViewMode = "MainViewMode.TVShowSmartAlbumBrowsing";
            view.MovieSmartAlbumType = type;
            return view;
        }

        #endregion TV Show
    }

    #region Movie Smart Album Last View

    /// <summary>
    /// NonShared makes the container build a new instance per request, which lets each movie
    /// smart-album export keep its own MovieSmartAlbumType. The class hooks the smart-album
    /// browsing view model's SmartAlbumLoaded event and picks its sidebar entry by album type.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export]
    internal class MovieSmartAlbumLastView : DeferredSimpleLastView
    {
        /// <summary>
        /// The movie smart album view.
        /// </summary>
        private readonly MovieSmartAlbumBrowsingViewModel movieSmartAlbumView;

        [ImportingConstructor]
        public MovieSmartAlbumLastView(IMainViewModel mainView, MovieSmartAlbumBrowsingViewModel movieSmartAlbumView)
            : base(mainView)
        {
            // Rejects a null view model at construction, before any event subscription or
            // CustomItems access depends on it.
            if (movieSmartAlbumView == null)
            {
                throw new ArgumentNullException(nameof(movieSmartAlbumView));
            }

            this.movieSmartAlbumView = movieSmartAlbumView;
        }

        /// <summary>
        /// Set by GetMovieSmartAlbum after construction. FindSmartAlbum compares each album against
        /// it, so it must be set before LoadedFunc is invoked, or the default enum value is
        /// matched.
        /// </summary>
        public MovieSmartAlbumType MovieSmartAlbumType { get; set; }

        /// <summary>
        /// Subscribes the handler supplied by DeferredSimpleLastView to SmartAlbumLoaded.
        /// DetachLoadedEventHandler removes it only when given an equal delegate, since -= drops
        /// only a matching delegate.
        /// </summary>
        protected override void AttachLoadedEventHandler(EventHandler handler)
        {
            movieSmartAlbumView.SmartAlbumLoaded += handler;
        }

        protected override void DetachLoadedEventHandler(EventHandler handler)
        {
            movieSmartAlbumView.SmartAlbumLoaded -= handler;
        }

        /// <summary>
        /// When invoked, stores the matching album in ItemContext, or null when none matches, and
        /// returns true even when nothing was found.
        /// </summary>
        protected override Func<bool> LoadedFunc => () =>
            {
                ItemContext = FindSmartAlbum();

                return true;
            };

        /// <summary>
        /// Walks CustomItems in order and returns the first album whose SmartAlbumType equals
        /// MovieSmartAlbumType, or null. Cast is lazy, so items are cast only up to the match, and
        /// an earlier item whose ItemContext is another type throws InvalidCastException. Example:
        /// items [Marked, Rated] with MovieSmartAlbumType Rated; the first is cast and rejected,
        /// and the second is returned.
        /// </summary>
        protected virtual MovieSmartAlbumViewModel FindSmartAlbum()
        {
            return CustomItems.Select(item => item.ItemContext)
                    .Cast<MovieSmartAlbumViewModel>()
                    .FirstOrDefault(album => album.SmartAlbumType == MovieSmartAlbumType);
        }

        /// <summary>
        /// Reads the browsing view model's collection on every access, so FindSmartAlbum sees items
        /// added after construction.
        /// </summary>
        protected ObservableCollection<SidebarItem> CustomItems
        {
            get { return movieSmartAlbumView.CustomItems; }
        }
    }
    #endregion Movie Smart Album Last View

    #region TV Show Smart Album Last View

    /// <summary>
    /// TV counterpart of MovieSmartAlbumLastView, bound to TVShowSmartAlbumBrowsingViewModel and
    /// its TVShowSmartAlbumViewModel items.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export]
    internal class TVShowSmartAlbumLastView : DeferredSimpleLastView
    {
        /// <summary>
        /// The tv show smart album view.
        /// </summary>
        private readonly TVShowSmartAlbumBrowsingViewModel tvshowSmartAlbumView;

        [ImportingConstructor]
        public TVShowSmartAlbumLastView(IMainViewModel mainView, TVShowSmartAlbumBrowsingViewModel tvshowSmartAlbumView)
            : base(mainView)
        {
            if (tvshowSmartAlbumView == null)
            {
                throw new ArgumentNullException(nameof(tvshowSmartAlbumView));
            }

            this.tvshowSmartAlbumView = tvshowSmartAlbumView;
        }

        /// <summary>
        /// Typed with the movie enum; GetTVShowSmartAlbum sets it before the loaded callback needs
        /// it.
        /// </summary>
        public MovieSmartAlbumType MovieSmartAlbumType { get; set; }

        /// <summary>
        /// Same subscription rule as the movie class, against
        /// TVShowSmartAlbumBrowsingViewModel.SmartAlbumLoaded.
        /// </summary>
        protected override void AttachLoadedEventHandler(EventHandler handler)
        {
            tvshowSmartAlbumView.SmartAlbumLoaded += handler;
        }

        protected override void DetachLoadedEventHandler(EventHandler handler)
        {
            tvshowSmartAlbumView.SmartAlbumLoaded -= handler;
        }

        protected override Func<bool> LoadedFunc => () =>
            {
                ItemContext = FindSmartAlbum();

                return true;
            };

        /// <summary>
        /// Same first-match lookup as the movie class. Items before the match must carry
        /// TVShowSmartAlbumViewModel contexts, or Cast throws.
        /// </summary>
        protected virtual TVShowSmartAlbumViewModel FindSmartAlbum()
        {
            return CustomItems.Select(item => item.ItemContext)
                    .Cast<TVShowSmartAlbumViewModel>()
                    .FirstOrDefault(album => album.SmartAlbumType == MovieSmartAlbumType);
        }

        protected ObservableCollection<SidebarItem> CustomItems
        {
            get { return tvshowSmartAlbumView.CustomItems; }
        }
    }

    #endregion TV Show Smart Album Last View

    #region Movie Album Last View

    /// <summary>
    /// Remembers one movie album by a numeric key held in Configuration, and on AlbumsLoaded
    /// selects the sidebar album whose PlaylistKey equals that key.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export]
    internal class MovieAlbumLastView : DeferredSimpleLastView, IKeyedLastView
    {
        /// <summary>
        /// Name of the Configuration entry holding the album key; TrySelectView reads an entry of
        /// the same name from the caller's dictionary.
        /// </summary>
        private const string KeyKey = "key";

        /// <summary>
        /// The movie album view.
        /// </summary>
        private readonly MovieAlbumBrowsingViewModel movieAlbumBrowsingView;

        [ImportingConstructor]
        public MovieAlbumLastView(IMainViewModel mainView, MovieAlbumBrowsingViewModel movieAlbumBrowsingView)
            : base(mainView)
        {
            // Setting ViewMode here gives the object its view mode even when it is built without
            // the MovieAlbum getter.
            ViewMode = "MainViewMode.MovieAlbumBrowsing";
            this.movieAlbumBrowsingView = movieAlbumBrowsingView;
        }

        protected override void AttachLoadedEventHandler(EventHandler handler)
        {
            movieAlbumBrowsingView.AlbumsLoaded += handler;
        }

        protected override void DetachLoadedEventHandler(EventHandler handler)
        {
            movieAlbumBrowsingView.AlbumsLoaded -= handler;
        }

        /// <summary>
        /// When invoked, searches CustomItems for the album whose PlaylistKey equals Key. With no
        /// key configured, Key is -1, so ItemContext becomes null unless some album has key -1. It
        /// returns true in every case, and Cast throws on a foreign item reached before the match.
        /// </summary>
        protected override Func<bool> LoadedFunc => () =>
        {
            ItemContext = movieAlbumBrowsingView.CustomItems.Select(item => item.ItemContext)
                    .Cast<MovieAlbumViewModel>()
                    .FirstOrDefault(album => album.PlaylistKey == Key);

            return true;
        };

        /// <summary>
        /// Read from the same Configuration dictionary TrySelectView writes, and returns -1 when
        /// the entry is absent. The unboxing cast needs a boxed long: a boxed int such as 5 throws
        /// InvalidCastException. The setter always stores a long.
        /// </summary>
        public long Key
        {
            get
            {
                if (!Configuration.ContainsKey(KeyKey))
                {
                    return -1;
                }

                return (long) Configuration[KeyKey];
            }
            set => Configuration[KeyKey] = value;
        }

        /// <summary>
        /// Returns false for a null configuration, or for one without a "key" entry, before the
        /// base class sees it. Otherwise it copies the key into this object's Configuration first,
        /// so Key already returns the new value when LoadedFunc compares PlaylistKey. It then
        /// returns the base result; for example {"key": 42L} makes Key 42.
        /// </summary>
        public override bool TrySelectView(IDictionary<string, object> configuration)
        {
            if (configuration == null || !configuration.ContainsKey(KeyKey))
            {
                return false;
            }

            // The value is copied as it is, without conversion, so it must be a long for the Key
            // getter's cast to succeed.
            Configuration[KeyKey] = configuration[KeyKey];

            return base.TrySelectView(configuration);
        }

        /// <summary>
        /// Same comparison LoadedFunc performs, against whatever Key currently returns.
        /// </summary>
        private bool AlbumKeyPredicate(MovieAlbumViewModel album)
        {
            return album.PlaylistKey == Key;
        }
    }
    #endregion Movie Album Last View
}
