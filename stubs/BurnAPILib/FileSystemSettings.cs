// Stand-in for the BurnAPI COM library: the file system settings of a compilation.
using System;

namespace BurnAPILib
{
    public class FileSystemSettings
    {
        public string VolumeName { get; set; }
    }
}
