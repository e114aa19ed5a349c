using System;
using System.IO;
using System.Linq;
using System.Text;
using BurnAPILib;
using Microsoft.Win32;

namespace Ellemex.Recode.Helper
{
    /// <summary>
    /// Helpers of the burn task: the disc label, the burn log and the recorders found.
    /// </summary>
    public static class BurnHelper
    {
        private static OpticalDeviceEnumeratorClass _deviceEnumerator;

        private static OpticalDeviceEnumeratorClass DeviceEnumerator
        {
            get { return _deviceEnumerator ?? (_deviceEnumerator = new OpticalDeviceEnumeratorClass()); }
        }

        /// <summary>
        /// The recorder with this id (trailing backslashes ignored), or null when there is none.
        /// </summary>
        public static IOpticalDevice GetRecorder(string recorderId)
        {
            recorderId = (recorderId ?? string.Empty).TrimEnd('\\');
            return recorderId.Length == 0 ? null : DeviceEnumerator.CreateOpticalDrive(recorderId);
        }

        /// <summary>
        /// An ISO 9660 volume label for a Joliet (Unicode) name: upper case letters, digits and
        /// '_' only, at most 32 characters; every other character becomes '_'.
        /// </summary>
        public static string IsoFromJolietName(string name)
        {
            var iso = new StringBuilder();
            foreach (var c in (name ?? string.Empty).ToUpperInvariant())
            {
                iso.Append((c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') ? c : '_');
                if (iso.Length == 32)
                {
                    break;
                }
            }
            return iso.ToString();
        }

        /// <summary>
        /// Offers to save the log of a finished burn as a text file named after the job.
        /// </summary>
        public static void SaveBurnLog(IBurnProgress burnProgress, string title)
        {
            if (burnProgress == null)
            {
                return;
            }
            var name = new string((title ?? "Burn").Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '_' : c).ToArray());
            var dialog = new SaveFileDialog { FileName = name + ".log", DefaultExt = ".log", Filter = "Log (*.log)|*.log" };
            if (dialog.ShowDialog() == true)
            {
                File.WriteAllText(dialog.FileName, burnProgress.GetLog());
            }
        }

        /// <summary>
        /// Releases the recorder enumerator kept between calls (at the program's exit).
        /// </summary>
        public static void ReleaseStaticObjects()
        {
            _deviceEnumerator = null;
        }
    }
}
