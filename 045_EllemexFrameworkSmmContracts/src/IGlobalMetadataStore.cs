using System;
using System.Collections.Generic;

namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// The store that holds the metadata of all media objects, and the files (thumbnails) kept for
    /// their properties.
    /// </summary>
    public interface IGlobalMetadataStore
    {
        /// <summary>
        /// The newest change index.
        /// </summary>
        long LastChangeIndex { get; }

        /// <summary>
        /// The stored metadata of the object, or null when none was stored for this modification time.
        /// </summary>
        IObjectMetadata GetMetadata(IMediaObjectId objectId, DateTime fileModificationTime, IEnumerable<IPropertyKey> keySet);

        IObjectMetadata CreateEmptyObjectMetadata();

        void Store(IMediaObjectId objectId, IObjectMetadata metadata);

        /// <summary>
        /// A writer that gathers stores and writes them at the latest after the given seconds.
        /// </summary>
        IGlobalMetadataStoreWriter GetGmdsWriter(int timeoutSeconds);

        /// <summary>
        /// Where the file of the object's property is kept.
        /// </summary>
        IMediaPath GetStorageFile(IMediaObjectId objectId, IPropertyKey key);

        /// <summary>
        /// The file of the object's property, or null when none is stored for this modification time.
        /// </summary>
        IMediaPath GetFile(IMediaObjectId objectId, IPropertyKey key, DateTime fileModificationTime);

        void SetFileChanged(IMediaObjectId objectId, IPropertyKey key, DateTime fileModificationTime, PropertySource source);

        IEnumerable<MediaObjectId> GetChangedObjectIds(long start, long end);

        String GetConfiguration(String key);

        void SetConfiguration(String key, String value);
    }
}
