using System.IO;

namespace Elnolin.Plugins.FaceRecognition.Helpers
{
    /// <summary>
    /// Sets a damaged user configuration file aside, so the settings start over from their
    /// defaults.
    /// </summary>
    internal static class UserConfigValidation
    {
        private const string BackupFileExtension = ".old";

        /// <summary>
        /// The file is renamed to .old (an older .old is replaced); a missing file is left alone.
        /// </summary>
        public static void RemoveConfigFile(string filePath)
        {
            if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
            {
                return;
            }

            var backupPath = filePath + BackupFileExtension;
            if (File.Exists(backupPath))
            {
                File.Delete(backupPath);
            }

            File.Move(filePath, backupPath);
        }
    }
}
