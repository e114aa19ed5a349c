using System;
using System.Collections.Generic;
using System.Linq;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmContracts.MediaLibrary;

namespace Elnolin.Plugin.FaceScannerLib
{
    /// <summary>
    /// One row of the detect query: a picture with one of its face rows (none when the picture
    /// has no face yet) and the file, folder and drive it is stored on.
    /// </summary>
    internal sealed class PhotoDetectInfo : List<FaceInfo>
    {
        internal int FaceDetectId { get; set; }

        internal File PhotoEntity { get; set; }

        internal Ellemex.Framework.MediaLibrary.Face DetectFileEntity { get; set; }
    }

    /// <summary>
    /// The pictures of the local library that wait for face detection.
    /// </summary>
    internal static class PhotoDetectQuery
    {
        /// <summary>
        /// Gives the pictures whose detection state is <paramref name="faceDetectId"/>, grouped by
        /// file key, one row per face row of the picture. This library records only whether a
        /// picture was detected (FileStates.FaceDetected), so the pictures not detected yet stand
        /// for Face.FaceDetectId.Emtpy and no picture has another detect id. Runs on the library's
        /// thread.
        /// </summary>
        internal static IEnumerable<IGrouping<long, PhotoDetectInfo>> PhotoAndFileGUIDPhotoAndDetectFileInfoGUID(this int faceDetectId)
        {
            if (faceDetectId != Ellemex.Framework.MediaLibrary.Face.FaceDetectId.Emtpy)
            {
                return Enumerable.Empty<IGrouping<long, PhotoDetectInfo>>();
            }

            var entities = TaskDispatcher.LibraryAdapter.GetMediaLibrary().Entities;
            var pictureKinds = Enum.GetNames(typeof(MediaKind)).Where(name => (MediaKind)Enum.Parse(typeof(MediaKind), name) == MediaKind.Picture).ToList();
            int detected = (int)FileStates.FaceDetected;
            var pictures = (from file in entities.File
                            join folder in entities.Folder on file.FKFolder equals folder.PKFolder
                            join drive in entities.Drive on folder.FKDrive equals drive.PKDrive
                            where pictureKinds.Contains(file.MediaKindString) && (file.StateInternal == null || (file.StateInternal & detected) == 0)
                            orderby file.PKFile
                            select new { file, folder, drive }).ToList();
            var faces = (from face in entities.Face
                         join file in entities.File on face.FKFile equals file.PKFile
                         where file.StateInternal == null || (file.StateInternal & detected) == 0
                         select face).ToList().ToLookup(face => face.FKFile);

            return pictures
                .SelectMany(item => faces[item.file.PKFile].DefaultIfEmpty().Select(face =>
                    {
                        var row = new PhotoDetectInfo { FaceDetectId = faceDetectId, PhotoEntity = item.file, DetectFileEntity = face };
                        row.Add(new FaceInfo { FileEntity = item.file, FolderEntity = item.folder, DriveEntity = item.drive });
                        return row;
                    }))
                .GroupBy(row => row.PhotoEntity.PKFile)
                .ToList();
        }
    }
}
