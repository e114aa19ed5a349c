using System;

namespace Ellemex.Framework.MediaLibrary
{
    /// <summary>
    /// What a library adapter supports; the adapter hands them to its media library.
    /// </summary>
    [Flags]
    public enum LibraryFeatures
    {
        None = 0,
        EncryptedNames = 1,
        ManageFileStorage = 2,
        DatabaseRecovery = 4,
        SafeUpgrade = 8,
        DefaultCaching = 16,
        EnableWindowsLibrary = 32,
        SharedFileScannerSettings = 64,
        SharedIndexedFolders = 128,
    }
}
