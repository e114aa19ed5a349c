// Stand-in for the NMT transcoder COM library: coclass of NMTVideoDvd.
using System;
using System.IO;

namespace NMTTranscoderLib
{
    public class NMTVideoDvdClass : NMTVideoDvd
    {
        public string VideoDvdPath { get; private set; }

        public void OpenVideoDvd(string path)
        {
            var folder = path;
            if (string.Equals(Path.GetFileName(folder.TrimEnd('\\', '/')), "VIDEO_TS", StringComparison.OrdinalIgnoreCase))
            {
                folder = Path.GetDirectoryName(folder.TrimEnd('\\', '/'));
            }
            if (folder == null || !Directory.Exists(Path.Combine(folder, "VIDEO_TS")))
            {
                throw new DirectoryNotFoundException("No VIDEO_TS in " + path);
            }
            VideoDvdPath = folder;
        }
    }
}
