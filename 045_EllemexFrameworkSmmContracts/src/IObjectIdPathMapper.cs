using System.Collections.Generic;

namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// Maps the paths of media objects to their object ids and back.
    /// </summary>
    public interface IObjectIdPathMapper
    {
        MediaObjectId GetObjectId(IMediaPath path);

        IEnumerable<MediaObjectId> GetObjectIds(IEnumerable<IMediaPath> paths);

        IMediaPath GetPathToObject(MediaObjectId objectId);

        void MoveFolder(IMediaPath oldPath, IMediaPath newPath);

        void DeleteVolume(IMediaPath volumePath);
    }
}
