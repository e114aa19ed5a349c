/*
 * Declares Uri-addressed interfaces for a directory, a file's metadata and a set of file-system
 * queries. Directories list their files, and files report size, UTC times, flags and drive state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Ellemex.FileScannerLib
{
    public interface IDirectoryInfo
    {
        Uri Uri { get; }

        string Name { get; }

        [SuppressMessage(
            "Microsoft.Design", 
            "CA1024:UsePropertiesWhereAppropriate", 
            Justification = "Should align with DirectoryInfo.GetFiles()")]
        IEnumerable<IFileInfo> GetFiles();
    }

    /// <summary>
    /// IFileInfo reports times in UTC and flags for system or hidden and offline files. Delete is
    /// its only member that changes anything.
    /// </summary>
    public interface IFileInfo
    {
        Uri Uri { get; }

        string Name { get; }

        string Extension { get; }

        long Length { get; }

        bool Exists { get; }

        DateTime LastWriteTimeUtc { get; }

        DateTime CreationTimeUtc { get; }

        bool IsSystemOrHidden { get; }

        bool IsOffline { get; }

        void Delete();

        bool IsDriveReady { get; }
    }

    public interface IFileSystem
    {
        IEnumerable<IDirectoryInfo> GetDirectoriesRecursive(Uri rootFolder);

        Uri GetDirectoryName(Uri uri);

        string GetLocalizedFolderName(Uri uri);

        bool DirectoryExists(Uri uri);

        bool FileExists(Uri uri);

        IFileInfo GetFileInfo(Uri uri);

        bool IsInSystemFolder(Uri uri);

        bool IsDriveReady(Uri uri);
    }
}
