using System;

namespace Ellemex.Framework.LibracousticsContracts
{
    /// <summary>
    /// How a media query over the library's tracks is run.
    /// </summary>
    [Flags]
    public enum MediaQueryFlags
    {
        None = 0,

        /// <summary>
        /// Fetch the looked-up rows (the files behind the playlist entries) with the query.
        /// </summary>
        AddLookupFetch = 0x1,

        /// <summary>
        /// Run the query without opening a transaction first.
        /// </summary>
        NoInitialTransaction = 0x2,

        /// <summary>
        /// Apply the include option as a filter of the query.
        /// </summary>
        UseFilterQuery = 0x4
    }
}
