using System;
using System.IO;
using System.Threading.Tasks;

namespace Ellemex.Duplicate.Helper
{
    /// <summary>
    /// Folder checks that must not hang on an unreachable network path, and the name shown for a
    /// folder or drive.
    /// </summary>
    public class FolderHelper
    {
        private static readonly FolderHelper instance = new FolderHelper();

        public static FolderHelper Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Whether the folder exists; false when the answer takes longer than the timeout (s).
        /// </summary>
        public async Task<bool?> CheckDirectoryExistWithTimeOutAsync(string path, double timeoutSeconds)
        {
            var check = Task.Run(() => !string.IsNullOrEmpty(path) && Directory.Exists(path));
            var finished = await Task.WhenAny(check, Task.Delay(TimeSpan.FromSeconds(timeoutSeconds)));
            return finished == check && check.Result;
        }

        /// <summary>
        /// A drive root as "label (C:)" (the root alone without a label), a folder by its name.
        /// </summary>
        public string GetFolderLabel(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return string.Empty;
            }
            try
            {
                string root = Path.GetPathRoot(path);
                if (!string.IsNullOrEmpty(root) && string.Equals(root.TrimEnd('\\', '/'), path.TrimEnd('\\', '/'), StringComparison.OrdinalIgnoreCase))
                {
                    var drive = new DriveInfo(root);
                    string label = drive.IsReady ? drive.VolumeLabel : string.Empty;
                    return string.IsNullOrEmpty(label) ? root : string.Format("{0} ({1})", label, root.TrimEnd('\\', '/'));
                }
                return Path.GetFileName(path.TrimEnd('\\', '/'));
            }
            catch (Exception)
            {
                return Path.GetFileName(path.TrimEnd('\\', '/'));
            }
        }
    }
}
