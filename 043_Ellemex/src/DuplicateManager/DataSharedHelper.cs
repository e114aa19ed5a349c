namespace Ellemex.DuplicateManager
{
    /// <summary>
    /// The "thumbnails changed" flag that tells a thumbnail provider to drop its cached catalog.
    /// It is kept for this process; Close forgets it.
    /// </summary>
    public class DataSharedHelper
    {
        private static DataSharedHelper instance;
        private static readonly object instanceLock = new object();
        private volatile bool isThumbnailChanged;

        public static DataSharedHelper Instance
        {
            get
            {
                lock (instanceLock)
                {
                    if (instance == null)
                    {
                        instance = new DataSharedHelper();
                    }
                    return instance;
                }
            }
        }

        public bool IsThumbnailChanged
        {
            get { return isThumbnailChanged; }
        }

        public void OnThumbnailChanged(bool changed)
        {
            isThumbnailChanged = changed;
        }

        public static void Close()
        {
            lock (instanceLock)
            {
                instance = null;
            }
        }
    }
}
