using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.MediaLibrary.FolderManagement;
using Ellemex.Framework.MediaLibrary.Helper;

namespace Ellemex.FileScannerLib;

/// <summary>
/// Brings the online-only files of a OneDrive folder onto the disk, a few per chunk, so that the
/// scanner can read them. The folder stays in OneDriveHelper.OneDriveOnlineScanTaskUnfinishedFolders
/// until every file is down, so an interrupted scan is started again later. Without a network the
/// task ends and reports it; when all files are down it reports completion.
/// </summary>
public class OneDriveOnlineScanTask : OneDriveScanTask
{
    private const int ChunkSize = 10;

    private readonly Action networkUnavailable;
    private readonly Action completed;
    private IEnumerator<string> offlineFiles;

    public OneDriveOnlineScanTask(LibraryAdapter libraryAdapter, IIndexedFolder indexedFolder, FileScannerSettings settings, string localPath)
        : this(libraryAdapter, indexedFolder, settings, localPath, null, null)
    {
    }

    public OneDriveOnlineScanTask(LibraryAdapter libraryAdapter, IIndexedFolder indexedFolder, FileScannerSettings settings, string localPath, Action networkUnavailable, Action completed)
        : base(libraryAdapter, indexedFolder, settings)
    {
        if (string.IsNullOrEmpty(localPath))
        {
            throw new ArgumentNullException("localPath");
        }

        LocalPath = localPath.TrimEnd('\\');
        this.networkUnavailable = networkUnavailable;
        this.completed = completed;
    }

    /// <summary>
    /// The OneDrive folder on the disk (without a trailing separator).
    /// </summary>
    public string LocalPath { get; private set; }

    public override void Abort()
    {
        // Stops a download that is waiting for OneDrive.
        OneDriveHelper.OneDriveBreak = true;
        base.Abort();
    }

    protected override void OnTaskStarted()
    {
        base.OnTaskStarted();

        var unfinished = OneDriveHelper.OneDriveOnlineScanTaskUnfinishedFolders ?? new List<string>();
        if (!unfinished.Contains(LocalPath))
        {
            unfinished.Add(LocalPath);
            OneDriveHelper.OneDriveOnlineScanTaskUnfinishedFolders = unfinished;
        }
    }

    protected override bool ProcessChunk()
    {
        try
        {
            if (offlineFiles == null)
            {
                if (!Directory.Exists(LocalPath))
                {
                    Finish();
                    return false;
                }

                offlineFiles = Directory.EnumerateFiles(LocalPath, "*", SearchOption.AllDirectories)
                    .Where(path => OneDriveHelper.IsOffline(new FileInfo(path)))
                    .GetEnumerator();
            }

            var chunk = new List<string>();
            while (chunk.Count < ChunkSize && offlineFiles.MoveNext())
            {
                chunk.Add(offlineFiles.Current);
            }

            if (chunk.Count == 0)
            {
                Finish();
                return false;
            }

            if (!NetworkInterface.GetIsNetworkAvailable())
            {
                // The folder stays unfinished; it is scanned again when the network is back.
                networkUnavailable?.Invoke();
                return false;
            }

            // False: the download was broken off (the task was aborted).
            return OneDriveHelper.DownloadOneDriveFiles(chunk);
        }
        catch (Exception exception)
        {
            MHStackTrace.Instance.Trace(exception);
            return false;
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && offlineFiles != null)
        {
            offlineFiles.Dispose();
            offlineFiles = null;
        }

        base.Dispose(disposing);
    }

    private void Finish()
    {
        var unfinished = OneDriveHelper.OneDriveOnlineScanTaskUnfinishedFolders;
        if (unfinished != null && unfinished.Remove(LocalPath))
        {
            OneDriveHelper.OneDriveOnlineScanTaskUnfinishedFolders = unfinished;
        }

        completed?.Invoke();
    }
}
