/*
 * Defines lightweight album records and the rules that sort them into display groups. AlbumStub
 * carries a key, a type and a display name, and for many smart album types it swaps the given name
 * for a localized title so those entries read the same whatever their stored name. The two
 * GroupDescription subclasses read each item's Type to pick a localized group header: one for
 * general album lists, one for movie and TV show watchlists. MiniHubSmartAlbum wraps a SmartAlbum
 * entity and converts between the library's SmartAlbumType and MiniHubSmartAlbumType.
 */
using System;
using System.ComponentModel;
using System.Data.Entity.Core.Objects;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using MiniHub.Properties;
using MiniHub.Resources;
using MiniHub.Views;
using Ellemex.Framework.MediaLibrary;
using Nfx.SmmContracts;
using Elnolin.Sdk.ViewModels;
using MiniHub.Utilities;
using MiniHub.MediaHubIntegration;
using Ellemex.Framework.Logging;

using Ellemex.Framework.SmmContracts.MediaLibrary;
using System.Windows.Threading;


namespace MiniHub.ViewModels
{
    /// <summary>
    /// Fixed after construction; TVShowAlbumQuery builds one per smart album row and one per
    /// playlist row.
    /// </summary>
    internal class AlbumStub : IAlbum
    {
        /// <summary>
        /// The name argument is kept only for types not listed in the switch: a Normal album keeps
        /// the caller's name, while RecentlyAdded, MovieRecentlyAdded and TVShowRecentlyAdded all
        /// get the same recently-added title. TVShowMarked and TVShowRated are not listed, so they
        /// keep the stored name.
        /// </summary>
        public AlbumStub(long albumKey, string name, AlbumType albumType)
        {
            AlbumKey = albumKey;
            Type = albumType;
            switch (albumType)
            {
                case AlbumType.Rated:
                case AlbumType.MovieRated:
                    Name = Strings.IDS_SMART_ALBUM_RATED;
                    break;

                case AlbumType.RecentlyAdded:
                case AlbumType.MovieRecentlyAdded:
                case AlbumType.TVShowRecentlyAdded:
                    Name = Strings.IDS_SMART_ALBUM_RECENTLY_ADDED_TITLE;
                    break;

                case AlbumType.RecentlyModified:
                    Name = Strings.IDS_SMART_ALBUM_RECENTLY_MODIFIED_TITLE;
                    break;

                case AlbumType.MovieRecentlyViewed:
                case AlbumType.TVShowRecentlyViewed:
                    Name = Strings.IDS_SMART_ALBUM_RECENTLY_WATCHED;
                    break;

                case AlbumType.MovieLatelyReleased:
                case AlbumType.TVShowLatelyReleased:
                    Name = Strings.IDS_SMART_ALBUM_LAST_RELEASED;
                    break;

                case AlbumType.MovieMarked:
                    Name = Strings.IDS_MARKED;
                    break;

                case AlbumType.Marked:
                case AlbumType.PhotoMarked:
                case AlbumType.VideoMarked:
                    Name = Strings.IDS_MARKED;
                    break;

                default:
                    Name = name;
                    break;
            }

        }

        public long AlbumKey { get; private set; }

        public string Name { get; private set; }

        public AlbumType Type { get; private set; }

        /// <summary>
        /// Sort rank by type: 1 for Normal, 2 for person and pet groups, and 0 for every other
        /// type, so smart albums rank lowest.
        /// </summary>
        public int GroupingIndex
        {
            get 
            { 
                switch (Type)
                {
                    case AlbumType.Normal: return 1;
                    case AlbumType.PersonGroup:
                    case AlbumType.PetGroup: return 2;
                    default:
                        return 0;
                }
            }
        }
    }

    internal class AlbumTypeGroupDescription : GroupDescription
    {
        /// <summary>
        /// The direct cast means the view must hold only IAlbum items. Any other item throws
        /// InvalidCastException, and a null item throws NullReferenceException at album.Type.
        /// </summary>
        public override Object GroupNameFromItem(Object item, Int32 level, CultureInfo culture)
        {
            var album = (IAlbum)item;
            switch (album.Type)
            {
                // Movie and TV show albums share the plain albums header with Normal albums. Every
                // type not listed here, including all smart types, falls under the smart albums
                // header.
                case AlbumType.Normal:
                case AlbumType.MovieAlbum:
                case AlbumType.TVShowAlbum:
                    return Strings.IDS_ALBUMS;

                case AlbumType.PersonGroup:
                case AlbumType.PetGroup:
                    return Strings.IDS_FACE_GROUPS;

                default:
                    return Strings.IDS_SMART_ALBUMS;
            }
        }
    }

    internal class MovieAndTVShowGroupDescription : GroupDescription
    {
        /// <summary>
        /// Only MovieAlbum and TVShowAlbum go under the watchlists header; everything else, Normal
        /// albums included, is labelled as a smart watchlist.
        /// </summary>
        public override Object GroupNameFromItem(Object item, Int32 level, CultureInfo culture)
        {
            var album = (IAlbum)item;
            switch (album.Type)
            {
                case AlbumType.MovieAlbum:
                case AlbumType.TVShowAlbum:
                    return Strings.IDS_WATCHLISTS;

                default:
                    return Strings.IDS_SMART_WATCHLISTS;
            }
        }
    }

    /// <summary>
    /// The properties are set independently, so SmartAlbumType and MediaKind are not derived from
    /// the attached SmartAlbum entity.
    /// </summary>
    public class MiniHubSmartAlbum
    {
        public long SmartAlbumKey
        {
            // Yields 0 while no entity is attached, so 0 also serves as the key of an unset album.
            get { return SmartAlbum == null ? 0 : SmartAlbum.PKSmartAlbum; }
        }


        public MiniHubSmartAlbumType SmartAlbumType { get; set;  }

        public MediaKind MediaKind { get; set; }

        public SmartAlbum SmartAlbum { get; set; }


        public SmartAlbumViewModeInfo ViewModeInfo {get;set;}
        /// <summary>
        /// BookMark and Child both become Normal, and any library type not listed becomes None.
        /// </summary>
        static public MiniHubSmartAlbumType GetMiniHubSmartAlbumType(SmartAlbumType albumType)
        {
            switch(albumType)
            {
                case Ellemex.Framework.MediaLibrary.SmartAlbumType.RecentlyAdded:
                    return MiniHubSmartAlbumType.RecentlyAdded;
                case Ellemex.Framework.MediaLibrary.SmartAlbumType.RecentlyModified:
                    return MiniHubSmartAlbumType.RecentlyModified;
                case Ellemex.Framework.MediaLibrary.SmartAlbumType.Rated:
                    return MiniHubSmartAlbumType.Rated;
                case Ellemex.Framework.MediaLibrary.SmartAlbumType.BookMark:
                case Ellemex.Framework.MediaLibrary.SmartAlbumType.Child:
                    return MiniHubSmartAlbumType.Normal;
                default:
                    return MiniHubSmartAlbumType.None;
            }
        }

        /// <summary>
        /// Not a full inverse of GetMiniHubSmartAlbumType. Normal always maps to BookMark, so a
        /// Child album converted there and back returns as BookMark. None or any unlisted value
        /// gives default(SmartAlbumType), the enum's zero value.
        /// </summary>
        static public SmartAlbumType GetSmartAlbumType(MiniHubSmartAlbumType albumType)
        {
            switch (albumType)
            {
                case MiniHubSmartAlbumType.RecentlyAdded:
                    return Ellemex.Framework.MediaLibrary.SmartAlbumType.RecentlyAdded;
                case MiniHubSmartAlbumType.RecentlyModified:
                    return Ellemex.Framework.MediaLibrary.SmartAlbumType.RecentlyModified;
                case MiniHubSmartAlbumType.Rated:
                    return Ellemex.Framework.MediaLibrary.SmartAlbumType.Rated;
                case MiniHubSmartAlbumType.Normal:
                    return Ellemex.Framework.MediaLibrary.SmartAlbumType.BookMark;
                default:
                    return default(SmartAlbumType);
            }
        }

    }



}
