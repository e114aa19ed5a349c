/*
 * Exposes a fixed set of text resources as static read-only string properties, each of which
 * passes its own name, written as a string literal, to StringLoader.LoadString and returns
 * whatever that call gives back. The class has no fields and keeps no state, so every property
 * read is an independent lookup and there is no order in which members must be read. Callers read
 * members such as Strings.IDS_MUSIC, and the only link between a property and its resource entry
 * is the literal key inside that property's getter.
 */
namespace MiniHub.Resources
{
    using System.Diagnostics.CodeAnalysis;
    using Elnolin.Sdk.Resources;

    /// <summary>
    /// A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal static class Strings
    {
        /// <summary>
        /// The SuppressMessage attribute only tells code analysis to skip rule CA1811 for this
        /// property and has no effect at run time; every property in this class carries the same
        /// attribute. The getter passes the key IDS_IMAGE_VIDEO, spelled exactly like the property
        /// name, which is the pattern each property here follows, so a new entry needs both a
        /// matching literal and a matching resource key.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_IMAGE_VIDEO
        {
            // Nothing is cached in this class, so each read of the property calls LoadString again
            // rather than reusing an earlier result.
            get { return StringLoader.LoadString("IDS_IMAGE_VIDEO"); }
        }

        /// <summary>
        /// IDS_IMAGE and IDS_VIDEO are separate keys from the combined IDS_IMAGE_VIDEO above, so
        /// each resolves to its own entry and none is built from the others.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_IMAGE
        {
            get { return StringLoader.LoadString("IDS_IMAGE"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_VIDEO
        {
            get { return StringLoader.LoadString("IDS_VIDEO"); }
        }

        /// <summary>
        /// Singular and plural wording are separate keys here, for example IDS_IMAGE versus
        /// IDS_IMAGES. This class does no pluralization, so choosing the right one for a count is
        /// left to the code that reads these properties.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_IMAGES
        {
            get { return StringLoader.LoadString("IDS_IMAGES"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_VIDEOS
        {
            get { return StringLoader.LoadString("IDS_VIDEOS"); }
        }

        /// <summary>
        /// IDS_MOVIES, IDS_TVSHOWS and IDS_MUSIC follow the same one-key-per-property lookup, with
        /// no shared helper beyond the single LoadString call.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_MOVIES
        {
            get { return StringLoader.LoadString("IDS_MOVIES"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_TVSHOWS
        {
            get { return StringLoader.LoadString("IDS_TVSHOWS"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_MUSIC
        {
            get { return StringLoader.LoadString("IDS_MUSIC"); }
        }

        /// <summary>
        /// The IDS_MENUPANE_ prefix is part of the literal key, so IDS_MENUPANE_IMAGE_VIDEO and
        /// IDS_IMAGE_VIDEO are two distinct lookups even though they differ only by that prefix.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_MENUPANE_IMAGE_VIDEO
        {
            get { return StringLoader.LoadString("IDS_MENUPANE_IMAGE_VIDEO"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_MENUPANE_IMAGE
        {
            get { return StringLoader.LoadString("IDS_MENUPANE_IMAGE"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_MENUPANE_VIDEO
        {
            get { return StringLoader.LoadString("IDS_MENUPANE_VIDEO"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_MENUPANE_MOVIE
        {
            get { return StringLoader.LoadString("IDS_MENUPANE_MOVIE"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_MENUPANE_TVSHOW
        {
            get { return StringLoader.LoadString("IDS_MENUPANE_TVSHOW"); }
        }

        /// <summary>
        /// IDS_MENUPANE_FACES and the menu-pane keys that follow each pass one fixed key. Editing
        /// the literal in a getter redirects that property to a different resource entry without
        /// any compile-time error.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_MENUPANE_FACES
        {
            get { return StringLoader.LoadString("IDS_MENUPANE_FACES"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_MENUPANE_TAGS
        {
            get { return StringLoader.LoadString("IDS_MENUPANE_TAGS"); }
        }

        /// <summary>
        /// This key is separate from IDS_MENUPANE_TAGS just above. The getter asks for this one key
        /// only, and no fallback from one key to the other is done in this class.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_MENUPANE_TAGS_ALTERNATIVE
        {
            get { return StringLoader.LoadString("IDS_MENUPANE_TAGS_ALTERNATIVE"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_MENUPANE_ALBUMS
        {
            get { return StringLoader.LoadString("IDS_MENUPANE_ALBUMS"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_MENUPANE_WATCHLISTS
        {
            get { return StringLoader.LoadString("IDS_MENUPANE_WATCHLISTS"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_MENUPANE_GENRES
        {
            get { return StringLoader.LoadString("IDS_MENUPANE_GENRES"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_MENUPANE_ARTISTS
        {
            get { return StringLoader.LoadString("IDS_MENUPANE_ARTISTS"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_MENUPANE_TITLES
        {
            get { return StringLoader.LoadString("IDS_MENUPANE_TITLES"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_MENUPANE_PLAYLISTS
        {
            get { return StringLoader.LoadString("IDS_MENUPANE_PLAYLISTS"); }
        }

        /// <summary>
        /// The two tooltip properties each return only the text for their own key; attaching it to
        /// a control is done by the reader of the property.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_FACES_ONLY_TOOLTIP
        {
            get { return StringLoader.LoadString("IDS_FACES_ONLY_TOOLTIP"); }
        }

        /// <summary>
        /// The key IDS_FULLFOTO_TOOLTIP is used as it stands. The literal must match the resource
        /// entry character for character, so correcting its spelling in only one place would break
        /// the lookup.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_FULLFOTO_TOOLTIP
        {
            get { return StringLoader.LoadString("IDS_FULLFOTO_TOOLTIP"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_MARKED
        {
            get { return StringLoader.LoadString("IDS_MARKED"); }
        }

        /// <summary>
        /// The IDS_SMART_ALBUM_ keys that start here are independent entries that share a prefix,
        /// and no common part of their text is assembled in this class.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_SMART_ALBUM_RECENTLY_ADDED_TITLE
        {
            get { return StringLoader.LoadString("IDS_SMART_ALBUM_RECENTLY_ADDED_TITLE"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_SMART_ALBUM_RECENTLY_MODIFIED_TITLE
        {
            get { return StringLoader.LoadString("IDS_SMART_ALBUM_RECENTLY_MODIFIED_TITLE"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_SMART_ALBUM_RATED
        {
            get { return StringLoader.LoadString("IDS_SMART_ALBUM_RATED"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_SMART_ALBUM_RECENTLY_PLAYED
        {
            get { return StringLoader.LoadString("IDS_SMART_ALBUM_RECENTLY_PLAYED"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_SMART_ALBUM_RECENTLY_WATCHED
        {
            get { return StringLoader.LoadString("IDS_SMART_ALBUM_RECENTLY_WATCHED"); }
        }
        
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_SMART_ALBUM_LAST_RELEASED
        {
            get { return StringLoader.LoadString("IDS_SMART_ALBUM_LAST_RELEASED"); }
        }

        /// <summary>
        /// The time-span keys from here to IDS_LAST_MONTH are independent of one another. Their
        /// order in this file has no effect, because every getter builds no text of its own and
        /// resolves only its own key.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_LAST_FOUR_WEEKS
        {
            get { return StringLoader.LoadString("IDS_LAST_FOUR_WEEKS"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_LAST_TWO_WEEKS
        {
            get { return StringLoader.LoadString("IDS_LAST_TWO_WEEKS"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_LAST_WEEK
        {
            get { return StringLoader.LoadString("IDS_LAST_WEEK"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_LAST_TWO_YEARS
        {
            get { return StringLoader.LoadString("IDS_LAST_TWO_YEARS"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_LAST_YEAR
        {
            get { return StringLoader.LoadString("IDS_LAST_YEAR"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_LAST_SIX_MONTHS
        {
            get { return StringLoader.LoadString("IDS_LAST_SIX_MONTHS"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_LAST_TWO_MONTHS
        {
            get { return StringLoader.LoadString("IDS_LAST_TWO_MONTHS"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_LAST_MONTH
        {
            get { return StringLoader.LoadString("IDS_LAST_MONTH"); }
        }
        
        /// <summary>
        /// A tooltip key outside the menu-pane group. Like every getter here, it passes a fixed
        /// literal and never a value computed at run time.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_MEDIAITEM_FILTERBY_TOOLTIP
        {
            get { return StringLoader.LoadString("IDS_MEDIAITEM_FILTERBY_TOOLTIP"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_EXTERNALPLAYLIST_OPTIONDLG_EXTERNAL_PLAYLIST
        {
            get { return StringLoader.LoadString("IDS_EXTERNALPLAYLIST_OPTIONDLG_EXTERNAL_PLAYLIST"); }
        }

        /// <summary>
        /// The IDS_TAGS_ keys from here on are separate lookups, so a label and its neighbours can
        /// be changed in the resource data without touching this class.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_TAGS_TAG_NAME
        {
            get { return StringLoader.LoadString("IDS_TAGS_TAG_NAME"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_TAGS_CLEAR_SELECTION
        {
            get { return StringLoader.LoadString("IDS_TAGS_CLEAR_SELECTION"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_RESULTS
        {
            get { return StringLoader.LoadString("IDS_RESULTS"); }
        }

        /// <summary>
        /// The key IDS_TAGS_ALL_CONTAINT_ITEMS is used as it stands, and
        /// IDS_TAGS_NOT_CONTAINT_ITEMS below uses the same spelling. Both literals must keep
        /// matching their resource entries exactly.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_TAGS_ALL_CONTAINT_ITEMS
        {
            get { return StringLoader.LoadString("IDS_TAGS_ALL_CONTAINT_ITEMS"); }
        }

        /// <summary>
        /// Returned as a standalone piece of text. Any joining of it with other tag strings is done
        /// outside this class.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_TAGS_AND
        {
            get { return StringLoader.LoadString("IDS_TAGS_AND"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_TAGS_NOT_CONTAINT_ITEMS
        {
            get { return StringLoader.LoadString("IDS_TAGS_NOT_CONTAINT_ITEMS"); }
        }

        /// <summary>
        /// Three related keys follow: IDS_TAGS_FROM_SEARCH, IDS_TAGS_IN_SEARCH_RESULTS and
        /// IDS_TAGS_FROM_SEARCH_RESULTS. Each one is looked up on its own.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_TAGS_FROM_SEARCH
        {
            get { return StringLoader.LoadString("IDS_TAGS_FROM_SEARCH"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_TAGS_IN_SEARCH_RESULTS
        {
            get { return StringLoader.LoadString("IDS_TAGS_IN_SEARCH_RESULTS"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_TAGS_FROM_SEARCH_RESULTS
        {
            get { return StringLoader.LoadString("IDS_TAGS_FROM_SEARCH_RESULTS"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_INCLUDE_FOLDERS
        {
            get { return StringLoader.LoadString("IDS_INCLUDE_FOLDERS"); }
        }

        /// <summary>
        /// The playlist, album and watchlist keys from here to IDS_ALL_ALBUMS each come in plain
        /// and IDS_SMART_ forms that are resolved separately, and neither form is derived from the
        /// other.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_SMART_PLAYLISTS
        {
            get { return StringLoader.LoadString("IDS_SMART_PLAYLISTS"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PLAYLISTS
        {
            get { return StringLoader.LoadString("IDS_PLAYLISTS"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_ALL_PLAYLISTS
        {
            get { return StringLoader.LoadString("IDS_ALL_PLAYLISTS"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_ALBUMS
        {
            get { return StringLoader.LoadString("IDS_ALBUMS"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_SMART_ALBUMS
        {
            get { return StringLoader.LoadString("IDS_SMART_ALBUMS"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_WATCHLISTS
        {
            get { return StringLoader.LoadString("IDS_WATCHLISTS"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_SMART_WATCHLISTS
        {
            get { return StringLoader.LoadString("IDS_SMART_WATCHLISTS"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_ALL_ALBUMS
        {
            get { return StringLoader.LoadString("IDS_ALL_ALBUMS"); }
        }

        /// <summary>
        /// The face keys from here are three independent lookups. Any link between the confirmed
        /// and the suggested text exists only in the resource data.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_FACE_GROUPS
        {
            get { return StringLoader.LoadString("IDS_FACE_GROUPS"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_FACES_CONFIRMED
        {
            get { return StringLoader.LoadString("IDS_FACES_CONFIRMED"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_FACES_SUGGESTED
        {
            get { return StringLoader.LoadString("IDS_FACES_SUGGESTED"); }
        }

        /// <summary>
        /// The key IDS_ELLEMEX_OPEN_WITH_MEDIAHOME is used as it stands and is resolved like every
        /// other key here.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_ELLEMEX_OPEN_WITH_MEDIAHOME
        {
            get { return StringLoader.LoadString("IDS_ELLEMEX_OPEN_WITH_MEDIAHOME"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_SEARCH_RESULTS_INFO
        {
            get { return StringLoader.LoadString("IDS_SEARCH_RESULTS_INFO"); }
        }

        /// <summary>
        /// The IDS_EMPTY_ keys from here to IDS_EMPTY_PLACE_GROUP each give one fixed text. This
        /// class does not decide which one applies to a given view.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_EMPTY_ALBUM
        {
            get { return StringLoader.LoadString("IDS_EMPTY_ALBUM"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_EMPTY_WATCHLIST
        {
            get { return StringLoader.LoadString("IDS_EMPTY_WATCHLIST"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_EMPTY_PLAYLIST
        {
            get { return StringLoader.LoadString("IDS_EMPTY_PLAYLIST"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_EMPTY_NAMED_PERSON
        {
            get { return StringLoader.LoadString("IDS_EMPTY_NAMED_PERSON"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_EMPTY_SMART_ALBUM
        {
            get { return StringLoader.LoadString("IDS_EMPTY_SMART_ALBUM"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_EMPTY_SMART_WATCHLIST
        {
            get { return StringLoader.LoadString("IDS_EMPTY_SMART_WATCHLIST"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_EMPTY_SMART_PLAYLIST
        {
            get { return StringLoader.LoadString("IDS_EMPTY_SMART_PLAYLIST"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_EMPTY_TAGS
        {
            get { return StringLoader.LoadString("IDS_EMPTY_TAGS"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_EMPTY_PERSON_GROUP
        {
            get { return StringLoader.LoadString("IDS_EMPTY_PERSON_GROUP"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_EMPTY_ITEMS_MARKED
        {
            get { return StringLoader.LoadString("IDS_EMPTY_ITEMS_MARKED"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_EMPTY_PLACE_GROUP
        {
            get { return StringLoader.LoadString("IDS_EMPTY_PLACE_GROUP"); }
        }

        /// <summary>
        /// The first-start keys from here to IDS_MINIHUB_FIRSTSTARTINFO_TEXT6 are numbered
        /// separately, and this class does not combine or order them.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_MINIHUB_FIRSTSTARTINFO_HEADER
        {
            get { return StringLoader.LoadString("IDS_MINIHUB_FIRSTSTARTINFO_HEADER"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_MINIHUB_FIRSTSTARTINFO_HEADER2
        {
            get { return StringLoader.LoadString("IDS_MINIHUB_FIRSTSTARTINFO_HEADER2"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_MINIHUB_FIRSTSTARTINFO_TEXT1
        {
            get { return StringLoader.LoadString("IDS_MINIHUB_FIRSTSTARTINFO_TEXT1"); }
        }

        /// <summary>
        /// The name marks this as a format template, but nothing here calls string.Format or fills
        /// any placeholder. Any arguments are applied by the code that reads the property.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_MINIHUB_FIRSTSTARTINFO_TEXT2_FORMAT
        {
            get { return StringLoader.LoadString("IDS_MINIHUB_FIRSTSTARTINFO_TEXT2_FORMAT"); }
        }

        /// <summary>
        /// This key and IDS_MINIHUB_FIRSTSTARTINFO_TEXT2_FORMAT above are separate entries. The
        /// choice between them is not made in this class.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_MINIHUB_FIRSTSTARTINFO_TEXT2_NO_LAUNCHER
        {
            get { return StringLoader.LoadString("IDS_MINIHUB_FIRSTSTARTINFO_TEXT2_NO_LAUNCHER"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_MINIHUB_FIRSTSTARTINFO_TEXT3
        {
            get { return StringLoader.LoadString("IDS_MINIHUB_FIRSTSTARTINFO_TEXT3"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_MINIHUB_FIRSTSTARTINFO_TEXT4
        {
            get { return StringLoader.LoadString("IDS_MINIHUB_FIRSTSTARTINFO_TEXT4"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_MINIHUB_FIRSTSTARTINFO_TEXT5
        {
            get { return StringLoader.LoadString("IDS_MINIHUB_FIRSTSTARTINFO_TEXT5"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_MINIHUB_FIRSTSTARTINFO_TEXT6
        {
            get { return StringLoader.LoadString("IDS_MINIHUB_FIRSTSTARTINFO_TEXT6"); }
        }

        /// <summary>
        /// The two system tray keys each return their own text only; wiring them to menu items
        /// happens where the properties are read.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_MINIHUB_SYSTRAY_OPEN
        {
            get { return StringLoader.LoadString("IDS_MINIHUB_SYSTRAY_OPEN"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_MINIHUB_SYSTRAY_EXIT
        {
            get { return StringLoader.LoadString("IDS_MINIHUB_SYSTRAY_EXIT"); }
        }

        /// <summary>
        /// The IDS_MINIHUB_ place keys from here are three separate lookups that share a prefix.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_MINIHUB_PLACES
        {
            get { return StringLoader.LoadString("IDS_MINIHUB_PLACES"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_MINIHUB_ALL_PLACES
        {
            get { return StringLoader.LoadString("IDS_MINIHUB_ALL_PLACES"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_MINIHUB_UNASSIGNED_PLACES
        {
            get { return StringLoader.LoadString("IDS_MINIHUB_UNASSIGNED_PLACES"); }
        }

        /// <summary>
        /// Like the other format-named key, this returns the raw template with no formatting
        /// applied. IDS_ONE_ELEMENT below is a separate key, so choosing between them for a count
        /// happens outside this class.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_ELEMENTS_FORMAT_STRING
        {
            get { return StringLoader.LoadString("IDS_ELEMENTS_FORMAT_STRING"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_ONE_ELEMENT
        {
            get { return StringLoader.LoadString("IDS_ONE_ELEMENT"); }
        }

        /// <summary>
        /// The base key and the numbered keys IDS_NEW_VERSION_INSTALLED_1 to _3 are four
        /// independent lookups. This class does not concatenate or order them.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_NEW_VERSION_INSTALLED
        {
            get { return StringLoader.LoadString("IDS_NEW_VERSION_INSTALLED"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_NEW_VERSION_INSTALLED_1
        {
            get { return StringLoader.LoadString("IDS_NEW_VERSION_INSTALLED_1"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_NEW_VERSION_INSTALLED_2
        {
            get { return StringLoader.LoadString("IDS_NEW_VERSION_INSTALLED_2"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_NEW_VERSION_INSTALLED_3
        {
            get { return StringLoader.LoadString("IDS_NEW_VERSION_INSTALLED_3"); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_APP_NOT_AVAILABLE
        {
            get { return StringLoader.LoadString("IDS_APP_NOT_AVAILABLE"); }
        }

        /// <summary>
        /// The last property follows the same rule as all the others: a fixed key equal to its
        /// name, a fresh LoadString call on each read, and no stored result.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_HEADER_VIEW_BUTTON_HELP
        {
            get { return StringLoader.LoadString("IDS_HEADER_VIEW_BUTTON_HELP"); }
        }
    }
}
