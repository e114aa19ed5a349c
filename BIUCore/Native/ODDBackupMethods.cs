// Stands in for the native disc backup engine's device and erase calls, over the Image Mastering
// API v2 (IMAPI2) that Windows itself provides, reached through its COM classes by name. Where
// IMAPI2 is missing (not Windows) no recorder is listed and no disc is erased.
using System;
using System.Runtime.InteropServices;

namespace BIUCore.Native
{
    /// <summary>
    /// The optical recorders of this computer and the erasing of a rewritable disc in one.
    /// </summary>
    public static class ODDBackupMethods
    {
        /// <summary>The seconds a quick erase is expected to take.</summary>
        private const int FastEraseSeconds = 60;

        /// <summary>
        /// Fills the array with the recorders (up to count): name and drive letter; the number
        /// filled, or -1 when the system has no disc API.
        /// </summary>
        public static int GetDevices(DeviceInfo[] devices, int count)
        {
            try
            {
                int filled = 0;
                foreach (dynamic recorder in Recorders())
                {
                    if (filled >= count || filled >= devices.Length)
                        break;
                    object[] paths = recorder.VolumePathNames;
                    string mount = paths != null && paths.Length > 0 ? paths[0] as string : null;
                    devices[filled].Name = ((string)recorder.VendorId + " " + (string)recorder.ProductId).Trim();
                    devices[filled].Drive = string.IsNullOrEmpty(mount) ? '\0' : mount[0];
                    filled++;
                }
                return filled;
            }
            catch (Exception ex) when (ex is COMException || ex is ArgumentException || ex is NotSupportedException)
            {
                BackItUp.NLogger.LogHelper.DefaultLogger.Error("Optical recorders cannot be listed", ex);
                return -1;
            }
        }

        /// <summary>The seconds an erase in the mode is expected to take.</summary>
        public static int GetEraseTime(EraseMode mode)
        {
            return FastEraseSeconds;
        }

        /// <summary>
        /// Erases the rewritable disc in the first recorder that holds one; 0 when erased, -1 when
        /// no recorder holds a rewritable disc or the erase failed.
        /// </summary>
        public static int EraseRW(EraseMode mode)
        {
            try
            {
                foreach (dynamic recorder in Recorders())
                {
                    dynamic erase = Create("IMAPI2.MsftDiscFormat2Erase");
                    if (!(bool)erase.IsRecorderSupported(recorder) || !(bool)erase.IsCurrentMediaSupported(recorder))
                        continue;
                    erase.Recorder = recorder;
                    erase.ClientName = "BackItUp";
                    erase.FullErase = false;
                    erase.EraseMedia();
                    return 0;
                }
            }
            catch (Exception ex) when (ex is COMException || ex is ArgumentException || ex is NotSupportedException)
            {
                BackItUp.NLogger.LogHelper.DefaultLogger.Error("Disc cannot be erased", ex);
            }
            return -1;
        }

        private static System.Collections.Generic.IEnumerable<object> Recorders()
        {
            dynamic master = Create("IMAPI2.MsftDiscMaster2");
            foreach (object id in master)
            {
                dynamic recorder = Create("IMAPI2.MsftDiscRecorder2");
                recorder.InitializeDiscRecorder((string)id);
                yield return recorder;
            }
        }

        private static object Create(string progId)
        {
            Type type = Type.GetTypeFromProgID(progId);
            if (type == null)
                throw new NotSupportedException(progId + " is not registered on this system.");
            return Activator.CreateInstance(type);
        }
    }
}
