/*
 * Registers running OneDrive scan tasks in one static list that all instances share, adding each
 * task when it starts and removing it when it completes, so other code can read Tasks to see which
 * folders are being scanned.
 */
using System.Collections.Generic;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.MediaLibrary.FolderManagement;
using Ellemex.Framework.SmmBasics;

namespace Ellemex.FileScannerLib;

public class OneDriveScanTask : ScanningTask
{
    private static IList<ScanningTask> tasks = new List<ScanningTask>();

    public OneDriveScanTask(LibraryAdapter libraryAdapter, IIndexedFolder indexedFolder, FileScannerSettings settings)
        : base(TaskPriority.SupportingHigh, libraryAdapter, null, null)
    {
        IndexedFolder = indexedFolder;
        Settings = settings;
    }

    public static IList<ScanningTask> Tasks
    {
        get { return tasks; }
    }

    protected override void OnTaskCompleted()
    {
        base.OnTaskCompleted();

        tasks.Remove(this);
    }

    protected override void OnTaskStarted()
    {
        base.OnTaskStarted();

        tasks.Add(this);
    }

    protected override bool ProcessChunk()
    {
        // Returns false right away; no chunk work is done here.
        return false;
    }

    public IIndexedFolder IndexedFolder { get; private set; }
    protected FileScannerSettings Settings { get; private set; }
}
