/*
 * Reads the link timestamp stored in an assembly file's PE/COFF header and returns it as a UTC
 * time, or null when the assembly's Location names no existing file.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace NorveBex.Util
{
    public static class AssemblyExtension
    {
        public static DateTimeOffset? GetLinkTime(this Assembly assembly)
        {
            string filePath = assembly.Location;
            if (File.Exists(filePath))
            {
                // Large enough for both the 4-byte offset read and the whole header structure.
                byte[] buffer = new byte[Math.Max(Marshal.SizeOf(typeof(_IMAGE_FILE_HEADER)), 4)];
                using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    // In the PE format, offset 0x3C of the DOS header holds the file position of
                    // the PE signature.
                    fileStream.Position = 0x3C;
                    fileStream.Read(buffer, 0, 4);
                    fileStream.Position = BitConverter.ToUInt32(buffer, 0); // COFF header offset
                    fileStream.Read(buffer, 0, 4); // "PE\0\0"
                    fileStream.Read(buffer, 0, buffer.Length);
                }
                // Pinned so the address handed to PtrToStructure stays fixed while the bytes are
                // copied into the struct.
                GCHandle pinnedBuffer = GCHandle.Alloc(buffer, GCHandleType.Pinned);
                try
                {
                    var coffHeader = (_IMAGE_FILE_HEADER)Marshal.PtrToStructure(pinnedBuffer.AddrOfPinnedObject(), typeof(_IMAGE_FILE_HEADER));

                    // TimeDateStamp counts seconds since the Unix epoch in UTC; for example, 86400
                    // gives a time one day after the epoch.
                    DateTimeOffset epoch = new DateTimeOffset(1970, 1, 1, 0, 0, 0, TimeSpan.Zero);
                    return epoch.AddSeconds(coffHeader.TimeDateStamp);
                }
                finally
                {
                    pinnedBuffer.Free();
                }
            }
            else
            {
                return null;
            }
        }
    }
}
