/*
 * Base for scanning tasks that holds the library adapter, file system and drive they share.
 */
namespace Ellemex.FileScannerLib {
  using Framework.MediaLibrary;
  using Framework.SmmBasics;

  using Library.Diagnostics;

  public abstract class ScanningTask : Task {
    protected LibraryAdapter LibraryAdapter { get; private set; }
    protected IFileSystem FileSystem { get; private set; }
    public Drive Drive { get; private set; }

    protected ScanningTask(TaskPriority priority, LibraryAdapter libraryAdapter, IFileSystem fileSystem, Drive drive)
      : base(priority) {
      // A trace mark names the concrete task type on construction.
      Trace.SetMark(this.GetType().FullName + " (.ctor)");

      // With a null adapter the constructor returns early, leaving all three properties null.
      if (libraryAdapter == null) {
        return;
      }
      this.LibraryAdapter = libraryAdapter;
      this.Drive = drive;
      this.FileSystem = fileSystem;
    }

    protected ScanningTask(TaskPriority priority, LibraryAdapter libraryAdapter)
      : this(priority, libraryAdapter, null, null) {
    }
  }
}
