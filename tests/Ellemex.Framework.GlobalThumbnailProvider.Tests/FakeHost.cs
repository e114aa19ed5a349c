using System;
using System.Collections.Generic;
using Ellemex.Framework.SmmContracts;

namespace Ellemex.Framework.GlobalThumbnailProvider.Tests
{
    // What the MEF host hands the provider: a metadata store that only keeps configuration
    // values, a path mapper with no paths, and a broadcast channel that records its messages.
    internal class FakeGmds : IGlobalMetadataStore, IGlobalMetadataStoreWriter
    {
        private readonly Dictionary<string, string> configuration = new Dictionary<string, string>();

        public long LastChangeIndex { get { return 0; } }
        public IObjectMetadata GetMetadata(IMediaObjectId objectId, DateTime fileModificationTime, IEnumerable<IPropertyKey> keySet) { throw new NotSupportedException(); }
        public IObjectMetadata CreateEmptyObjectMetadata() { throw new NotSupportedException(); }
        public void Store(IMediaObjectId objectId, IObjectMetadata metadata) { throw new NotSupportedException(); }
        public IGlobalMetadataStoreWriter GetGmdsWriter(int timeoutSeconds) { return this; }
        public IMediaPath GetStorageFile(IMediaObjectId objectId, IPropertyKey key) { throw new NotSupportedException(); }
        public IMediaPath GetFile(IMediaObjectId objectId, IPropertyKey key, DateTime fileModificationTime) { throw new NotSupportedException(); }
        public void SetFileChanged(IMediaObjectId objectId, IPropertyKey key, DateTime fileModificationTime, PropertySource source) { throw new NotSupportedException(); }
        public IEnumerable<MediaObjectId> GetChangedObjectIds(long start, long end) { throw new NotSupportedException(); }
        public string GetConfiguration(string key) { string value; return configuration.TryGetValue(key, out value) ? value : null; }
        public void SetConfiguration(string key, string value) { configuration[key] = value; }
        public void ForceUpdate() { }
    }

    internal class FakePathMapper : IObjectIdPathMapper
    {
        public MediaObjectId GetObjectId(IMediaPath path) { throw new NotSupportedException(); }
        public IEnumerable<MediaObjectId> GetObjectIds(IEnumerable<IMediaPath> paths) { throw new NotSupportedException(); }
        public IMediaPath GetPathToObject(MediaObjectId objectId) { return null; }
        public void MoveFolder(IMediaPath oldPath, IMediaPath newPath) { throw new NotSupportedException(); }
        public void DeleteVolume(IMediaPath volumePath) { throw new NotSupportedException(); }
    }

    internal class FakeBroadcast : ISimpleBroadcast
    {
        public readonly List<SimpleIpcMessage> Messages = new List<SimpleIpcMessage>();

        public void Broadcast(SimpleIpcMessage message) { lock (Messages) Messages.Add(message); }
    }
}
