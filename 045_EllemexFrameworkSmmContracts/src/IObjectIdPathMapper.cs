using System.Collections.Generic;

namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// Maps the paths of media objects to their object ids and back.
    /// </summary>
    public interface IObjectIdPathMapper
    {
        MediaObjectId GetObjectId(IMediaPath path);

        /// <summary>
        /// The id of the object of the (escaped) base name in the folder.
        /// </summary>
        MediaObjectId GetObjectIdFromBaseName(long folderId, string baseName, bool isNewWifiDevice);

        /// <summary>
        /// The id of the object of the file name (as Windows writes it, not escaped) in the folder.
        /// </summary>
        MediaObjectId GetObjectIdFromWindowsBaseName(long folderId, string windowsBaseName);

        IEnumerable<MediaObjectId> GetObjectIds(IEnumerable<IMediaPath> paths);

        IMediaPath GetPathToObject(MediaObjectId objectId);

        void MoveFolder(IMediaPath oldPath, IMediaPath newPath);

        void DeleteVolume(IMediaPath volumePath);

        /// <summary>
        /// The id changes (renames, moves) recorded after change index start up to end.
        /// </summary>
        IEnumerable<IMediaObjectIdChange> GetChangesBetweenIndexes(long start, long end);
    }
}
