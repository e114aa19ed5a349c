namespace Ellemex.Framework.GlobalMetadataStore
{
    /// <summary>
    /// The single row of the ExtractorVersionHistory table
    /// </summary>
    class DBExtractorVersionHistory
    {
        public int ExtractorVersion { get; set; }

        /// <summary>
        /// Block of data stored as a whole with the version
        /// </summary>
        public byte[] FixedContent { get; set; }
    }
}
