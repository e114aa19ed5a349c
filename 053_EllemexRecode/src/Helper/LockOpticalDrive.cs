/*
 * Keeps an optical drive from ejecting its disc while the object lives. The constructor finds the
 * drive root of the path, opens that drive as a device through CreateFile and asks DeviceIoControl
 * to prevent media removal; it keeps the handle only when that succeeds. Dispose allows removal
 * again and closes the handle, so callers wrap their work in a using block. Any failure in the
 * constructor leaves the object without a handle, and Dispose then does nothing.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace Ellemex.Recode.Helper
{
    /// <summary>
    /// While it lives, keeps the disc in the optical drive that holds the path from being ejected
    /// (the drive's media removal is prevented). A path on any other drive, or a drive that can't
    /// be opened, is left alone.
    /// </summary>
    internal sealed class LockOpticalDrive : IDisposable
    {
        private const uint GENERIC_READ = 0x80000000;
        private const uint FILE_SHARE_READ_WRITE = 0x00000003;
        private const uint OPEN_EXISTING = 3;
        private const uint IOCTL_STORAGE_MEDIA_REMOVAL = 0x002D4804;

        private SafeFileHandle _drive;

        public LockOpticalDrive(string path)
        {
            try
            {
                // Path.GetPathRoot turns "D:\Video\a.vob" into "D:\"; a relative path gives an
                // empty root and the constructor returns here.
                string root = string.IsNullOrEmpty(path) ? null : Path.GetPathRoot(path);
                if (string.IsNullOrEmpty(root) || new DriveInfo(root).DriveType != DriveType.CDRom)
                {
                    return;
                }
                // Trimming the backslash gives "D:", so the device name becomes "\\.\D:", the
                // Win32 form that opens the volume itself rather than a file on it.
                var drive = CreateFile(@"\\.\" + root.TrimEnd('\\'), GENERIC_READ, FILE_SHARE_READ_WRITE, IntPtr.Zero, OPEN_EXISTING, 0, IntPtr.Zero);
                if (drive.IsInvalid)
                {
                    return;
                }
                // The handle is kept only once the lock has succeeded; otherwise it is closed at
                // once, so Dispose never unlocks a drive this object did not lock.
                if (SetMediaRemoval(drive, true))
                {
                    _drive = drive;
                }
                else
                {
                    drive.Dispose();
                }
            }
            catch (Exception)
            {
                // No lock: the rip runs on without it.
            }
        }

        public void Dispose()
        {
            if (_drive != null)
            {
                // Removal is allowed again before the handle closes, and _drive is then cleared so
                // that a second Dispose does nothing.
                SetMediaRemoval(_drive, false);
                _drive.Dispose();
                _drive = null;
            }
        }

        private static bool SetMediaRemoval(SafeFileHandle drive, bool prevent)
        {
            // The input buffer is a single byte: 1 prevents removal and 0 allows it.
            byte[] preventMediaRemoval = { (byte)(prevent ? 1 : 0) };
            uint returned;
            return DeviceIoControl(drive, IOCTL_STORAGE_MEDIA_REMOVAL, preventMediaRemoval, (uint)preventMediaRemoval.Length, IntPtr.Zero, 0, out returned, IntPtr.Zero);
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern SafeFileHandle CreateFile(string fileName, uint desiredAccess, uint shareMode, IntPtr securityAttributes, uint creationDisposition, uint flagsAndAttributes, IntPtr templateFile);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool DeviceIoControl(SafeFileHandle device, uint ioControlCode, byte[] inBuffer, uint inBufferSize, IntPtr outBuffer, uint outBufferSize, out uint bytesReturned, IntPtr overlapped);
    }
}
