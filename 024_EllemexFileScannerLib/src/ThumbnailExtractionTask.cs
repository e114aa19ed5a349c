/*
 * Extracts thumbnails as a chunked background task, for the media files of one drive or of every
 * drive when none is given. ProcessChunk runs whichever sub-step is active. QueryFiles loads the
 * files whose thumbnail state still needs work, splits them into non-video files, HEIC images and
 * videos, and hands the next batch to a multicore worker set. ExtractThumbnails polls that set
 * until it finishes or a drive fails, writes the collected states back to the library and returns
 * to QueryFiles, and the task ends when no batch remains. Workers report per-item progress for
 * non-file URIs through static counters and a static event, and task state changes suspend or
 * resume the workers.
 */
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmContracts;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Framework.Toolkit;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Windows.Threading;

namespace Ellemex.FileScannerLib
{
  /// <summary>
  /// The stopwatch, batch lists and worker set belong to each instance, while the progress counters
  /// and the three events are static and shared by all instances.
  /// </summary>
  public class ThumbnailExtractionTask : ScanningTask
  {
    /// <summary>
    /// Step that ProcessChunk runs next: QueryFiles, ExtractThumbnails, or null once nothing is
    /// left, which ends the task.
    /// </summary>
    private Action activeSubTask;
    /// <summary>
    /// Items the workers finished in the current batch, waiting for UpdateMediaLibrary to copy
    /// their states into the library; replaced by a fresh list after each save.
    /// </summary>
    private List<ExtractionInfo> itemsProcessed;
    /// <summary>
    /// Batch size; the constructor replaces the initial value with scanSize, and for drives whose
    /// name starts with "wpd" QueryFiles lowers the first batch to at most 9 and raises later ones
    /// to at least 64.
    /// </summary>
    private int chunkSize = 64;
    private bool wpdDevice;
    /// <summary>
    /// Stays true only until the first batch of a "wpd" drive has been sized.
    /// </summary>
    private bool wpdFirstTimeGetThumbnail = true;
    /// <summary>
    /// Raised by workers after each item with a non-file URI, right after ProcessedCount is
    /// incremented.
    /// </summary>
    public static event EventHandler<EventArgs> ThumbnailExtractionProgressChanged;
    /// <summary>
    /// Set to null in Dispose before the set is disposed, which is why both sub-steps check it for
    /// null.
    /// </summary>
    private MulticoreWorkerSet<ExtractionInfo> multicoreWorkerSet;
    /// <summary>
    /// allFiles is loaded once; the three groups are lazy filters over it, handed out in this
    /// order: non-video non-HEIC files, then HEIC images, then videos.
    /// </summary>
    private IEnumerable<ExtractionInfo> allFiles, allVideos, allNormalPhotoesAndMusics, allHeicFiles;
    /// <summary>
    /// Items of the current group not yet batched; null when the last batch taken was short, which
    /// ends the task unless another group follows.
    /// </summary>
    private List<ExtractionInfo> nextItems;
    private bool isMulticoreSupport;
    /// <summary>
    /// True once the current batch or group is videos; after videos no further group is picked up.
    /// </summary>
    private bool isVideo = false;

    public ThumbnailExtractionTask(LibraryAdapter libraryAdapter, IFileSystem fileSystem, Drive drive, int scanSize, bool isMulticoreSupport)
      : 
      base(TaskPriority.ControlFlow, libraryAdapter, fileSystem, drive)
    {
      // The first ProcessChunk call runs the queries.
      this.activeSubTask = QueryFiles;
      this.chunkSize = scanSize;
      this.isMulticoreSupport = isMulticoreSupport;
      this.itemsProcessed = new List<ExtractionInfo>(this.chunkSize);

      //MultiCore
      this.multicoreWorkerSet = new MulticoreWorkerSet<ExtractionInfo>(null, isMulticoreSupport,
        items => new ThumbnailExtractionWorker(items) { FileSystem = fileSystem});

      // Subscribing here lets the workers be suspended and resumed as the task goes inactive and
      // active.
      this.StateChanged += self_StateChanged;
    }

    /// <summary>
    /// Chains with a null drive, so the queries cover the files of every drive.
    /// </summary>
    public ThumbnailExtractionTask(LibraryAdapter libraryAdapter, IFileSystem fileSystem, int scanSize, bool isMulticoreSupport)
      : 
      this(libraryAdapter, fileSystem, null, scanSize, isMulticoreSupport)
    { 
    }
    
    /// <summary>
    /// Measures only extraction time: started when a batch is handed over or the task becomes
    /// active mid-extraction, stopped when a batch ends, the task goes inactive or is disposed.
    /// </summary>
    private Stopwatch thumbnailWatcher = new Stopwatch();

    /// <summary>
    /// Runs the active sub-step once and returns true while another step is pending. An exception
    /// is only traced and leaves activeSubTask unchanged, so the same step runs again on the next
    /// call.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    protected override bool ProcessChunk()
    {
      try
      {
        if (this.activeSubTask != null)
        {
          this.activeSubTask();
        }

        if (this.activeSubTask == null)
        {
          this.thumbnailWatcher.Stop();
          Trace.TraceInformation(
            "Extracting thumbnail Drive {0}: {1}ms.",
            this.Drive != null ? this.Drive.DriveName : "<null>",
            this.thumbnailWatcher.ElapsedMilliseconds);
        }
      }
      catch (Exception ex)
      {
        MHStackTrace.Instance.Trace(ex);
      }

      return this.activeSubTask != null;
    }

    public override TaskId TaskId
    {
      get { return TaskId.ThumbnailExtractionTask; }
    }

    /// <summary>
    /// The files in <paramref name="state"/>, of one drive (or of all when <paramref name="drivePk"/>
    /// is null), in the order they were added.
    /// </summary>
    private static IEnumerable<ExtractionInfo> ScanThumbnailQuery(Entities entities, long? drivePk, ThumbnailState state, bool isNamePlainInDatabase)
    {
      // The state column is stored as an int, so the enum is cast before it goes into the query.
      int stateValue = (int)state;
      var rows = from file in entities.File
                 join folder in entities.Folder on file.FKFolder equals folder.PKFolder
                 join drive in entities.Drive on folder.FKDrive equals drive.PKDrive
                 where file.ThumbnailStateInternal == stateValue && (drivePk == null || drive.PKDrive == drivePk.Value)
                 orderby file.PKFile
                 select new { file, drive.DriveName, folder.FolderName, folder.MediaObjectFolderId };
      // AsEnumerable runs the database query first, then builds the ExtractionInfo objects in
      // memory; each item records the state it was found in, which a worker later overwrites with
      // its new result.
      return rows.AsEnumerable().Select(row => new ExtractionInfo
      {
        File = row.file, DriveName = row.DriveName, FolderName = row.FolderName, FileName = row.file.FileName, Extension = row.file.Extension,
        Guid = row.file.UniqueId, MediaItemFolderId = row.MediaObjectFolderId, IsLocallyAvailable = isNamePlainInDatabase,
        ModificationTime = row.file.FileModificationTime, ThumbnailState = state
      });
    }

    /// <summary>
    /// Set only when a non-local drive is queried: TotalCount to the number of files found and
    /// ProcessedCount to 0, which workers then increment as they report progress.
    /// </summary>
    public static long TotalCount { get; set; }
    public static long ProcessedCount { get; set; }

    /// <summary>
    /// Case-insensitive match on the stored extension, which includes the dot; null items and empty
    /// extensions do not count as HEIC.
    /// </summary>
    private static bool IsHeicFile(ExtractionInfo item)
    {
      if (item == null || string.IsNullOrEmpty(item.Extension))
        return false;

      return item.Extension.Equals(".heic", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Hands one batch to the workers per call. The first call also runs the queries and picks the
    /// first non-empty group; later calls only take the next batch from nextItems and switch to the
    /// next group once the current one is used up.
    /// </summary>
    private void QueryFiles()
    {
      if (this.allFiles == null)
      {
        // Runs through the library adapter at Background priority; each query is materialized with
        // ToList inside the call so the database is read there, and allFiles only concatenates
        // those lists.
        this.allFiles = LibraryAdapter.Invoke(ml =>
        {
          long? drivePk = null;
          if (this.Drive != null)
            drivePk = this.Drive.PKDrive;

          IEnumerable<ExtractionInfo> queryResult = ScanThumbnailQuery(ml.Entities, drivePk, ThumbnailState.Unknown, LibraryAdapter.IsNamePlainInDatabase(ml.SupportedFeatures)).ToList()
            .Concat(ScanThumbnailQuery(ml.Entities, drivePk, ThumbnailState.Invalid, LibraryAdapter.IsNamePlainInDatabase(ml.SupportedFeatures)).ToList())
            .Concat(ScanThumbnailQuery(ml.Entities, drivePk, ThumbnailState.Unsupported, LibraryAdapter.IsNamePlainInDatabase(ml.SupportedFeatures)).ToList());
          queryResult = queryResult.Concat(ScanThumbnailQuery(ml.Entities, drivePk, ThumbnailState.UserValidated, LibraryAdapter.IsNamePlainInDatabase(ml.SupportedFeatures)).ToList());
          // Non-local drives also retry files that ended with no thumbnail or with a prefetched
          // default one.
          if (this.Drive != null && !this.Drive.IsLocalDrive)
          {
            queryResult = queryResult.Concat(ScanThumbnailQuery(ml.Entities, drivePk, ThumbnailState.NoThumbnail, LibraryAdapter.IsNamePlainInDatabase(ml.SupportedFeatures)).ToList());
            queryResult = queryResult.Concat(ScanThumbnailQuery(ml.Entities, drivePk, ThumbnailState.DefaultThumbnailPrefetched, LibraryAdapter.IsNamePlainInDatabase(ml.SupportedFeatures)).ToList());
          }

          return queryResult;
        }, DispatcherPriority.Background);
        if (this.Drive != null && !this.Drive.IsLocalDrive)
        {
          TotalCount = this.allFiles.OfType<ExtractionInfo>().Count();
          ProcessedCount = 0;
        }

        this.allNormalPhotoesAndMusics = this.allFiles.Where(item => item.File.MediaKind != MediaKind.Video && IsHeicFile(item) == false);
        this.allHeicFiles = this.allFiles.Where(item => item.File.MediaKind == MediaKind.Image && IsHeicFile(item));
        this.allVideos = this.allFiles.Where(item => item.File.MediaKind == MediaKind.Video);

        // For example, with no non-video files but some HEIC images, HEIC goes first; with
        // neither, the video list, possibly empty, is used.
        if (this.allNormalPhotoesAndMusics.IsNullOrEmpty() == false)
        { 
          this.nextItems = this.allNormalPhotoesAndMusics.OfType<ExtractionInfo>().ToList();
          this.isVideo = false;                
        }
        else if (this.allHeicFiles.IsNullOrEmpty() == false)
        {
          this.nextItems = this.allHeicFiles.ToList();
          this.isVideo = false;
        }
        else
        {
          this.nextItems = this.allVideos.OfType<ExtractionInfo>().ToList();
          this.isVideo = true;
        }
      }

      // The drive kind is read from the first file's drive name; with no files the flag stays
      // false.
      ExtractionInfo first = this.allFiles.FirstOrDefault();
      if (first != null && first.DriveName.StartsWith("wpd", StringComparison.OrdinalIgnoreCase))
      {
        wpdDevice = true;
      }

      List<ExtractionInfo> toProcessItemsNextTime = null;

      if (this.nextItems != null)
      {
        if (wpdDevice)
        {
          // Example: scanSize 32 gives a first batch of 9, then 64 items per batch, since
          // chunkSize is already 9 when Math.Max runs.
          if (wpdFirstTimeGetThumbnail)
          {
            this.chunkSize = Math.Min(9, this.chunkSize);
            wpdFirstTimeGetThumbnail = false;
          }
          else
          {
            chunkSize = Math.Max(this.chunkSize, 64);
          }
        }
        toProcessItemsNextTime = this.nextItems.Take(this.chunkSize).ToList();
        // A full batch means more may follow, so the rest is kept; a short batch means the group
        // is used up and nextItems becomes null. An empty remainder is handled like null by the
        // group switch below.
        this.nextItems = toProcessItemsNextTime.Count == this.chunkSize ? this.nextItems.Skip(this.chunkSize).ToList() : null;
        if (toProcessItemsNextTime.IsNullOrEmpty() == false && toProcessItemsNextTime.FirstOrDefault().File.MediaKind == MediaKind.Video)
        {
          isVideo = true;
        }
        // Switches group as soon as the current one has no items left, so the following call
        // starts on the new group.
        if (this.nextItems.IsNullOrEmpty())
        {
          // allHeicFiles is cleared after it is handed out here, so this branch gives out HEIC
          // files only once.
          if (isVideo == false && this.allHeicFiles != null)
          {
            if (this.allHeicFiles.IsNullOrEmpty() == false)
            {
              this.nextItems = this.allHeicFiles.ToList();
              this.allHeicFiles = null;
              this.isVideo = false;
            }
            else if (this.allVideos.IsNullOrEmpty() == false)
            {
              this.nextItems = this.allVideos.ToList();
              this.isVideo = true;
            }
          }
          else if (isVideo == false && this.allVideos.IsNullOrEmpty() == false)
          {
            this.nextItems = this.allVideos.ToList();
            this.isVideo = true;
          }
        }
      }      

      if (toProcessItemsNextTime != null)
      {
        var workingSet = multicoreWorkerSet;
        if (workingSet != null)
        {
          //[TFS992127] If need to process VIDEOS or HEIC file right now => set MulticoreSupport = false => Skip all Nulticore process
          this.thumbnailWatcher.Start();
          bool isContainHeicFile = toProcessItemsNextTime.Any(IsHeicFile);
          if (isVideo || isContainHeicFile)
          {
            workingSet.IsMulticoreSupport = false;
          }
          else
          {
            workingSet.IsMulticoreSupport = isMulticoreSupport;
          }
          // Reset gives the batch to the workers; ExtractThumbnails then polls them on the
          // following calls.
          workingSet.Reset(toProcessItemsNextTime);             
          this.activeSubTask = ExtractThumbnails;
        }
        else
        {
          // Without a worker set, as after Dispose, the task ends.
          this.activeSubTask = null;
        }
      }
      else
      {
        this.activeSubTask = null;
      }
    }

    /// <summary>
    /// Polls the workers once per call. While they run and no drive has failed it only waits;
    /// otherwise it gathers what every worker finished, clears the set and chooses the next step.
    /// </summary>
    private void ExtractThumbnails()
    {
      var workingSet = multicoreWorkerSet;
      if (workingSet == null)
      {
        this.activeSubTask = null;
        return;
      }

      var workers = workingSet.Workers;
      if (workers == null)
      {
        this.activeSubTask = null;
        return;
      }

      bool beenTerminated = !workingSet.IsRunning;
      // One worker that lost its drive is enough to end the whole batch.
      bool hasIOExceptionOccur = workers.OfType<ThumbnailExtractionWorker>().Any(item => item.HasIOExceptionOccur);
      if (beenTerminated || hasIOExceptionOccur)
      {
        this.thumbnailWatcher.Stop();

        foreach (ThumbnailExtractionWorker worker in workers.OfType<ThumbnailExtractionWorker>())
        {
          this.itemsProcessed.AddRange(worker.ItemsProcessed);
        }

        workingSet.Clear();

        // Finished items are saved first, even after a drive failure, and QueryFiles then decides
        // whether anything is left.
        if (this.itemsProcessed.Count > 0)
        {
          this.UpdateMediaLibrary();
          this.activeSubTask = QueryFiles;
        }
        else if (hasIOExceptionOccur)
        {
          //when a drive is disconnected, thumbnail task will stop right after we remove all files from the corrupt drive.
          //so we need to add the periodic checking here.
          this.itemsProcessed = new List<ExtractionInfo>(this.chunkSize);
          this.activeSubTask = QueryFiles;
        }
        else
        {
          // Nothing finished and no failure: continue only while nextItems still holds items.
          this.activeSubTask = this.nextItems != null ? (Action)QueryFiles : null;
        }
      }
      else
      {
        // Reeeeally sorry. Had to do this. Sad, but true. Context switch.
        Thread.Sleep(1);
      }
    }

    /// <summary>
    /// Forces the global thumbnail provider's update, then, through the library adapter at Normal
    /// priority, copies each item's new state onto its File entity where it differs and saves once.
    /// A fresh list is then started for the next batch.
    /// </summary>
    private void UpdateMediaLibrary()
    {
      SmmComponents.GlobalThumbnailProvider.ForceGmdsUpdate();

      LibraryAdapter.Invoke(mediaLibrary =>

      {
        this.itemsProcessed.ForEach(item =>
          {
            //[TFS 569232]We should always save the thumbnailstate for COVERS
            if (item.File.ThumbnailState != item.ThumbnailState)
            {
              item.File.ThumbnailState = item.ThumbnailState;
            }

          });
        // Bulksave should not fire ChangeSet events
        // Otherwise performance problem (thumbnail extraction restarts scan)

        mediaLibrary.Save(false);
      }, DispatcherPriority.Normal);

      this.itemsProcessed = new List<ExtractionInfo>(chunkSize);
    }

    /// <summary>
    /// Processes its items one at a time through an enumerator; Process returns false to stop,
    /// either when the items run out or when an item's drive is no longer ready.
    /// </summary>
    private class ThumbnailExtractionWorker : MulticoreWorkerBase
    {
      private IEnumerator<ExtractionInfo> itemEnumerator;
      private List<ExtractionInfo> itemsProcessed;

      public IFileSystem FileSystem { get; set; }

      public IEnumerable<ExtractionInfo> ItemsProcessed
      {
        get { return itemsProcessed; }
      }

      /// <summary>
      /// Set when a failure happens and the drive is no longer ready; ExtractThumbnails checks it
      /// on every worker.
      /// </summary>
      public bool HasIOExceptionOccur { get; private set; }

      public ThumbnailExtractionWorker(IEnumerable<ExtractionInfo> items)
        : base(null)
      {
        this.itemEnumerator = items.GetEnumerator();
        this.itemsProcessed = new List<ExtractionInfo>();
      }

      [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
      protected override bool Process()
      {
        if (this.itemEnumerator.MoveNext() == false)
          return false;

        ExtractionInfo item = this.itemEnumerator.Current;
        
        // Items without a media object id are neither extracted nor added to the processed list,
        // so their stored state stays as it was, but progress is still reported.
        if (item.MediaObjectId != null)
        {
          try
          {
            // The returned state replaces the one the item was queried with; only items that get
            // past this block without an exception are saved later.
            item.ThumbnailState = item.File.UpdateThumbnail(item.MediaObjectId, item.Uri.GetThumbnailExtractionMode());

            // GracenoteCover is a MNG cover. The cover should have been
            // extracted during Rebuild. This fallback ensures it happens at all times
            if (item.File.MediaKind == MediaKind.Audio 
              && item.ThumbnailState == ThumbnailState.NoThumbnail
              && (item.File.FileAttributes & (int)MediaLibraryFileAttributes.Protected) == 0
              && (item.File.FileAttributes & (int)MediaLibraryFileAttributes.WMDRMStripped) == 0)
            {
              // Asks the global metadata provider for the single custom cover key; if the metadata
              // holds it, the audio file counts as having a valid thumbnail.
              IList<IPropertyKey> propertyKeys = new List<IPropertyKey>();
              propertyKeys.Add(PropertyKeyFactory.CreateFromCustomKey("GracenoteCover"));
              var mediaPath = new MediaPath(item.Uri, false);
              IObjectMetadata objectMetadata = SmmComponents.GlobalMetadataProvider.GetMetadata(
                mediaPath,
                propertyKeys,
                item.File.FileModificationTime.ToUniversalTime(),
                GmdsUpdate.OfflineRecandScan);
              if (objectMetadata != null && objectMetadata.GeneralMetadata != null && objectMetadata.GeneralMetadata.HasProperty(propertyKeys[0]))
              {
                item.ThumbnailState = ThumbnailState.Valid;
              }
            }
            this.itemsProcessed.Add(item);
          }
          catch (UriFormatException ex)
          {
            // Skip uri
            MHStackTrace.Instance.Trace(ex);
          }
          catch (Exception ex)
          {
            // Any other failure is traced and passed to the library's exception handling; an item
            // that fails is not added to the processed list.
            MHStackTrace.Instance.Trace(ex);

            MediaLibraries.ProcessSmmException(ex);

            // For most cases we should skip to the next file.
            // Only some exceptions are not file related. (Like removing device...)
            if ((ex is SmmException) || ex.IsIORelatedException())
            {
              // Since the smmexception does not only get thrown when drive fails, let's check it.
              if (FileSystem.IsDriveReady(item.Uri))
              {
                // SmmInternalexception - someone should look into it. Debug break.
                Trace.Fail("ExtractThumbnails, failed to UpdateThumbnail:" + ex.ToString());
              }
              else
              {
                // We can't access this drive anymore -> stop.
                this.HasIOExceptionOccur = true;

                // [TFS 803445] Fire progress for each drive - otherwise the progress will be stopped if the device is slow or unplugged (with hanging IO)
                if (item.Uri != null && item.Uri.IsFile == false)
                {
                  if (ThumbnailExtractionTask.ThumbnailExtractionProgressChanged != null)
                  {
                    ThumbnailExtractionTask.ProcessedCount++;
                    ThumbnailExtractionTask.ThumbnailExtractionProgressChanged(this, new EventArgs());
                  }
                }

                // Stops this worker early; its remaining items are not processed in this batch.
                return false;
              }
            }
          }
        }

        // [TFS 803445] Fire progress for each drive - otherwise the progress will be stopped if the device is slow or unplugged (with hanging IO)
        if (item.Uri != null && item.Uri.IsFile == false)
        {
          if (ThumbnailExtractionTask.ThumbnailExtractionProgressChanged != null)
          {
            ThumbnailExtractionTask.ProcessedCount++;
            ThumbnailExtractionTask.ThumbnailExtractionProgressChanged(this, new EventArgs());
          }
        }
        // True asks for the next item, even after a skipped or failed one.
        return true;
      }

      /// <summary>
      /// Disposes the item enumerator once the worker has finished.
      /// </summary>
      protected override void OnCompleted()
      {
        base.OnCompleted();

        if (this.itemEnumerator != null)
        {
          this.itemEnumerator.Dispose();
          this.itemEnumerator = null;
        }
      }
    }

    /// <summary>
    /// The worker set field is cleared before the set is disposed, so a later ProcessChunk call
    /// finds no set and ends the task instead of touching a disposed one.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);

      if (disposing)
      {
        this.thumbnailWatcher.Stop();

        this.StateChanged -= this.self_StateChanged;

        MulticoreWorkerSet<ExtractionInfo> workingSet = this.multicoreWorkerSet;
        this.multicoreWorkerSet = null;
        if (workingSet != null)
        {
          workingSet.Dispose();
        }
      }
    }

    public static event EventHandler ThumbnailTaskActivated;

    /// <summary>
    /// Raises the static ThumbnailTaskActivated event when the task starts.
    /// </summary>
    protected override void OnTaskStarted()
    {
      base.OnTaskStarted();

      EventHandler handler = ThumbnailTaskActivated;
      if (handler != null)
      {
        handler(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// On activation, resumes the stopwatch and workers only if a batch is being extracted, then
    /// raises ThumbnailTaskActivated; on deactivation, suspends them the same way and raises
    /// ThumbnailTaskDeactivated. Other states are ignored.
    /// </summary>
    private void self_StateChanged(object sender, TaskStateChangedEventArgs e)
    {
      MulticoreWorkerSet<ExtractionInfo> workingSet = this.multicoreWorkerSet;

      if (e.TaskState == TaskSate.Active)
      {
        if (this.activeSubTask == this.ExtractThumbnails)
        {
          thumbnailWatcher.Start();
          if (workingSet != null)
          {
            workingSet.Resume();
          }
        }

        EventHandler handler = ThumbnailExtractionTask.ThumbnailTaskActivated;
        if (handler != null)
        {
          handler(this, EventArgs.Empty);
        }
      }
      else if (e.TaskState == TaskSate.Inactive)
      {
        if (this.activeSubTask == this.ExtractThumbnails)
        {
          thumbnailWatcher.Stop();
          if (workingSet != null)
          {
            workingSet.Suspend();
          }
        }

        EventHandler handler = ThumbnailExtractionTask.ThumbnailTaskDeactivated;
        if (handler != null)
        {
          handler(this, EventArgs.Empty);
        }
      }
    }

    public static event EventHandler ThumbnailTaskDeactivated;

    /// <summary>
    /// Completion raises the same deactivated event as going inactive, so listeners also hear when
    /// the task ends.
    /// </summary>
    protected override void OnTaskCompleted()
    {
      base.OnTaskCompleted();

      EventHandler handler = ThumbnailExtractionTask.ThumbnailTaskDeactivated;
      if (handler != null)
      {
        handler(this, EventArgs.Empty);
      }
    }
  }

  /// <summary>
  /// Carries one file's entity with the drive, folder and name parts it was queried with, plus the
  /// thumbnail state a worker assigns to it.
  /// </summary>
  [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "Bug in CA, this class IS used!")]
  internal class ExtractionInfo
  {
    private MediaObjectId mediaObjectId;

    public File File { get; set; }
    public string DriveName { get; set; }
    public string FolderName { get; set; }
    public string FileName { get; set; }
    public string Extension { get; set; }
    public string Guid { get; set; }
    public long MediaItemFolderId { get; set; }
    public bool IsLocallyAvailable { get; set; }
    public DateTime ModificationTime { get; set; }

    /// <summary>
    /// Computed on first read and cached; a folder id of 0 gives null, and a null result is looked
    /// up again on the next read.
    /// </summary>
    public MediaObjectId MediaObjectId
    {
      get
      {
        if (this.mediaObjectId == null && MediaItemFolderId != 0)
        {
          this.mediaObjectId = this.GetMediaObjectId();
        }

        return this.mediaObjectId;
      }
    }

    /// <summary>
    /// Built anew on every read by joining drive name, folder name, file name and extension; a
    /// malformed result throws UriFormatException, which the worker's extraction block catches and
    /// skips.
    /// </summary>
    public Uri Uri
    {
      get { return new Uri(DriveName + FolderName + FileName + Extension); }
    }

    /// <summary>
    /// Looks the id up from the folder id and the file name with extension; names that are not
    /// plain in the database are unescaped first, and if that throws, null is returned.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    private MediaObjectId GetMediaObjectId()
    {
      if (this.MediaItemFolderId == 0)
      {
        return null;
      }

      string fileNameWithExtension = this.FileName + this.Extension;
      if (this.IsLocallyAvailable == false)
      {
        // we unescape it in case if it is remote so that 
        // the MediaObjectId will be generated with unescaped file name
        // not sure if VCE does this so just cover it.
        try
        {
          fileNameWithExtension = fileNameWithExtension.TryUnescapeDataString();
        }
        catch (Exception ex)
        {
          MHStackTrace.Instance.Trace(ex);
          return null;
        }
      }

      MediaObjectId findResult = Ellemex.Framework.MediaLibrary.MediaLibrary.ObjectIdPathMapper.GetObjectIdFromWindowsBaseName(
        this.MediaItemFolderId,
        fileNameWithExtension);

      return findResult;
    }

    /// <summary>
    /// Starts as the state the file was queried in; the worker replaces it, and UpdateMediaLibrary
    /// copies it onto the File entity.
    /// </summary>
    public ThumbnailState ThumbnailState { get; set; }
  }
}
