using System;
using System.Collections.Generic;
using SelleVan.Assets.Interface;

namespace SelleVan.AssetsManager
{
    /// <summary>
    /// A request to restore a media library from the groups a project stored.
    /// </summary>
    public class DeserializeMediaTask
    {
        public DeserializeMediaTask(Guid id, LibraryId libraryId, IList<Serialization.Group> mediaFileGroups)
        {
            ID = id;
            LibraryId = libraryId;
            MediaFileGroups = mediaFileGroups;
        }

        public Guid ID { get; private set; }

        public LibraryId LibraryId { get; private set; }

        public IList<Serialization.Group> MediaFileGroups { get; private set; }
    }
}
