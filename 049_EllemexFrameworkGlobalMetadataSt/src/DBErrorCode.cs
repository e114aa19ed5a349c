namespace Ellemex.Framework.GlobalMetadataStore
{
    /// <summary>
    /// Kind of database failure carried by GlobalMetadataStoreDatabaseException
    /// </summary>
    enum DBErrorCode
    {
        Unknown,
        DiskFull,
        /// <summary>
        /// The operation could not be finished now and is worth retrying
        /// </summary>
        Busy,
        FatalError
    }
}
