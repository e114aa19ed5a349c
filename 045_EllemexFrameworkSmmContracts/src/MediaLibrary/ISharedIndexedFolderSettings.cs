using System.Collections.Generic;

namespace Ellemex.Framework.SmmContracts.MediaLibrary
{
    /// <summary>
    /// The indexed folders that the programs on this machine share, and whether the Windows
    /// libraries are included. The object is also an <see cref="ISharedDataStoreObject"/>.
    /// </summary>
    public interface ISharedIndexedFolderSettings
    {
        bool IncludeWindowsLibrary { get; set; }

        IEnumerable<IMediaObjectId> FolderIds { get; }

        void AddFolder(MediaObjectId folderId);

        void AddFolders(IEnumerable<MediaObjectId> folderIds);

        void RemoveFolder(MediaObjectId folderId);
    }
}
