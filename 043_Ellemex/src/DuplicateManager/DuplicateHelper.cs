/*
 * A thumbnail cache for the result views, keyed by file path with case ignored. A request for a
 * path that is not cached queues Extract once on the thumbnail dispatcher and returns
 * ImageProvider's picture for now. Extract decodes the file, freezes and caches the image, and
 * raises ThumbnailExtracted so the views can ask again. The static StopGetThumbnail flag halts
 * queued and bulk work, and CleanupThumbnialProvider empties both the cache and the set of queued
 * paths.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Media;
using System.Windows.Threading;
using Ellemex.Duplicate;
using Ellemex.MediaLibrary;

namespace Ellemex.DuplicateManager
{
    /// <summary>
    /// The thumbnails of the result views. GetThumbnailAsyc answers at once (the thumbnail made
    /// earlier, else the kind's default picture) and has the thumbnail made on the thumbnail
    /// thread; ThumbnailExtracted then tells the items to show it. Images are decoded small,
    /// videos go through the media engine (MFGetThumbnail), music keeps its default picture.
    /// </summary>
    public static class DuplicateHelper
    {
        /// <summary>
        /// The pixel size passed to the image decoder for picture thumbnails.
        /// </summary>
        private const int ThumbnailPixels = 256;

        private static readonly ConcurrentDictionary<string, ImageSource> thumbnails = new ConcurrentDictionary<string, ImageSource>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Paths that are already queued. TryAdd succeeds only for the first request, so a path is
        /// queued at most once until cleanup, even if its extraction yields nothing.
        /// </summary>
        private static readonly ConcurrentDictionary<string, bool> pending = new ConcurrentDictionary<string, bool>(StringComparer.OrdinalIgnoreCase);

        public static event EventHandler<ThumbnailExtractedEventArgs> ThumbnailExtracted;

        /// <summary>Set to stop the thumbnails still waiting to be made.</summary>
        public static bool StopGetThumbnail { get; set; }

        public static bool IsNullOrEmpty<T>(IEnumerable<T> items)
        {
            // Any reads at most one element, so a lazy sequence is not walked through.
            return items == null || !items.Any();
        }

        public static ImageSource GetThumbnailAsyc(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return ImageProvider.DefaultThumbnail;
            }
            ImageSource thumbnail;
            if (thumbnails.TryGetValue(path, out thumbnail))
            {
                return thumbnail;
            }
            // When the stop flag is set, requests are still answered from the cache, but nothing
            // new is queued.
            if (!StopGetThumbnail && pending.TryAdd(path, true))
            {
                // Background priority lets other work queued on that dispatcher run first.
                Locator.ThumbnailDispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => Extract(path)));
            }
            return ImageProvider.GetThumbnail(path);
        }

        /// <summary>Makes the thumbnails of the files ahead of the views asking for them.</summary>
        public static void BuildThumbnailProviderAsyc(List<string> files)
        {
            // Runs Extract on the calling thread, one file after another. The list is copied
            // first, so the caller may change it meanwhile. Paths done here are not added to
            // pending, but Extract skips any path that is already cached.
            foreach (var path in files.ToList())
            {
                if (StopGetThumbnail)
                {
                    return;
                }
                Extract(path);
            }
        }

        public static void CleanupThumbnialProvider()
        {
            thumbnails.Clear();
            pending.Clear();
        }

        public static void CloseBuildThumbnailTask()
        {
            StopGetThumbnail = true;
            // Unlike CloseBuildExifThumbnailTask, this also calls StopGetThumbnail on the
            // MFGetThumbnail engine.
            MFGetThumbnail.Instance.StopGetThumbnail();
        }

        public static void CloseBuildExifThumbnailTask()
        {
            StopGetThumbnail = true;
        }

        /// <summary>The folder for thumbnail files, under the user's temporary folder.</summary>
        public static string GetThumbnailTempFolder(string name)
        {
            string folder = Path.Combine(Path.GetTempPath(), name);
            // CreateDirectory does nothing when the folder already exists, so repeated calls
            // return the same path.
            Directory.CreateDirectory(folder);
            return folder;
        }

        private static void Extract(string path)
        {
            // The flag and the cache are checked again here because either may have changed after
            // the job was queued, for instance through the bulk path.
            if (StopGetThumbnail || thumbnails.ContainsKey(path))
            {
                return;
            }
            ImageSource thumbnail = null;
            try
            {
                if (Ellemex.Duplicate.Helper.FileExtensions.IsVideoFile(path))
                {
                    bool isTimeout = false;
                    using (var stream = MFGetThumbnail.Instance.GetThumbnail(path, ref isTimeout))
                    {
                        if (stream != null)
                        {
                            thumbnail = ImageProvider.CreateThumbnailImageSource(stream);
                        }
                    }
                }
                else if (Ellemex.Duplicate.Helper.FileExtensions.IsImageFile(path))
                {
                    using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        // Any other file kind gets no thumbnail, and nothing is cached for it.
                        thumbnail = ImageProvider.CreateImageSource(stream, ThumbnailPixels, 0);
                    }
                }
            }
            catch (Exception e)
            {
                // A failure is only traced. The path stays without a thumbnail and, because it is
                // still in pending, it is not queued again.
                MHStackTrace.Instance.TraceMessage(e.Message);
            }
            if (thumbnail != null)
            {
                if (thumbnail.CanFreeze)
                {
                    // Freezing lets an image built on the thumbnail thread be used by the UI
                    // thread.
                    thumbnail.Freeze();
                }
                thumbnails[path] = thumbnail;
                // The event is raised with a null sender on whichever thread ran Extract, so
                // handlers that touch the UI must go through its dispatcher.
                ThumbnailExtracted?.Invoke(null, new ThumbnailExtractedEventArgs(path));
            }
        }
    }

    public class ThumbnailExtractedEventArgs : EventArgs
    {
        public ThumbnailExtractedEventArgs(string path)
        {
            // Path is the key exactly as it was passed in, so compare it ignoring case, as the
            // cache does.
            Path = path;
        }

        public string Path { get; private set; }
    }
}
