using System;

namespace Ellemex.Framework.MediaLibrary
{
    /// <summary>
    /// Bits of File.FileAttributes that the library sets beside the file system's attributes.
    /// </summary>
    [Flags]
    public enum MediaLibraryFileAttributes
    {
        None = 0,

        /// <summary>
        /// The content is protected by digital rights management.
        /// </summary>
        Protected = 0x10000000,

        /// <summary>
        /// The Windows Media DRM was stripped from the content.
        /// </summary>
        WMDRMStripped = 0x20000000
    }
}
