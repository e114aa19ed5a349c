/*
 * Reclassifies tags of unspecified or genre type by the media kinds of the files that carry them,
 * one tag per chunk. Each ProcessChunk call runs the current step in activeSubTask, which
 * alternates between QueryTag and ProcessTag. QueryTag loads the candidate tags once and takes the
 * next one from nextItems. ProcessTag retypes that tag and its smart album entries, splitting
 * mixed photo and video tags, then saves. The task ends once activeSubTask is null.
 */
namespace Ellemex.FileScannerLib
{
  using System;
  using System.Collections.Generic;
  using System.Diagnostics.CodeAnalysis;
  using System.IO;
  using System.Linq;
  using System.Windows.Threading;

  using Medialib;

  using Ellemex.Framework.MediaLibrary;
  using Ellemex.Framework.MediaLibrary.Helper;
  using Ellemex.Framework.SmmBasics;
  using Ellemex.Library.Batch;
  using Ellemex.Library.Exceptions;
  using Ellemex.Library.Extensions;

  using MediaKind = Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind;

  public class NewTagUpgradeTask : ScanningTask
  {
    /// <summary>
    /// One tag per chunk. The end-of-list check in QueryTag compares the taken count against this
    /// value.
    /// </summary>
    private int chunkSize = 1;

    /// <summary>
    /// Step run by the next ProcessChunk call; null means the task is finished.
    /// </summary>
    private Action activeSubTask;

    private IEnumerator<Tag> itemEnumerator;

    /// <summary>
    /// Tags not yet taken. Set to null once a take returns fewer than chunkSize items.
    /// </summary>
    private List<Tag> nextItems;

    /// <summary>
    /// Built on the first QueryTag call only; being non-null marks the candidate list as loaded.
    /// </summary>
    private List<Tag> allTagsToProcess;

    private List<Tag> tagToProcess;

    public NewTagUpgradeTask(LibraryAdapter libraryAdapter)
      : base(TaskPriority.Low, libraryAdapter, null, null)
    {
      if (libraryAdapter != null == false)
      {
        throw new ArgumentNullException("libraryAdapter");
      }

      this.activeSubTask = this.QueryTag;
    }

    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    protected override bool ProcessChunk()
    {
      try
      {
        if (this.activeSubTask != null)
        {
          this.activeSubTask();
        }
      }
      catch (Exception e)
      {
        // Errors are traced and swallowed so one bad tag does not end the task; the next tag is
        // queried.
        MHStackTrace.Instance.Trace(e);
        // nextItems was already advanced past the failing tag, so resuming with QueryTag moves on
        // to the next tag instead of retrying it.
        this.activeSubTask = this.QueryTag;
      }

      // A false result tells the base task that no step remains.
      return this.activeSubTask != null;
    }

    private void QueryTag()
    {
      this.LibraryAdapter.Invoke(
      mediaLibrary =>
      {
        if (this.allTagsToProcess == null)
        {
          var allTags = mediaLibrary.Entities.Tag.ToList();
          // Only unspecified and genre tags qualify, ordered by PKTag so they are walked in key
          // order.
          this.allTagsToProcess =
            allTags.Where(tag => tag.TagTypeValue == TagTypeValue.Unspecified || tag.TagTypeValue == TagTypeValue.Genre).
              OrderBy(tag => tag.PKTag).ToList();
          this.nextItems = this.allTagsToProcess.OfType<Tag>().ToList();
        }
      }, DispatcherPriority.Normal);

      if (this.nextItems != null)
      {
        this.tagToProcess = this.nextItems.Take(this.chunkSize).ToList();
        // Example with one tag left: Take yields 1 item, 1 equals chunkSize, and nextItems becomes
        // empty. On the next call Take yields 0 items, so nextItems becomes null and the empty
        // tagToProcess ends the task.
        this.nextItems = this.tagToProcess.Count == this.chunkSize ? this.nextItems.Skip(this.chunkSize).ToList() : null;
      }
      else
      {
        this.tagToProcess = null;
      }

      if (this.tagToProcess.IsNullOrEmpty())
      {
        this.activeSubTask = null;
        return;
      }

      if (this.tagToProcess.Any() == false)
      {
        this.activeSubTask = null;
        return;
      }

      // Disposes the previous chunk's enumerator before it is replaced.
      if (this.itemEnumerator != null)
      {
        this.itemEnumerator.Dispose();
      }

      // start process chunk
      this.itemEnumerator = this.tagToProcess.GetEnumerator();
      this.activeSubTask = this.ProcessTag;
    }

    protected virtual void ProcessTag()
    {
      var tag = this.itemEnumerator.Take(this.chunkSize).ElementAt(0);
      this.LibraryAdapter.Invoke(
        mediaLibrary =>
        {
          // Unspecified tags map to Photo or Video, and genre tags to PhotoTvShow or VideoTvShow.
          var oldTagType = TagTypeValue.Photo;
          var newTagType = TagTypeValue.Video;

          if (tag.TagTypeValue == TagTypeValue.Genre)
          {
            oldTagType = TagTypeValue.PhotoTvShow;
            newTagType = TagTypeValue.VideoTvShow;
          }

          var fileKeys = FileTag2.GetAllFileKeysOfTag(mediaLibrary.Entities, tag.PKTag);

          if (fileKeys.IsNullOrEmpty() == false)
          {
            // Loads every file and keeps those whose PKFile is among the tag's keys.
            var files =
              mediaLibrary.Entities.File.ToList().SelectMany(file => fileKeys, (file, fileKey) => new { file, fileKey })
                .Where(d => d.file.PKFile == d.fileKey)
                .Select(d => d.file)
                .ToList();

            // Smart album entries with TagType 1 that point at this tag have their subtype kept in
            // step with the tag.
            var smartAlbumTags =
              mediaLibrary.Entities.SmartAlbumTag.Where(smartAlbumTag => smartAlbumTag.TagType == 1)
                .Where(smartAlbumTag => smartAlbumTag.FKTagorPerson == tag.PKTag)
                .ToList();
            // Photo-only tags take the photo type. Tags whose files are neither photo nor video
            // keep their type.
            if (files.Any(file => file.MediaKind == MediaKind.Photo))
            {
              if (files.Any(file => file.MediaKind == MediaKind.Video) == false)
              {
                tag.TagType = (int)oldTagType;
                foreach (var smartAlbumTag in smartAlbumTags)
                {
                  smartAlbumTag.Subtype = tag.TagType;
                }
              }
            }

            if (files.Any(file => file.MediaKind == MediaKind.Photo) == false)
            {
              if (files.Any(file => file.MediaKind == MediaKind.Video))
              {
                tag.TagType = (int)newTagType;
                foreach (var smartAlbumTag in smartAlbumTags)
                {
                  smartAlbumTag.Subtype = tag.TagType;
                }
              }
            }

            // Mixed tags keep the photo type for photo files. The video files lose the tag and get
            // a new tag of the same name with the video type, and every matching smart album gains
            // an entry for that new tag.
            if (files.Any(file => file.MediaKind == MediaKind.Photo) && files.Any(file => file.MediaKind == MediaKind.Video))
            {
              tag.TagType = (int)oldTagType;
              var videoFiles = files.Where(file => file.MediaKind == MediaKind.Video);
              Tag.DeleteTagsFromFiles(mediaLibrary, videoFiles, new List<Tag> { tag });
              var newTags = Tag.AddTagsToFiles(mediaLibrary, videoFiles, new List<string> { tag.TagName }, newTagType);
              foreach (var smartAlbumTag in smartAlbumTags)
              {
                smartAlbumTag.Subtype = tag.TagType;
                SmartAlbumTag.CreateNewSmartAlbumTag(mediaLibrary.Entities, smartAlbumTag.FKSmartAlbum, newTags.ElementAt(0).PKTag, smartAlbumTag.SmartAlbumTagType, smartAlbumTag.TagName, (int)newTagType, (SmartAlbumTagState)smartAlbumTag.TagState);
              }

            }
          }

          // Runs even when the tag has no files.
          mediaLibrary.Save(true);

        }, DispatcherPriority.Normal);

      this.activeSubTask = this.QueryTag;
    }

    #region Dispose

    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);
      // Runs after base disposal so the enumerator of the last chunk is released.
      if (this.itemEnumerator != null)
      {
        this.itemEnumerator.Dispose();
        this.itemEnumerator = null;
      }
    }

    #endregion
  }
}
