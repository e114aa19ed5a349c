namespace Elnolin.DeviceOperations
{
    using System;
    using System.IO;
    using Ellemex.DeviceManagerLibrary;
    using Ellemex.Framework.MediaLibrary.Helper;
    using Ellemex.MediaLibrary;
    using NMDataServicesLib;

    /// <summary>
    /// Copies single files between a device and the computer (for editing a device's photo in a
    /// temporary folder) and manages that temporary folder.
    /// </summary>
    public static class DeviceOperationHelper
    {
        /// <summary>
        /// Copies source to target. With a device (the one either Uri lies on) the device copies;
        /// without one both are local files. options are NMAbstractFileFlags: DELETE_SOURCE_FILE
        /// removes the source once copied. The result names the file written.
        /// </summary>
        public static CopyResult Copy(DeviceItem device, Uri sourceUri, Uri targetUri, IUIMediaItem mediaItem, int options = 0, INMDSProgressCallback callback = null)
        {
            if (sourceUri == null)
            {
                throw new ArgumentNullException("sourceUri");
            }

            if (targetUri == null)
            {
                throw new ArgumentNullException("targetUri");
            }

            string resultFile;
            if (device != null)
            {
                resultFile = device.CopyFile(sourceUri, targetUri, mediaItem, options, callback);
            }
            else
            {
                File.Copy(sourceUri.LocalPath, targetUri.LocalPath, true);
                if ((options & (int)NMAbstractFileFlags.DELETE_SOURCE_FILE) != 0)
                {
                    File.Delete(sourceUri.LocalPath);
                }

                resultFile = targetUri.LocalPath;
            }

            var result = new CopyResult { Result = string.IsNullOrEmpty(resultFile) ? ItemResult.Failed : ItemResult.Successful };
            if (!string.IsNullOrEmpty(resultFile))
            {
                result.ResultFile = new Uri(resultFile, UriKind.RelativeOrAbsolute);
            }

            return result;
        }

        public static CopyResult Copy(DeviceItem device, Uri sourceUri, Uri targetUri, IUIMediaItem mediaItem, NMAbstractFileFlags options, INMDSProgressCallback callback)
        {
            return Copy(device, sourceUri, targetUri, mediaItem, (int)options, callback);
        }

        /// <summary>
        /// Creates a new, empty folder under the user's temporary folder and returns its path.
        /// </summary>
        public static string GenerateTempFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// Deletes the folder with all it holds; a failure is traced only.
        /// </summary>
        public static void DeleteFolder(string folder)
        {
            try
            {
                if (Directory.Exists(folder))
                {
                    Directory.Delete(folder, true);
                }
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }
        }
    }
}
