/*
 * Test helpers that create a unique empty folder under the temp path and write a fixed, tiny
 * JPEG-shaped file into it. Each returns the full path it created.
 */
using System;
using System.IO;

namespace BraveRex.Tests
{
    /// <summary>Writes the smallest file that the tagger's JPEG readers take: markers only.</summary>
    internal static class TestJpeg
    {
        public static string Write(string folder, string name)
        {
            string path = Path.Combine(folder, name);
            // The bytes never change, so every written file is identical whatever its name or
            // extension.
            File.WriteAllBytes(path, new byte[]
            {
                0xFF, 0xD8,
                0xFF, 0xE0, 0x00, 0x10, (byte)'J', (byte)'F', (byte)'I', (byte)'F', 0, 1, 1, 0, 0, 1, 0, 1, 0, 0,
                0xFF, 0xDA, 0x00, 0x02,
                0x11, 0x22, 0x33,
                0xFF, 0xD9
            });
            return path;
        }

        public static string NewFolder()
        {
            // The N format gives the GUID as 32 hex digits without hyphens, so each call gets a
            // fresh folder under one shared parent.
            string folder = Path.Combine(Path.GetTempPath(), "BraveRexTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
