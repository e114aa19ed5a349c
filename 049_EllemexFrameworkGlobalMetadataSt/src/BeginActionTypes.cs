using System;

namespace Ellemex.Framework.GlobalMetadataStore
{
    /// <summary>
    /// Flags telling IDataStorageAdapter.BeginActions what to do when the connector is made
    /// </summary>
    [Flags]
    enum BeginActionTypes
    {
        None = 0,
        /// <summary>
        /// Open a transaction that lasts until the connector is disposed
        /// </summary>
        StartTransaction = 1
    }
}
