/*
 * Builds image thumbnails in the background and serves them from shared static state.
 * BuildThumbnailProviderAsyc loads a list of pending file IDs and works through it from the front,
 * resizing each file with AIEngineProxy and storing the stream either in an in-memory dictionary
 * or in an ImageThumbnailProvider. The getters that end in Asyc move a requested ID to the front
 * of that list so it is built next. When no built thumbnail exists yet, GetThumbnailAsyc falls
 * back to the thumbnail embedded in a JPEG's EXIF data, which a second loop on
 * BraveRexHelper.ExifDispatcher extracts into ExifThumbnailCache. ThumbnailExtracted announces
 * each new thumbnail, StopGetThumbnail ends both loops, and CleanupThumbnialProvider releases the
 * stores and caches.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Media;
using System.Windows.Threading;

namespace BraveRex
{
    /// <summary>
    /// Carries the file ID whose thumbnail was just produced; Path holds that ID exactly as it was
    /// queued.
    /// </summary>
    public class ThumbnailExtractedEventArgs : EventArgs
    {
        public ThumbnailExtractedEventArgs(string path)
        {
            this.Path = path;
        }

        public string Path { get; set; }
    }

    public static class ThumbnailManage
    {
        public delegate void GetThumbnailFinish();

        /// <summary>
        /// Memory mode keeps every built stream in thumbnailStreamDictionary, and file mode hands
        /// them to imageThumbnailProvider; BuildThumbnailProviderAsyc picks the mode from the file
        /// count.
        /// </summary>
        public enum GetThumbnailMethod
        {
            GetThumbnailFromMemory,
            GetThumbnailFromFile
        };

        private static ImageThumbnailProvider imageThumbnailProvider;
        private static Dictionary<string, Stream> thumbnailStreamDictionary;

        /// <summary>
        /// Pending file IDs for the build loop, with index 0 processed next; always accessed under
        /// thumbnailLock.
        /// </summary>
        private static List<string> thumbnailFileName = new List<string>();
        private static object thumbnailLock = new object();

        /// <summary>
        /// Pending JPEG IDs for EXIF extraction, ordered like thumbnailFileName and guarded by
        /// exifLock.
        /// </summary>
        private static List<string> exifFileName = new List<string>();
        private static object exifLock = new object();

        /// <summary>
        /// Read by both loops on every pass, so setting it ends them after the current file.
        /// </summary>
        private static bool stopGetThumbnail = false;
        private static GetThumbnailMethod getThumbnailMethod = GetThumbnailMethod.GetThumbnailFromMemory;
        /// <summary>
        /// Reset when a build starts and set when it ends; CloseBuildThumbnailTask waits on it, and
        /// exifThumbnailEvent does the same for the EXIF loop.
        /// </summary>
        private static ManualResetEventSlim realThumbnailEvent;
        private static ManualResetEventSlim exifThumbnailEvent;

        /// <summary>
        /// Raised with a null sender on whichever thread runs the loop that produced the thumbnail,
        /// so UI handlers must marshal themselves.
        /// </summary>
        public static event EventHandler<ThumbnailExtractedEventArgs> ThumbnailExtracted;


        public static object ThumbnailLock
        {
            get { return thumbnailLock; }
        }

        public static object ExifLock
        {
            get { return exifLock; }
        }

        public static bool StopGetThumbnail
        {
            get { return stopGetThumbnail; }
            set
            {
                if (stopGetThumbnail != value)
                {
                    stopGetThumbnail = value;
                }
            }
        }

        public static GetThumbnailMethod GetThumbnailMethodType
        {
            get { return getThumbnailMethod; }
            set
            {
                if (getThumbnailMethod != value)
                {
                    getThumbnailMethod = value;
                }
            }
        }

        /// <summary>
        /// Idempotent: it only creates whichever of the provider or the dictionary is missing.
        /// </summary>
        public static void InitThumbnailProvider()
        {
            if (imageThumbnailProvider == null)
            {
                imageThumbnailProvider = new ImageThumbnailProvider();
            }

            if (thumbnailStreamDictionary == null)
            {
                thumbnailStreamDictionary = new Dictionary<string, Stream>();
            }
        }

        /// <summary>
        /// After this call the memory-mode paths that dereference thumbnailStreamDictionary without
        /// a null check need InitThumbnailProvider to run again.
        /// </summary>
        public static void CleanupThumbnialProvider()
        {
            if (imageThumbnailProvider != null)
            {
                imageThumbnailProvider.Dispose();
                imageThumbnailProvider = null;
            }

            if (thumbnailStreamDictionary != null)
            {
                thumbnailStreamDictionary.Clear();
                thumbnailStreamDictionary = null;
            }

            ImageThumbnailCache.ClearAll();
            ExifThumbnailCache.ClearAll();

            DeleteThumbnailTempFolder();
        }

        /// <summary>
        /// Does nothing when the provider has not been initialised.
        /// </summary>
        public static void AddThumbnailStreamToFile(string fileID, Stream thumbnailStream)
        {
            if (imageThumbnailProvider != null)
            {
                imageThumbnailProvider.AddThumbnailStream(fileID, thumbnailStream);
            }
        }

        /// <summary>
        /// Dictionary.Add throws if fileID is already stored and needs InitThumbnailProvider to
        /// have run first.
        /// </summary>
        public static void AddThumbnailStreamToMemory(string fileID, Stream thumbnailStream)
        {
            thumbnailStreamDictionary.Add(fileID, thumbnailStream);
        }

        /// <summary>
        /// Blocks until the running build sets the event; returns at once if no build ever started
        /// or the last one already finished.
        /// </summary>
        public static void CloseBuildThumbnailTask()
        {
            if (realThumbnailEvent != null)
            {
                realThumbnailEvent.Wait();
            }
        }

        /// <summary>
        /// Runs synchronously on the caller's thread and returns true on every path. bInit is
        /// captured before InitThumbnailProvider, so a stored stream is looked for only when the
        /// provider existed before this call; on a first build every file is resized.
        /// </summary>
        public static bool BuildThumbnailProviderAsyc(List<string> result)
        {
            if (realThumbnailEvent == null)
            {
                realThumbnailEvent = new ManualResetEventSlim(false);
            }

            realThumbnailEvent.Reset();

            bool bInit = (imageThumbnailProvider != null);
            InitThumbnailProvider();

            int fileCount = result.Count;

            // More than 2000 files switches to file storage: 2000 files stay in memory, while 2001
            // go to the provider. Because the mode changes even when the stores are reused,
            // streams held by the other store are no longer consulted.
            if (fileCount > 2000)
            {
                GetThumbnailMethodType = GetThumbnailMethod.GetThumbnailFromFile;
            }
            else
            {
                GetThumbnailMethodType = GetThumbnailMethod.GetThumbnailFromMemory;
            }

            // The pending list is replaced, not appended to, so IDs left over from an earlier
            // build are dropped.
            lock (ThumbnailLock)
            {
                thumbnailFileName.Clear();
                foreach (string str in result)
                {
                    thumbnailFileName.Add(str);
                }
            }

            string fileID = string.Empty;
            // Each pass peeks at the front ID under the lock but does the slow work outside it, so
            // getters can reorder the list in the meantime.
            do
            {
                lock (ThumbnailLock)
                {
                    // An empty list ends the loop; the stop flag is then checked after the ID is
                    // taken and again in the while condition.
                    if (thumbnailFileName.IsNullOrEmpty())
                    {
                        break;
                    }

                    if (thumbnailFileName.Count <= 0)
                    {
                        break;
                    }
                    else
                    {
                        fileID = thumbnailFileName.FirstOrDefault();
                    }
                }

                if (StopGetThumbnail)
                {
                    break;
                }

                // An empty ID is skipped, but it still reaches the Remove below, so it cannot
                // stall the loop.
                if (!fileID.IsNullOrEmpty())
                {
                    Stream stream = null;
                    try
                    {
                        if(bInit)
                        {
                            if (GetThumbnailMethodType == GetThumbnailMethod.GetThumbnailFromFile)
                            {
                                if (imageThumbnailProvider != null)
                                {
                                    stream = imageThumbnailProvider.GetThumbnailStream(fileID);
                                }
                            }
                            else
                            {
                                if (thumbnailStreamDictionary != null)
                                {
                                    thumbnailStreamDictionary.TryGetValue(fileID, out stream);
                                }
                            }
                        }
                

                        // A missing stream is produced by AI_Resize with 400 into a new
                        // MemoryStream through a StreamAdapter. ThumbnailExtracted fires before
                        // the stream is stored, so a handler that queries at once may still miss
                        // it.
                        if (stream == null)
                        {
                            Stream strmWrite = new MemoryStream();
                            using (StreamAdapter streamAdapter = new StreamAdapter(strmWrite))
                            {
                                AIEngineProxy.AI_Resize(fileID, 400, streamAdapter);
                                streamAdapter.DetachOriginal();
                                if (strmWrite != null)
                                {
                                    if (ThumbnailExtracted != null)
                                    {
                                        ThumbnailExtracted(null, new ThumbnailExtractedEventArgs(fileID));
                                    }

                                    if (GetThumbnailMethodType == GetThumbnailMethod.GetThumbnailFromFile)
                                    {
                                        if (imageThumbnailProvider != null)
                                        {
                                            imageThumbnailProvider.AddThumbnailStream(fileID, strmWrite);
                                        }
                                    }
                                    else
                                    {
                                        // The add is locked because GetThumbnailAsyc reads the
                                        // dictionary under the same lock from other threads.
                                        lock (ThumbnailLock)
                                        {
                                            thumbnailStreamDictionary.Add(fileID, strmWrite);
                                        }
                                    }

                                    strmWrite = null;
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Any failure, including Dictionary.Add on an ID already stored, is only
                        // traced, and the ID is still removed below so the loop moves on.
                        MHStackTrace.Instance.Trace(e);
                    }
                }

                lock (ThumbnailLock)
                {
                    // Removal is by value, not index, because getters may have put other IDs at
                    // the front while this one was processed.
                    thumbnailFileName.Remove(fileID);
                }
            }
            while (!StopGetThumbnail);

            // Reached on an empty list, on stop and on normal completion, releasing anyone in
            // CloseBuildThumbnailTask.
            realThumbnailEvent.Set();
            return true;
        }

        /// <summary>
        /// Looks first in ImageThumbnailCache and then in the active store. On a miss it moves the
        /// ID to the front of the build queue, then returns a cached EXIF thumbnail or queues EXIF
        /// extraction and returns null. Callers should expect null and ask again on
        /// ThumbnailExtracted. EXIF images are never put in ImageThumbnailCache, so the built
        /// thumbnail replaces them once it exists.
        /// </summary>
        public static ImageSource GetThumbnailAsyc(string fileID)
        {
            ImageSource thumbnailSource = null;

            Stream stream = null;
            thumbnailSource = ImageThumbnailCache.TryGetThumbnail(fileID);
            if (thumbnailSource == null)
            {
                if (GetThumbnailMethodType == GetThumbnailMethod.GetThumbnailFromFile)
                {
                    if (imageThumbnailProvider != null)
                    {
                        stream = imageThumbnailProvider.GetThumbnailStream(fileID);
                    }
                }
                else
                {
                    lock (ThumbnailLock)
                    {
                        if (thumbnailStreamDictionary != null)
                        {
                            thumbnailStreamDictionary.TryGetValue(fileID, out stream);
                        }
                    }
                }

                if (stream == null)
                {
                    lock (ThumbnailLock)
                    {
                        try
                        {
                            // Move to front: with [a, b, c] pending, a request for c gives [c, a,
                            // b]; an unknown ID is simply inserted first.
                            if (thumbnailFileName.FindIndex(item => item == fileID) >= 0)
                            {
                                thumbnailFileName.Remove(fileID);
                            }
                            thumbnailFileName.Insert(0, fileID);
                        }
                        catch (Exception)
                        {
                        }
                    }

                    thumbnailSource = ExifThumbnailCache.TryGetThumbnail(fileID);
                    if (thumbnailSource == null)
                    {
                        GetExifThumbnail(fileID);
                    }
                }
                else
                {
                    // The decoded image is cached so later calls return before touching the store.
                    thumbnailSource = ImageProvider.CreateImageSource(stream);
                    ImageThumbnailCache.Add(fileID, thumbnailSource);
                }
            }

            return thumbnailSource;
        }

        public static void CloseBuildExifThumbnailTask()
        {
            if (exifThumbnailEvent != null)
            {
                exifThumbnailEvent.Wait(); 
            }
        }

        /// <summary>
        /// Works through exifFileName from the front like the build loop, but only JPEGs are read;
        /// other IDs, and JPEGs without an embedded thumbnail, are removed with nothing cached.
        /// Each GetExifThumbnail call posts another run, and a run that finds the list empty
        /// returns at once.
        /// </summary>
        public static bool BuildExifThumbnailAsyc()
        {
            string fileID = string.Empty;

            if (exifThumbnailEvent == null)
            {
                exifThumbnailEvent = new ManualResetEventSlim(false);
            }

            exifThumbnailEvent.Reset();
            do
            {
                lock (ExifLock)
                {
                    if (exifFileName.IsNullOrEmpty())
                    {
                        break;
                    }
                    
                    if (exifFileName.Count <= 0)
                    {
                        break;
                    }
                    else
                    {
                        fileID = exifFileName.FirstOrDefault();
                    }
                }

                if (StopGetThumbnail)
                {
                    break;
                }
                
                if (!fileID.IsNullOrEmpty())
                {
                    if (BraveRexHelper.isJPEG(fileID))
                    {
                        try
                        {
                            var exif = ExifLibrary.ExifFile.Read(fileID);
                            if (exif.Thumbnail != null)
                            {
                                var memo = exif.Thumbnail.GetStream();

                                // Rewound so the decoder reads the embedded image from its first
                                // byte.
                                memo.Seek(0, SeekOrigin.Begin);

                                var bitmapImage = ImageProvider.CreateImageSource(memo);

                                ExifThumbnailCache.Add(fileID, bitmapImage);
                                memo.Dispose();

                                if (ThumbnailExtracted != null)
                                {
                                    ThumbnailExtracted(null, new ThumbnailExtractedEventArgs(fileID));
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            MHStackTrace.Instance.Trace(e);
                        }
                    }                                            
                }

                lock (ExifLock)
                {
                    exifFileName.Remove(fileID);
                }
            }
            while (!StopGetThumbnail);

            exifThumbnailEvent.Set();
            return true;
        }

        /// <summary>
        /// Moves the ID to the front of the EXIF queue and posts a loop run at Normal priority
        /// without waiting for it; any exception is swallowed.
        /// </summary>
        public static void GetExifThumbnail(string fileID)
        {
            lock (ExifLock)
            {
                try
                {                 
                   if (exifFileName.FindIndex(item => item == fileID) >= 0)
                    {
                        exifFileName.Remove(fileID);
                    }                 
                    exifFileName.Insert(0, fileID);
                    
                    BraveRexHelper.ExifDispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => BuildExifThumbnailAsyc()));
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Like GetThumbnailAsyc but returns the raw stream, with no caching and no EXIF fallback;
        /// a miss only moves the ID forward in the build queue. The memory branch needs
        /// InitThumbnailProvider to have run.
        /// </summary>
        public static Stream GetThumbnailStreamAsyc(string fileID)
        {
            Stream stream = null;
            if (GetThumbnailMethodType == GetThumbnailMethod.GetThumbnailFromFile)
            {
                if (imageThumbnailProvider != null)
                {
                    stream = imageThumbnailProvider.GetThumbnailStream(fileID);
                }
            }
            else
            {
                thumbnailStreamDictionary.TryGetValue(fileID, out stream);
            }

            if (stream == null)
            {
                lock (ThumbnailLock)
                {
                    try
                    {
                        if (thumbnailFileName.FindIndex(item => item == fileID) >= 0)
                        {
                            thumbnailFileName.Remove(fileID);
                        }
                        thumbnailFileName.Insert(0, fileID);
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            return stream;
        }

        /// <summary>
        /// Synchronous lookup in the cache and then the store; it never queues work, so a miss just
        /// returns null.
        /// </summary>
        public static ImageSource GetThumbnail(string fileID)
        {
            ImageSource thumbnailSource = null;

            Stream stream = null;
            thumbnailSource = ImageThumbnailCache.TryGetThumbnail(fileID);
            if (thumbnailSource == null)
            {   
                if (GetThumbnailMethodType == GetThumbnailMethod.GetThumbnailFromFile)
                {
                    if (imageThumbnailProvider != null)
                    {
                        stream = imageThumbnailProvider.GetThumbnailStream(fileID);
                    }
                }
                else
                {
                    thumbnailStreamDictionary.TryGetValue(fileID, out stream);
                }               

                if (stream != null)
                {
                    thumbnailSource = ImageProvider.CreateImageSource(stream);
                    ImageThumbnailCache.Add(fileID, thumbnailSource);
                }                
            }

            return thumbnailSource;
        }

        /// <summary>
        /// Raw store lookup that neither caches nor reorders the queue.
        /// </summary>
        public static Stream GetThumbnailStream(string fileID)
        {
            Stream stream = null;

            if (GetThumbnailMethodType == GetThumbnailMethod.GetThumbnailFromFile)
            {
                if (imageThumbnailProvider != null)
                {
                    stream = imageThumbnailProvider.GetThumbnailStream(fileID);
                }
            }
            else
            {
                thumbnailStreamDictionary.TryGetValue(fileID, out stream);
            }

            return stream;
        }

        /// <summary>
        /// True for null or no elements; Any stops at the first element. Strings count as character
        /// sequences, so an empty string is also true.
        /// </summary>
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> query)
        {
            return query == null || !query.Any();
        }

        /// <summary>
        /// Upper-cases the first character under the invariant culture, so "c:\x" gives "C"; null
        /// or empty gives a single space.
        /// </summary>
        private static string GetDriveLetter(string path)
        {
            if (!string.IsNullOrEmpty(path))
            {
                return path.Substring(0, 1).ToUpper(CultureInfo.InvariantCulture);
            }
            else
                return " ";
        }

        /// <summary>
        /// The folder is created if missing, including any missing parent folders, and its full
        /// path is returned.
        /// </summary>
        public static string GetThumbnailTempFolder(string subfolder)
        {
            string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), subfolder);
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
            return folder;
        }

        /// <summary>
        /// Only the BraveRex folder under the system temp path is removed.
        /// </summary>
        public static void DeleteThumbnailTempFolder()
        {
            // strPath falls back to the system temp path.
            string strPath = "";
            if (strPath.IsNullOrEmpty() || !Directory.Exists(strPath))
            {
                strPath = Path.GetTempPath();
            }

            if (!strPath.IsNullOrEmpty())
            {
                try
                {
                    // The trailing backslash is trimmed so only one separator is added, as in
                    // "C:\Temp\" becoming "C:\Temp\BraveRex".
                    strPath = strPath.TrimEnd('\\');
                    string BraveRexpath = strPath + "\\BraveRex";
                    if (Directory.Exists(BraveRexpath))
                    {
                       
                        CleanUp(new DirectoryInfo(BraveRexpath));
                    }
                }
                catch (Exception e)
                {
                    MHStackTrace.Instance.Trace(e);
                }
            }
        }

        /// <summary>
        /// Deletes bottom-up: files first, with each failure traced and skipped, then subfolders
        /// recursively, then the folder itself. That final non-recursive Delete fails and is traced
        /// if anything remained. Errors from GetFiles or GetDirectories are not caught here and
        /// reach DeleteThumbnailTempFolder's handler.
        /// </summary>
        private static void CleanUp(DirectoryInfo directoryInfo)
        {
            if (directoryInfo == null)
            {
                return;
            }

            FileInfo[] files = directoryInfo.GetFiles();
            foreach (FileInfo fileInfo in files)
            {
                try
                {
                    fileInfo.Delete();
                }
                catch (Exception e)
                {
                    MHStackTrace.Instance.Trace(e);
                }
            }

            DirectoryInfo[] subDirectoryInfo = directoryInfo.GetDirectories();
            foreach (DirectoryInfo subDirInfo in subDirectoryInfo)
            {
                CleanUp(subDirInfo);
            }

            try
            {
                directoryInfo.Delete(); 
            }
            catch (Exception e)
            {
                MHStackTrace.Instance.Trace(e);
            }
        }
    }
}
