/*
 * Extension methods that translate between the playlist values of AlbumSortingMode and
 * ItemSortMode in both directions; the five named pairs map one to one, so converting one of them
 * either way and back returns the starting value.
 */
using System;

using Ellemex.Framework.MediaLibrary;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// Sort mode extensions.
    /// </summary>
    public static class SortModeExtensions
    {
        /// <summary>
        /// Conver AlbumSortingMode to ItemSortMode of Playlists.
        /// </summary>
        /// <param name="self">The AlbumSortingMode.</param>
        /// <returns>Item sort mode.</returns>
        public static ItemSortMode ToPlaylistSortMode(this AlbumSortingMode self)
        {
            switch (self)
            {
                case AlbumSortingMode.PlaylistDateDescending:
                    return ItemSortMode.Date;
                case AlbumSortingMode.PlaylistSortManually:
                    return ItemSortMode.Manually;
                case AlbumSortingMode.PlaylistTitleAscending:
                    return ItemSortMode.Name;
                case AlbumSortingMode.PlaylistTypeAscending:
                    return ItemSortMode.Type;
                case AlbumSortingMode.PlaylistFilenameAscending:
                    return ItemSortMode.FileName;
                // Any other AlbumSortingMode, including ones not named Playlist, yields Date, the
                // same result as PlaylistDateDescending.
                default:
                    return ItemSortMode.Date;
            }
        }

        /// <summary>
        /// Convert the ItemSortMode to AlbumSortingMode.
        /// </summary>
        /// <param name="self">The Item sort mode.</param>
        /// <returns>Album sorting mode.</returns>
        public static AlbumSortingMode ToAlbumSortingMode(this ItemSortMode self)
        {
            // This is the inverse of ToPlaylistSortMode for the five shared modes.
            switch (self)
            {
                case ItemSortMode.Date:
                    return AlbumSortingMode.PlaylistDateDescending;
                case ItemSortMode.Manually:
                    return AlbumSortingMode.PlaylistSortManually;
                case ItemSortMode.Name:
                    return AlbumSortingMode.PlaylistTitleAscending;
                case ItemSortMode.Type:
                    return AlbumSortingMode.PlaylistTypeAscending;
                case ItemSortMode.FileName:
                    return AlbumSortingMode.PlaylistFilenameAscending;
                // Any other mode, such as ItemSortMode.Rating, yields PlaylistSortManually; for
                // example Rating becomes PlaylistSortManually, and converting that back gives
                // Manually, so Rating does not survive a round trip.
                default:
                    return AlbumSortingMode.PlaylistSortManually;
            }
        }
    }
}
