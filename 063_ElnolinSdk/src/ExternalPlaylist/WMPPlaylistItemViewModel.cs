/*
 * Fills a playlist item from a Windows Media Player item's duration, path and named attributes.
 * Numbers are parsed with TryParse in the current culture, so a missing or malformed value leaves
 * that property unset instead of throwing.
 */
using System;
using System.IO;
using Elnolin.Sdk.ExternalPlaylist.PlaylistProvider;

namespace Elnolin.Sdk.ExternalPlaylist
{
    public class WMPPlaylistItemViewModel : ExternalPlaylistItemViewModel
    {
        public WMPPlaylistItemViewModel(WMPItemInfo info)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            this.Load(info);
        }

        private void Load(WMPItemInfo info)
        {
            // Duration is read as seconds, so a value of 215 becomes 3 minutes 35 seconds.
            this.Duration = TimeSpan.FromSeconds(info.Duration);

            string value;
            int year;
            long fileSize;

            Uri uri;
            // RelativeOrAbsolute lets a path that is not an absolute Uri still yield a relative
            // one. The file name and extension come from the raw path, so "C:\Music\a.mp3" gives
            // "a" and ".mp3".
            if (!string.IsNullOrEmpty(info.Path) && Uri.TryCreate(info.Path, UriKind.RelativeOrAbsolute, out uri))
            {
                this.Uri = uri;
                this.FileName = Path.GetFileNameWithoutExtension(info.Path);
                this.Extension = Path.GetExtension(info.Path);
            }

            if (info.TryGetAttributeValue("FileSize", out value) && long.TryParse(value, out fileSize))
            {
                this.FileSize = fileSize;
            }

            if (info.TryGetAttributeValue("WM/AlbumTitle", out value))
            {
                this.Album = value;
            }

            if (info.TryGetAttributeValue("Author", out value))
            {
                this.Artist = value;
            }

            if (info.TryGetAttributeValue("WM/Genre", out value))
            {
                this.Genre = value;
            }

            if (info.TryGetAttributeValue("Title", out value))
            {
                this.DisplayName = value;
                this.Title = value;
            }

            // track number and year
            if (info.TryGetAttributeValue("ReleaseDateYear", out value) && int.TryParse(value, out year))
            {
                this.ProductionYear = year;
            }

            // The year local is reused as the parse target for the track number.
            if (info.TryGetAttributeValue("WM/TrackNumber", out value) && int.TryParse(value, out year))
            {
                this.TrackNumber = year;
            }
        }
    }
}
