/*
 * Moves existing thumbnails from the media library's own thumbnail store to the paths that the
 * global thumbnail provider reports, one file per scheduling step. The constructor makes
 * QueryFiles the first step. QueryFiles loads up to chunkSize File rows whose thumbnail state is
 * neither Updated nor NoThumbnail and hands them to UpgradeThumbnails, which visits one item per
 * ProcessChunk call. When a batch runs out, UpdateMediaLibrary writes each visited item's state
 * back and saves, which drops those rows from the next query, and control goes back to QueryFiles.
 * The task ends when a batch yields no items.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.MediaLibrary.Auxiliary;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmContracts;
using Ellemex.Framework.Toolkit;
using Ellemex.Library;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;

#endregion

namespace Ellemex.FileScannerLib
{
  public class ThumbnailUpgradeTask : ScanningTask
  {
    /// <summary>
    /// Caps both the rows fetched per query and the starting capacity of itemsProcessed.
    /// </summary>
    const int chunkSize = 1024;

    /// <summary>
    /// Next step to run; ProcessChunk calls it once per chunk, and null means the task is finished.
    /// </summary>
    Action activeSubTask;

    IEnumerator<ExtractionInfo> itemEnumerator;
    /// <summary>
    /// Items visited in the current batch whose states UpdateMediaLibrary has not yet written.
    /// </summary>
    List<ExtractionInfo> itemsProcessed;

    readonly IGlobalThumbnailProvider thumbnailProvider;
    readonly QueryAdapter0<Entities, IQueryable<ExtractionInfo>> scanThumbnailQuery;

    public ThumbnailUpgradeTask(LibraryAdapter libraryAdapter)
      : base(TaskPriority.Normal, libraryAdapter)
    {
      thumbnailProvider = SmmComponents.GlobalThumbnailProvider;
      itemsProcessed = new List<ExtractionInfo>(chunkSize);
      // Every file that UpgradeThumbnails has not yet marked Updated or NoThumbnail.
      scanThumbnailQuery = new QueryAdapter0<Entities, IQueryable<ExtractionInfo>>(entities =>
        from file in entities.File
        join folder in entities.Folder on file.FKFolder equals folder.PKFolder
        join drive in entities.Drive on folder.FKDrive equals drive.PKDrive
        where file.ThumbnailStateInternal != (int)ThumbnailState.Updated && file.ThumbnailStateInternal != (int)ThumbnailState.NoThumbnail
        orderby file.PKFile
        select new ExtractionInfo { File = file, DriveName = drive.DriveName, FolderName = folder.FolderName, FileName = file.FileName, Extension = file.Extension,
                                    Guid = file.UniqueId, MediaItemFolderId = folder.MediaObjectFolderId, ModificationTime = file.FileModificationTime });
      activeSubTask = QueryFiles;
    }

    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    protected override bool ProcessChunk()
    {
      // An exception from a step is only traced; activeSubTask keeps its value, so the same step
      // runs again on the next chunk.
      try
      {
        if (activeSubTask != null)
          activeSubTask();
      }
      catch (Exception ex)
      {
        MHStackTrace.Instance.Trace(ex);
      }
      return activeSubTask != null;
    }

    void QueryFiles()
    {
      if (itemEnumerator != null)
      {
        itemEnumerator.Dispose();
        itemEnumerator = null;
      }

      // Each query starts again from the first matching row; rows saved as Updated or NoThumbnail
      // no longer match, so Take(chunkSize) yields the next unprocessed ones.
      List<ExtractionInfo> fileItems = LibraryAdapter
        .Invoke(mediaLibrary => scanThumbnailQuery
          .Invoke(mediaLibrary.Entities)
          .Take(chunkSize)
          .ToList());

      if (fileItems != null)
      {
        itemEnumerator = fileItems.GetEnumerator();
        activeSubTask = UpgradeThumbnails;
      }
      else
        activeSubTask = null;
    }

    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    void UpgradeThumbnails()
    {
      // An exhausted enumerator ends the batch: a batch that visited items is flushed and queried
      // again, and an empty batch ends the task.
      if (!itemEnumerator.MoveNext())
      {
        if (itemsProcessed.Count > 0)
        {
          UpdateMediaLibrary();
          activeSubTask = QueryFiles;
        }
        else
          activeSubTask = null;

        return;
      }

      var item = itemEnumerator.Current;
      // The item is recorded and marked NoThumbnail before any work, so an early return or an
      // exception still leaves it in a state that keeps it out of the next query.
      itemsProcessed.Add(item);
      item.ThumbnailState = ThumbnailState.NoThumbnail;
      try
      {
        if (item.MediaObjectId == null)
          return;
        // Only Default-state files have thumbnails to move; files in any other state are marked
        // Updated without touching the disk.
        if (item.File.ThumbnailState == ThumbnailState.Default)
        {
          string largeThumbnailPath;
          // The large move decides success; if it fails, the item stays NoThumbnail.
          if (MoveThumbnail(item, ThumbnailSize.Large, out largeThumbnailPath))
          {
            string smallThumbnailPath;
            // When no small thumbnail could be moved, one is generated in another process from the
            // large file just moved.
            if (!MoveThumbnail(item, ThumbnailSize.Small, out smallThumbnailPath))
            {
              Ellemex.Framework.Oops.OutOfProcess.Default.Invoke(ScaleDownThumbnail, largeThumbnailPath, smallThumbnailPath);
            }
            thumbnailProvider.ThumbnailsUpdatedFromOutside(item.MediaObjectId, item.File.FileModificationTime);
            item.ThumbnailState = ThumbnailState.Updated;
          }
        }
        else
        {
          item.ThumbnailState = ThumbnailState.Updated;
        }
      }
      catch (Exception ex)
      {
        MHStackTrace.Instance.Trace(ex);
      }
    }

    static void ScaleDownThumbnail(string largeThumbnailPath, string smallThumbnailPath)
    {
      // FileMode.Create overwrites any file already at the small path.
      using (ImageManager img = new ImageManager(largeThumbnailPath))
      using (var smallThumbnailStream = System.IO.File.Open(smallThumbnailPath, FileMode.Create, FileAccess.Write))
      {
        img.CreateThumbnail(160, smallThumbnailStream);
      }
    }

    bool MoveThumbnail(ExtractionInfo item, ThumbnailSize thumbnailSize, out string smmThumbnailPath)
    {
      // Asks for the path of this one size only; with no path the method returns false and a null
      // path.
      IMediaPath mediaPath = thumbnailProvider
        .GetThumbnailPaths(item.MediaObjectId, new[] {thumbnailSize}).FirstOrDefault();
      if (mediaPath != null)
      {
        smmThumbnailPath = mediaPath.FindUri().LocalPath;
        return MoveThumbnailFile(LibraryAdapter.GetThumbnailPath(item.Guid, thumbnailSize), smmThumbnailPath);
      }

      smmThumbnailPath = null;
      return false;
    }

    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    static bool MoveThumbnailFile(string mediaLibraryThumbnailPath, string smmThumbnailPath)
    {
      // A thumbnail already at the target counts as moved, so files left in place by an earlier
      // run still succeed.
      if (System.IO.File.Exists(smmThumbnailPath))
        return true;

      if (System.IO.File.Exists(mediaLibraryThumbnailPath))
      {
        Directory.CreateDirectory(Path.GetDirectoryName(smmThumbnailPath));
        try
        {
          System.IO.File.Move(mediaLibraryThumbnailPath, smmThumbnailPath);
          return true;
        }
        catch (Exception ex)
        {
          MHStackTrace.Instance.Trace(ex);
        }
      }
      return false;
    }

    void UpdateMediaLibrary()
    {
      SmmComponents.GlobalThumbnailProvider.ForceGmdsUpdate();
      LibraryAdapter.Invoke(mediaLibrary =>
      {
        // Copies each item's state onto its File entity, and all of them are saved together in one
        // call.
        itemsProcessed.ForEach(item => item.File.ThumbnailState = item.ThumbnailState);
        mediaLibrary.Save(true);
      });
      itemsProcessed = new List<ExtractionInfo>(chunkSize);
    }

    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);
      if (itemEnumerator != null)
      {
        itemEnumerator.Dispose();
        itemEnumerator = null;
      }
    }
  }
}
