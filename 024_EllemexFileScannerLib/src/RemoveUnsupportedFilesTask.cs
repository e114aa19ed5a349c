/*
 * Deletes library entries for video files whose extension is .DVR-MS or .WTV. It works as a small
 * state machine that the base task drives through ProcessChunk. QueryFiles builds the list of
 * video files once, on its first call, and then cuts the next chunk of up to 128 from it.
 * ProcessFiles deletes the matching entries in that chunk, saves, and hands control back to
 * QueryFiles. The task ends when QueryFiles finds no chunk left and clears the sub-step.
 */
namespace Ellemex.FileScannerLib {
  using System;
  using System.Collections.Generic;
  using System.Data.Entity.Core.Objects;
  using System.Diagnostics.CodeAnalysis;
  using System.Linq;

  using Framework;
  using Framework.MediaLibrary;
  using Framework.MediaLibrary.Helper;
  using Framework.SmmBasics;
  using Framework.SmmContracts.MediaLibrary;

  using Library.Extensions;

  public class RemoveUnsupportedFilesTask : ScanningTask {
    private int chunkSize = 128;

    /// <summary>
    /// Sub-step run by the next ProcessChunk call; null means the task is finished.
    /// </summary>
    private Action activeSubTask;
    private IEnumerator<File> itemEnumerator;
    private List<File> nextItems;
    private List<File> allFilesToProcess;
    private List<File> filesToProcess;

    public RemoveUnsupportedFilesTask(LibraryAdapter libraryAdapter)
      : base(TaskPriority.Low, libraryAdapter, null, null) {
      if (libraryAdapter == null) {
        throw new ArgumentNullException("libraryAdapter");
      }

      this.activeSubTask = QueryFiles;
    }

    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    protected override Boolean ProcessChunk() {
      try {
        if (this.activeSubTask != null) {
          this.activeSubTask();
        }
      }
      catch (Exception exception) {
        MHStackTrace.Instance.Trace(exception);
      }

      // Returning false once the sub-step is null ends the task; an exception leaves the sub-step
      // unchanged, so the same step runs again on the next call.
      return this.activeSubTask != null;
    }

    private void QueryFiles() {
      this.LibraryAdapter.Invoke(
      (mediaLibrary) => {
        // On the first call only, every File entity is loaded into memory, kept when its media
        // kind string matches Video ignoring case, and ordered by primary key.
        if (this.allFilesToProcess == null) {
          var kindOfMediaString = MediaKind.Video.ToString();
          var allFiles = mediaLibrary.Entities.File.ToList<File>().Where(file => String.Compare(file.MediaKindString, kindOfMediaString, StringComparison.OrdinalIgnoreCase) == 0);
          this.allFilesToProcess = allFiles.OrderBy(file => file.PKFile).ToList();
          this.nextItems = this.allFilesToProcess.OfType<File>().ToList();
        }
      },
      System.Windows.Threading.DispatcherPriority.Normal);

      if (this.nextItems != null) {
        this.filesToProcess = this.nextItems.Take(this.chunkSize).ToList();
        // A chunk shorter than 128 marks the end. With 300 files the chunks are 128, 128 and 44,
        // after which nextItems is null; with exactly 256 files the third take is empty, and that
        // empty chunk ends the task.
        this.nextItems = (this.filesToProcess.Count == this.chunkSize) ? this.nextItems.Skip(this.chunkSize).ToList() : null;
      }
      else {
        this.filesToProcess = null;
      }

      if (this.filesToProcess.IsNullOrEmpty()) {
        this.activeSubTask = null;
      }
      else {
        //Get the items in question
        if (!this.filesToProcess.Any()) {
          this.activeSubTask = null;
        }
        else {
          if (this.itemEnumerator != null) {
            this.itemEnumerator.Dispose();
          }
          this.itemEnumerator = this.filesToProcess.GetEnumerator();
          this.activeSubTask = ProcessFiles;
        }
      }
    }

    virtual protected void ProcessFiles() {
      var files = this.itemEnumerator.Take(this.chunkSize);
      this.LibraryAdapter.Invoke((mediaLibrary) => {
        foreach (var file in files) {
          // The extension is upper-cased with the invariant culture before comparing, so .wtv and
          // .Wtv match too.
          if (file.Extension.ToUpperInvariant() == ".DVR-MS" || file.Extension.ToUpperInvariant() == ".WTV") {
            mediaLibrary.Entities.DeleteObject(file);
          }
        }
        mediaLibrary.Save(performUnconditionally: true);
      },
      System.Windows.Threading.DispatcherPriority.Normal);

      this.activeSubTask = QueryFiles;
    }

    protected override void Dispose(bool disposing) {
      base.Dispose(disposing);

      if (this.itemEnumerator != null) {
        this.itemEnumerator.Dispose();
        this.itemEnumerator = null;
      }
    }
  }
}
