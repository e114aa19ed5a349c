/*
 * Builds a playlist item from a dynamic track object by copying its metadata, converting its
 * duration, and deriving a file name, extension and Uri from its location string. Any exception
 * while loading is logged as a warning, and properties set before the failure keep their values.
 */
using System;
using System.IO;
using Ellemex.Library.Extensions;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;

namespace Elnolin.Sdk.ExternalPlaylist
{
    public class ITunesCOMPlaylistItemViewModel : ExternalPlaylistItemViewModel
    {
        private const string PseudoUriPrefix = "file://localhost/";
        public ITunesCOMPlaylistItemViewModel(dynamic info)
        {
            Load(info);
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void Load(dynamic info)
        {
            try
            {
                DisplayName = info.Name;
                Title = info.Name;
                Artist = info.Artist;
                Album = info.Album;
                Genre = info.Genre;
                // Duration is read as seconds, so a value of 245 becomes 00:04:05.
                Duration = TimeSpan.FromSeconds(info.Duration);
                ProductionYear = info.Year;
                TrackNumber = info.TrackNumber;
                FileSize = info.Size;
                FileName = Path.GetFileNameWithoutExtension(info.Location);
                Extension = Path.GetExtension(info.Location);

                var location = info.Location;
                if (location != null)
                {
                    Uri uri = location.StartsWith(PseudoUriPrefix, StringComparison.OrdinalIgnoreCase) // on X both Windows paths and UNIX paths are possible 
                                ? new Uri(StringExtensions.TryUnescapeDataString(location.Substring(PseudoUriPrefix.Length)))
                                : new Uri(StringExtensions.TryUnescapeDataString(location));
                    Uri = uri;
                }
            }
            catch(Exception exc) 
            {
                // Only the message is traced, and the constructor still returns normally.
                Trace.TraceWarning(exc.Message);
            }
        }
    }
}
