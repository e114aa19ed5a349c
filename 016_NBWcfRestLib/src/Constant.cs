namespace NBWcfRestLib
{
    /// <summary>
    /// Fields are mutable statics. ServiceInfo copies them in its constructor, so later changes
    /// only reach instances created afterwards.
    /// </summary>
    static public class Constant
    {
        /// <summary>
        /// Data Chunk Transfer Size, 4M
        /// </summary>
        static public int MaxChunkSize = 4 * 1024 * 1024;

        /// <summary>
        /// Service communication Message Size
        /// </summary>
        static public int MaxMessageSize = 1024;

        /// <summary>
        /// DataTime format string, "s" format, which is compatible with ISO 8601.
        /// </summary>
        static public string TimeStringFormat = "s";
    }
}
