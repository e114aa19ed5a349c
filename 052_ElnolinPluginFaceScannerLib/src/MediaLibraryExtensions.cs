using Ellemex.Framework.MediaLibrary;

namespace Elnolin.Plugin.FaceScannerLib
{
    /// <summary>
    /// Photos of the scanner made from library rows.
    /// </summary>
    internal static class MediaLibraryExtensions
    {
        /// <summary>
        /// Makes the photo of a library file for detection. The folder and drive are the file's
        /// own rows (the photo reads its path through them); the download id is kept by no field
        /// of Photo.
        /// </summary>
        internal static Photo CreatePhoto(this MediaLibrary mediaLibrary, File file, Folder folder, Drive drive, string mediaHubId)
        {
            return new Photo
            {
                PhotoKey = file.PKFile,
                PhotoEntity = file,
                FaceDetectId = Ellemex.Framework.MediaLibrary.Face.FaceDetectId.Emtpy,
            };
        }
    }
}
