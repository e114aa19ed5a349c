// Stand-in for the BurnAPI COM library: finds recorders. Each recorder is a folder under
// DiscRoot (by default %TEMP%/BurnAPI); a recorder id such as "E:" names the folder "E".
using System;
using System.IO;
using System.Linq;

namespace BurnAPILib
{
    public class OpticalDeviceEnumeratorClass
    {
        public static string DiscRoot = Path.Combine(Path.GetTempPath(), "BurnAPI");

        /// <summary>The recorder with this id, or null for an empty id.</summary>
        public IOpticalDevice CreateOpticalDrive(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return null;
            }
            var name = new string(id.Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '_' : c).ToArray()).Trim('_');
            var folder = Path.Combine(DiscRoot, name.Length == 0 ? "_" : name);
            Directory.CreateDirectory(folder);
            return new OpticalDevice(id, folder);
        }
    }
}
