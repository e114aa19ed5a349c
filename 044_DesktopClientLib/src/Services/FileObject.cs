/*
 * An immutable value for COM callers: the constructor sets every property once, and the private
 * setters keep the properties fixed afterwards. Size and both times are plain longs in whatever
 * unit the caller supplies; nothing here converts or checks them.
 */
using System;
using System.Runtime.InteropServices;

namespace DesktopClientLib.Services
{
    /// <summary>
    /// A file or folder on the phone as FileServiceWrapper hands it to COM callers.
    /// </summary>
    [ComVisible(true)]
    public class FileObject : IFileObject
    {
        public FileObject(String name, bool isDirectory, String path, long size, long createdTime, long modifiedTime)
        {
            Name = name;
            IsDirectory = isDirectory;
            Path = path;
            Size = size;
            CreatedTime = createdTime;
            ModifiedTime = modifiedTime;
        }

        public bool IsDirectory { get; private set; }
        public String Name { get; private set; }
        public String Path { get; private set; }
        public long Size { get; private set; }
        public long CreatedTime { get; private set; }
        public long ModifiedTime { get; private set; }
    }
}
