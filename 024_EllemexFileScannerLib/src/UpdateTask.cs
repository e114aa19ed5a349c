/*
 * Supplies update tasks with a list of FileUpdateInfo entries to work through, and defines that
 * entry. The constructor copies the given files into a list once and keeps one enumerator over it,
 * which subclasses read in chunks and Dispose releases. FileUpdateInfo carries a path, an optional
 * old path, and the FileEntity and Metadata that UpdateFilesTask fills in.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Ellemex.Framework;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.Toolkit;
using Ellemex.Library.Extensions;

namespace Ellemex.FileScannerLib
{
  public abstract class UpdateTask : ScanningTask
  {
    protected IEnumerator<FileUpdateInfo> FileUpdateInfoEnumerator { get; private set; }

    [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", MessageId = "System.String.StartsWith(System.String)")]
    protected UpdateTask(LibraryAdapter libraryAdapter, IFileSystem fileSystem, Drive drive, IEnumerable<FileUpdateInfo> files)
      : base(TaskPriority.Normal, libraryAdapter, fileSystem, drive)
    {
      // An empty sequence gives an enumerator that yields nothing, so UpdateFilesTask ends after
      // its first lookup step.
      if (files == null) {throw new ArgumentNullException("files");}

      var list = files.ToList();

      FileUpdateInfoEnumerator = list.GetEnumerator();
    }

    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);
      if (FileUpdateInfoEnumerator != null)
      {
        FileUpdateInfoEnumerator.Dispose();
        FileUpdateInfoEnumerator = null;
      }
    }
  }

  public class FileUpdateInfo
  {
    public Drive Drive { get; private set; }
    public Uri FileUri { get; private set; }
    public Uri OldFileUri { get; private set; }
    /// <summary>
    /// Set by UpdateFilesTask for files already in the library; null marks a new file.
    /// </summary>
    public File FileEntity { get; set; }
    public MetadataProvider Metadata { get; set; }
    public bool Processed { get; set; }

    public FileUpdateInfo(Drive drive, Uri filePath)
    {
      Drive = drive;
      FileUri = filePath;
    }

    public FileUpdateInfo(Drive drive, Uri filePath, Uri oldFilePath)
      : this(drive, filePath)
    {
      OldFileUri = oldFilePath;
    }
  }
}
