namespace Ellemex.Framework.MediaLibrary
{
    /// <summary>
    /// What a library view shows: the files of one media kind that lie in the folders indexed for a
    /// scanned kind (e.g. the movies of the folders scanned for "video/movie").
    /// </summary>
    public class ViewConditions
    {
        public ViewConditions(string mediaKindString, string scannedMediaKind)
        {
            MediaKindString = mediaKindString;
            ScannedMediaKind = scannedMediaKind;
        }

        /// <summary>
        /// The File.MediaKindString of the files shown.
        /// </summary>
        public string MediaKindString { get; private set; }

        /// <summary>
        /// The scanned media kind of the indexed folders whose files are shown.
        /// </summary>
        public string ScannedMediaKind { get; private set; }
    }
}
