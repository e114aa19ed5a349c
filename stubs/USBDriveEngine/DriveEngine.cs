// Stand-in for the USB drive engine (format through the volume API, overwrite the device, write a raw
// image to the disk, eject it): there is no device here, so each operation works on the content of the
// drive's root folder, which may be any folder.
using System;
using System.IO;

namespace USBDriveEngine
{
    public static class DriveEngine
    {
        private const int BufferSize = 1024 * 1024;

        /// <summary>
        /// Formats the drive: everything under its root is removed. The file system and the label
        /// are the device's own business and are not applied to a folder.
        /// </summary>
        public static void Format(string root, string fileSystem, string volumeLabel, bool quick)
        {
            var directory = new DirectoryInfo(root);
            if (!directory.Exists)
            {
                throw new DirectoryNotFoundException(root);
            }
            foreach (var file in directory.GetFiles())
            {
                file.Attributes = FileAttributes.Normal;
                file.Delete();
            }
            foreach (var folder in directory.GetDirectories())
            {
                // The volume's own system folder stays, as a format recreates it.
                if ((folder.Attributes & FileAttributes.System) == 0)
                {
                    folder.Delete(true);
                }
            }
        }

        /// <summary>
        /// Overwrites every file under the root the given number of times (zeros, then ones, then
        /// zeros...), then removes it. progress gets the percentage done and returns false to stop.
        /// Returns false when stopped.
        /// </summary>
        public static bool SecureDelete(string root, int passes, Func<double, bool> progress)
        {
            var directory = new DirectoryInfo(root);
            if (!directory.Exists)
            {
                throw new DirectoryNotFoundException(root);
            }
            var files = directory.GetFiles("*", SearchOption.AllDirectories);
            long total = 0;
            foreach (var file in files)
            {
                total += file.Length;
            }
            total *= Math.Max(1, passes);
            long done = 0;
            var buffer = new byte[BufferSize];
            foreach (var file in files)
            {
                file.Attributes = FileAttributes.Normal;
                for (int pass = 0; pass < passes; pass++)
                {
                    byte value = (byte)(pass % 2 == 0 ? 0x00 : 0xFF);
                    for (int i = 0; i < buffer.Length; i++)
                    {
                        buffer[i] = value;
                    }
                    using (var stream = new FileStream(file.FullName, FileMode.Open, FileAccess.Write))
                    {
                        long remaining = stream.Length;
                        while (remaining > 0)
                        {
                            int count = (int)Math.Min(buffer.Length, remaining);
                            stream.Write(buffer, 0, count);
                            remaining -= count;
                            done += count;
                            if (progress != null && !progress(total > 0 ? done * 100.0 / total : 100))
                            {
                                return false;
                            }
                        }
                        stream.Flush(true);
                    }
                }
                file.Delete();
            }
            Format(root, null, null, true);
            return true;
        }

        /// <summary>
        /// Writes a disc image to the drive. A device takes it sector by sector; a folder gets it as a
        /// file of the same name. progress gets the bytes written so far and returns false to stop.
        /// Returns false when stopped.
        /// </summary>
        public static bool WriteImage(string imagePath, string root, Func<long, bool> progress)
        {
            if (!Directory.Exists(root))
            {
                throw new DirectoryNotFoundException(root);
            }
            var target = Path.Combine(root, Path.GetFileName(imagePath));
            var buffer = new byte[BufferSize];
            long written = 0;
            using (var source = File.OpenRead(imagePath))
            using (var output = new FileStream(target, FileMode.Create, FileAccess.Write))
            {
                int count;
                while ((count = source.Read(buffer, 0, buffer.Length)) > 0)
                {
                    output.Write(buffer, 0, count);
                    written += count;
                    if (progress != null && !progress(written))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Ejects the drive. A folder has nothing to eject; a missing root fails.
        /// </summary>
        public static void Eject(string root)
        {
            if (!Directory.Exists(root))
            {
                throw new DirectoryNotFoundException(root);
            }
        }
    }
}
