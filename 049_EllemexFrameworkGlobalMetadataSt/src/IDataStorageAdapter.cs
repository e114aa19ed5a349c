using System;
using System.Collections.Generic;

namespace Ellemex.Framework.GlobalMetadataStore
{
    /// <summary>
    /// Adapter to the storage behind the Global Metadata Store: metadata rows of media objects,
    /// configuration values and the extractor version history. Every call works through a
    /// connector that BeginActions hands out.
    /// </summary>
    interface IDataStorageAdapter : IDisposable
    {
        bool GetMetadata(IDataStorageConnector connector, string id, DBMetadata metadata);

        DBConfiguration GetConfiguration(IDataStorageConnector connector, string key);

        bool GetExtractorVersionHistory(IDataStorageConnector connector, DBExtractorVersionHistory evInfo);

        long StoreMetadata(IDataStorageConnector connector, string id, DBMetadata md);

        void StoreConfiguration(IDataStorageConnector connector, DBConfiguration configuration);

        void StoreExtractorVersionHistory(IDataStorageConnector connector, DBExtractorVersionHistory versionInfo);

        long DeleteMetadata(IDataStorageConnector connector, string id, DBMetadata md);

        void DeleteMediaObjects(IDataStorageConnector connector, IEnumerable<string> ids, bool isOnlyAddingMark);

        IEnumerable<string> GetObjectIdsMarkingAsDeleted(IDataStorageConnector connector, int maxCount);

        void DeleteConfguration(IDataStorageConnector connector, string key);

        IEnumerable<string> GetMetadataIdsBetween(IDataStorageConnector connector, long start, long end);

        IEnumerable<DBMetadata> GetAllMetadataWhere(IDataStorageConnector connector, DBMetadata wantedValueTemplate, string condition);

        IDataStorageConnector BeginActions(BeginActionTypes actionTypes);
    }
}
