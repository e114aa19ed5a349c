/*
 * Builds one playlist item from an iTunes track's string key/value map. It copies the name,
 * artist, album and genre text, and parses the numeric fields with the invariant culture. It then
 * turns the Location value into a Uri, a file name and an extension. A malformed numeric value
 * throws out of the constructor; only the location step catches its own failures.
 */
using System;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Library.Extensions;
using Elnolin.Sdk.ExternalPlaylist.PlaylistProvider;

namespace Elnolin.Sdk.ExternalPlaylist
{
    public class ITunesPlaylistItemViewModel : ExternalPlaylistItemViewModel
    {
        /// <summary>
        /// Matched case-insensitively at the start of Location and cut off before the Uri is built,
        /// so what remains is treated as a plain path after passing through
        /// StringExtensions.TryUnescapeDataString.
        /// </summary>
        private const string PseudoUriPrefix = "file://localhost/";

        public ITunesPlaylistItemViewModel(ITunesTrackInfo info)
        {
            this.Load(info);
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void Load(ITunesTrackInfo info)
        {
            string value;
            if (info.Values.TryGetValue("Name", out value))
            {
                // The track name serves as both the shown name and the title.
                this.DisplayName = value;
                this.Title = value;
            }

            if (info.Values.TryGetValue("Artist", out value))
            {
                this.Artist = value;
            }

            if (info.Values.TryGetValue("Album", out value))
            {
                this.Album = value;
            }

            if (info.Values.TryGetValue("Genre", out value))
            {
                this.Genre = value;
            }

            // Total Time is read as milliseconds, so "215000" becomes 3 minutes 35 seconds; a
            // track without it gets TimeSpan.Zero rather than keeping an earlier value.
            this.Duration = info.Values.TryGetValue("Total Time", out value)
                ? TimeSpan.FromMilliseconds(double.Parse(value, System.Globalization.CultureInfo.InvariantCulture))
                : TimeSpan.Zero;

            if (info.Values.TryGetValue("Year", out value))
            {
                // int.Parse throws on text that is not a whole number, and that exception leaves
                // the constructor because only the Location block below is wrapped in try.
                this.ProductionYear = int.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
            }

            if (info.Values.TryGetValue("TrackNumber", out value))
            {
                this.TrackNumber = int.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
            }

            if (info.Values.TryGetValue("Size", out value))
            {
                this.FileSize = long.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
            }

            if (info.Values.TryGetValue("Location", out value))
            {
                // Any failure while building the Uri or splitting the path is traced and
                // swallowed, so the item is still created, with whichever of Uri, FileName and
                // Extension were set before the failure.
                try
                {
                    this.Uri = value.StartsWith(PseudoUriPrefix, StringComparison.OrdinalIgnoreCase)
                        ? new Uri(
                            StringExtensions.TryUnescapeDataString(value.Substring(PseudoUriPrefix.Length)))
                        : new Uri(StringExtensions.TryUnescapeDataString(value));

                    // LocalPath gives the unescaped local path, so for "C:/Music/a.mp3" FileName
                    // is "a" and Extension is ".mp3".
                    this.FileName = System.IO.Path.GetFileNameWithoutExtension(this.Uri.LocalPath);
                    this.Extension = System.IO.Path.GetExtension(this.Uri.LocalPath);
                }
                catch (Exception ex)
                {
                    MHStackTrace.Instance.Trace(ex);
                }
            }
        }
    }
}
