using System;
using System.Collections.Generic;
using System.Linq;
using Ellemex.Framework.MediaLibrary;

namespace Elnolin.Plugin.FaceScannerLib
{
    internal partial class UpgradeFaceFIRTask
    {
        /// <summary>
        /// Gives the files of the library, each with its folder and drive, that meet both
        /// conditions and whose number of face rows meets <paramref name="faceCountWhere"/>.
        /// Runs on the library's thread.
        /// </summary>
        private static List<FaceInfo> QueryFileByCondition(MediaLibrary mediaLibrary, Func<FaceInfo, bool> fileCondition, Func<FaceInfo, bool> faceCondition, Func<int, bool> faceCountWhere)
        {
            var entities = mediaLibrary.Entities;
            var faceCounts = entities.Face2.GroupBy(face => face.FKFile).Select(group => new { FileKey = group.Key, Count = group.Count() }).ToDictionary(item => item.FileKey, item => item.Count);
            var files = from file in entities.File
                        join folder in entities.Folder on file.FKFolder equals folder.PKFolder
                        join drive in entities.Drive on folder.FKDrive equals drive.PKDrive
                        orderby file.PKFile
                        select new FaceInfo { FileEntity = file, FolderEntity = folder, DriveEntity = drive };
            return files.AsEnumerable()
                .Where(fileCondition)
                .Where(faceCondition)
                .Where(item =>
                {
                    int count;
                    faceCounts.TryGetValue(item.FileEntity.PKFile, out count);
                    return faceCountWhere(count);
                })
                .ToList();
        }
    }
}
