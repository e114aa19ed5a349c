// Stand-in for the NMT transcoder COM library: coclass of NMTVideoBD. A Blu-ray is a folder
// holding BDMV; its titles are the stream files of BDMV\STREAM (*.m2ts) in name order. The
// stand-in knows no angles (every angle gives the title's file) and no title flags (0).
using System;
using System.IO;
using System.Linq;

namespace NMTTranscoderLib
{
    public class NMTVideoBDClass : NMTVideoBD
    {
        public string VideoBDPath { get; private set; }

        public void OpenVideoBD(string path)
        {
            var folder = path.TrimEnd('\\', '/');
            if (string.Equals(Path.GetFileName(folder), "BDMV", StringComparison.OrdinalIgnoreCase))
            {
                folder = Path.GetDirectoryName(folder);
            }
            if (folder == null || !Directory.Exists(Path.Combine(folder, "BDMV")))
            {
                throw new DirectoryNotFoundException("No BDMV in " + path);
            }
            VideoBDPath = folder;
        }

        public void GetTitleInfo(int title, int angle, out int flags, out string path)
        {
            if (VideoBDPath == null)
            {
                throw new InvalidOperationException("No Blu-ray is open.");
            }
            var streamFolder = Path.Combine(Path.Combine(VideoBDPath, "BDMV"), "STREAM");
            var files = Directory.Exists(streamFolder)
                ? Directory.GetFiles(streamFolder, "*.m2ts").OrderBy(f => f, StringComparer.OrdinalIgnoreCase).ToArray()
                : new string[0];
            if (title < 0 || title >= files.Length)
            {
                throw new ArgumentOutOfRangeException("title");
            }
            flags = 0;
            path = files[title];
        }
    }
}
