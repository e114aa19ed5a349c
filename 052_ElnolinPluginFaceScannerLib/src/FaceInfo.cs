using Ellemex.Framework.MediaLibrary;
using System.Collections.Generic;

namespace Elnolin.Plugin.FaceScannerLib
{
    /// <summary>
    /// Save temporary facial information. Facial scanning data can be grouped using FileEntity, FolderEntity, and DriveEntity.
    /// </summary>
    public class FaceInfo
    {
        /// <summary>
        /// Identify or detect faces to File Entity.
        /// </summary>
        public File FileEntity { get; set; }

        /// <summary>
        /// Identify or detect faces to the FileEntity is duplicate, and all of them are stored in the Folder Entity.
        /// </summary>
        public Folder FolderEntity { get; set; }

        /// <summary>
        /// Drive entity
        /// </summary>
        public Drive DriveEntity { get; set; }
    }

    /// <summary>
    /// FaceInfo
    /// </summary>
    public class FaceInfoCompare : IEqualityComparer<FaceInfo>
    {
        /// <summary>
        /// Equalses the specified x.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <returns></returns>
        public bool Equals(FaceInfo x, FaceInfo y)
        {
            // A null on either side compares unequal, so even two null entries never count as
            // equal.
            if (x == null || y == null)
            {
                return false;
            }

            // Only the file key is compared; FolderEntity and DriveEntity are ignored, so two
            // entries for one file count as duplicates. A null FileEntity throws here.
            if (x.FileEntity.PKFile == y.FileEntity.PKFile)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gets the hash code.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns></returns>
        public int GetHashCode(FaceInfo obj)
        {
            if (obj == null)
            {
                return 0;
            }

            // This hashes the same key that Equals compares, so equal entries always share a hash.
            return obj.FileEntity.PKFile.GetHashCode();
        }
    }
}
