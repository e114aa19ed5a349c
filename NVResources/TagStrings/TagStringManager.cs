namespace SelleVan.NVResources.TagStrings
{
    /// <summary>
    /// The tag strings (the BBCode-tagged texts) of the video editor; closed when the main window
    /// closes. No tag string table ships, so nothing is open to close.
    /// </summary>
    public class TagStringManager
    {
        private static readonly TagStringManager _instance = new TagStringManager();

        public static TagStringManager Instance
        {
            get { return _instance; }
        }

        public void Close()
        {
        }
    }
}
