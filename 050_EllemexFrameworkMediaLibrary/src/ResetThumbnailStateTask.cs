/*
 * Finds files whose thumbnail state is HasThumbnailInSmm and switches them to
 * ExtractAsynchronously over many small steps of a background task. activeSubTask holds the next
 * step: QueryItems loads a batch, UpdateMediaLibrary saves part of it, and null ends the task.
 * ProcessChunk runs one step per call and reports whether a step is left.
 */
using System;
using System.Collections.Generic;

namespace Ellemex.Framework.MediaLibrary {
  using System.Diagnostics.CodeAnalysis;
  using System.Globalization;
  using System.Linq;
  using Ellemex.Framework.MediaLibrary.Extensions;
  using Ellemex.Framework.MediaLibrary.Helper;
  using Ellemex.Framework.SmmBasics;
  using Task = Ellemex.Framework.SmmBasics.Task;

  internal class ResetThumbnailStateTask : Task {
    /// <summary>
    /// A full batch of 1024 files therefore takes 32 saves of 32 before the next query.
    /// </summary>
    private const int queryChunkSize = 1024;
    private const int saveChunkSize = 32;

    private readonly MediaLibrary library;
    private Action activeSubTask;
    private IEnumerator<File> processEnumerator;

    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    public ResetThumbnailStateTask(MediaLibrary library) : base(TaskPriority.Unspecified) {
      try {
        this.library = library;

        this.activeSubTask = this.QueryItems;
      } catch (Exception ex) {
        MHStackTrace.Instance.Trace(ex);
      }
    }

    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    protected override bool ProcessChunk() {
      try {
        if (this.activeSubTask != null) {
          this.activeSubTask();
        }
      } catch (Exception ex) {
        // Steps assign activeSubTask only after their query or save succeeds, so a failure is
        // traced, swallowed, and the same step runs again on the next call.
        MHStackTrace.Instance.Trace(ex);
      }

      return this.activeSubTask != null;
    }

    private void QueryItems() {
      var chunk = this.library.Invoke<List<File>>(mediaLibrary => {
                                                    var files = from file in mediaLibrary.Entities.File
                                                                where file.ThumbnailStateInternal == (int)ThumbnailState.HasThumbnailInSmm
                                                                select file;
                                                    return files.Take(queryChunkSize).ToList();
                                                  });

      // An empty result means no file is left in the old state, which ends the task.
      if (chunk.Count == 0) {
        this.activeSubTask = null;
      } else {
        if (this.processEnumerator != null) this.processEnumerator.Dispose();
        this.processEnumerator = chunk.GetEnumerator();
        this.activeSubTask = this.UpdateMediaLibrary;
      }
    }
    
    private void UpdateMediaLibrary() {
      // The Take is read into a list once, so Any and the foreach see the same files.
      var saveChunk = this.processEnumerator.Take(saveChunkSize).ToList();
      // Once the 1024-file batch is used up, query again; the files updated no longer match.
      if (!saveChunk.Any()) {
        this.activeSubTask = this.QueryItems;
      } else {
        this.library.Invoke(mediaLibrary => {
                              foreach (var file in saveChunk) {
                                file.ThumbnailState = ThumbnailState.ExtractAsynchronously;
                              }

                              // Saved files no longer match the query, which is why QueryItems
                              // always takes from the start without skipping.
                              mediaLibrary.Save(true);
                            });
      }
    }

    protected override void Dispose(Boolean disposing) {
      base.Dispose(disposing);

      if (disposing) {
        if (this.processEnumerator != null) {
          this.processEnumerator.Dispose();
          this.processEnumerator = null;
        }
      }
    }

    public override string ToString() {
      // Shows the name of the step that will run next, or "?" once the task has finished.
      return "Smm.ResetThumbnailStateTask" + string.Format(CultureInfo.CurrentCulture, @" [{0}]", this.activeSubTask != null ? this.activeSubTask.Method.Name : "?");
    }
    
  }
}
