/*
 * Walks through the media library's smart albums one album per chunk, as a scanning task of
 * below-normal priority. ProcessChunk runs whichever step activeSubTask holds and reports whether
 * another step is pending, so the task goes on until it returns false. QuerySmartAlbum loads the
 * albums once through the library adapter, hands out the next chunk and switches to
 * ProcessSmartAlbum, which upgrades that album, saves the library and switches back. Albums of
 * type 4 to 7 get a new photo smart album beside them, and type 8 albums have their tags split or
 * pruned by ProcessTagSmartAlbum according to which files those tags match.
 */
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.SmmBasics;
using Ellemex.Library.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;

namespace Ellemex.FileScannerLib
{
    /// <summary>
    /// The task that upgrades the smart albums of the media library.
    /// Tag based smart albums are checked for photo and video files and their tags are adjusted.
    /// </summary>
    public class SmartAlbumUpgradeTask : ScanningTask
    {
        /// <summary>
        /// Next step that ProcessChunk runs; it alternates between QuerySmartAlbum and
        /// ProcessSmartAlbum, and null ends the task.
        /// </summary>
        Action activeSubTask;

        /// <summary>
        /// Enumerator over the current chunk, replaced on each query and disposed before
        /// replacement and in Dispose.
        /// </summary>
        IEnumerator<SmartAlbum> itemEnumerator;

        /// <summary>
        /// Albums not yet handed out; it becomes null once a chunk comes back shorter than
        /// chunkSize.
        /// </summary>
        List<SmartAlbum> nextItems;

        /// <summary>
        /// Snapshot of all smart albums; being non-null marks that the one-time load has already
        /// happened.
        /// </summary>
        List<SmartAlbum> allSmartAlbumToProcess;

        /// <summary>
        /// Albums of the current chunk, taken from the front of nextItems.
        /// </summary>
        List<SmartAlbum> smartAlbumToProcess;

        /// <summary>
        /// Number of albums per chunk; ProcessSmartAlbum handles exactly one album per call, so the
        /// rest of the code relies on this being 1.
        /// </summary>
        int chunkSize = 1;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="libraryAdapter">Library adapter</param>
        public SmartAlbumUpgradeTask(LibraryAdapter libraryAdapter)
            : base(TaskPriority.BelowNormal, libraryAdapter)
        {
            // The base constructor has already received the adapter by the time this check runs.
            if (libraryAdapter == null)
            {
                throw new ArgumentNullException("libraryAdapter");
            }
            // Every run starts by loading the albums.
            this.activeSubTask = this.QuerySmartAlbum;
        }

        /// <summary>
        /// Process the chunk
        /// </summary>
        /// <returns>True: Next sub task exists;False: No next sub task</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected override bool ProcessChunk()
        {
            try
            {
                if (this.activeSubTask != null)
                {
                    // The step may reassign activeSubTask itself, and the return below reads the
                    // new value.
                    this.activeSubTask();
                }
            }
            catch (Exception exception)
            {
                // The exception is traced. A failed album step moves on to the next query, and a
                // failed query ends the task.
                MHStackTrace.Instance.Trace(exception);
                // Delegate equality compares target and method, so this freshly created
                // ProcessSmartAlbum delegate matches the stored one although they are separate
                // instances.
                this.activeSubTask = this.activeSubTask == (Action)this.ProcessSmartAlbum ? (Action)this.QuerySmartAlbum : null;
            }

            // Check for the next step
            return this.activeSubTask != null;
        }

        /// <summary>
        /// Query smart albums
        /// </summary>
        private void QuerySmartAlbum()
        {
            this.LibraryAdapter.Invoke(
                mediaLibrary =>
                {
                    // The load happens only on the first query; later queries just shrink
                    // nextItems.
                    if (this.allSmartAlbumToProcess == null)
                    {
                        this.allSmartAlbumToProcess = mediaLibrary.Entities.SmartAlbum.ToList();
                        // A separate list, so nextItems can be trimmed without touching the
                        // snapshot.
                        this.nextItems = (from item in allSmartAlbumToProcess.OfType<SmartAlbum>()
                                          select item).ToList();
                    }
                }, DispatcherPriority.Normal);

            if (this.nextItems != null)
            {
                // With albums A, B, C and chunkSize 1, successive queries take A, then B, then C.
                this.smartAlbumToProcess = nextItems.Take(this.chunkSize).ToList();
                // After C the count still equals chunkSize, so nextItems becomes an empty list;
                // the next query takes nothing, the count 0 differs, and nextItems turns null.
                this.nextItems = this.smartAlbumToProcess.Count == this.chunkSize ? this.nextItems.Skip(this.chunkSize).ToList() : null;
            }
            else
            {
                smartAlbumToProcess = null;
            }
            // An empty chunk, including an empty library, ends the task here.
            if (smartAlbumToProcess.IsNullOrEmpty())
            {
                this.activeSubTask = null;
                return;
            }

            if (!smartAlbumToProcess.Any())
            {
                this.activeSubTask = null;
                return;
            }

            // The previous chunk's enumerator is disposed before a new one replaces it.
            if (this.itemEnumerator != null)
            {
                this.itemEnumerator.Dispose();
            }

            this.itemEnumerator = smartAlbumToProcess.GetEnumerator();


            // Reached only with a non-empty chunk, so ProcessSmartAlbum always has an album to
            // take.
            this.activeSubTask = this.ProcessSmartAlbum;
        }

        /// <summary>
        /// Process the smart album.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "entity")]
        protected virtual void ProcessSmartAlbum()
        {
            // Picks the album of the current chunk; since chunkSize is 1 the chunk holds exactly
            // that one album.
            var smartAlbum = this.itemEnumerator.Take(this.chunkSize).ElementAt(0);
            this.LibraryAdapter.Invoke(
                mediaLibrary =>
                {
                    // Types 4 to 7 gain a new photo smart album with the same name, type and sort
                    // mode, and the original stays as it is.
                    if (smartAlbum.AlbumType > 3 && smartAlbum.AlbumType < 8)
                    {
                        SmartAlbum.CreateNewSmartAlbum(mediaLibrary.Entities, smartAlbum.Name, smartAlbum.SmartAlbumType, smartAlbum.SmartAlbumSortMode, SmartAlbumMediaKindType.Photo);
                    }
                    else if (smartAlbum.AlbumType == 8)
                    {
                        this.ProcessTagSmartAlbum(mediaLibrary.Entities, smartAlbum);
                    }
                    // Persists whatever either branch changed, including the tag moves and
                    // deletions made by ProcessTagSmartAlbum; it also runs for albums of other
                    // types.
                    mediaLibrary.Save(true);
                }, DispatcherPriority.Normal);
            // Reached only when Invoke returns normally; if it throws, the catch in ProcessChunk
            // makes the same switch back to querying.
            activeSubTask = this.QuerySmartAlbum;
        }

#pragma warning disable CA1505
        /// <summary>
        /// Process the tag smart album
        /// </summary>
        /// <param name="entities">Entities</param>
        /// <param name="smartAlbum">Smart album</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode")]
        private void ProcessTagSmartAlbum(Entities entities, SmartAlbum smartAlbum)
        {
            // Materialised once, so the filtered sequences below all enumerate the same fixed list
            // of tags.
            var smartAlbumTags = entities.SmartAlbumTag.Where(smartAlbumTag => smartAlbumTag.FKSmartAlbum == smartAlbum.PKSmartAlbum).ToList();
            // Both filters are lazy and disjoint; a tag matching neither, such as TagType 1 with
            // Subtype 3, is never moved or deleted.
            var validSmartAlbumTags = smartAlbumTags.Where(tag =>
            {
                return (tag.TagType == 1 && (tag.Subtype == 6 || tag.Subtype == 8 || tag.Subtype == 4))//face
                || (tag.TagType == 3 && tag.Subtype == 0)//tag
                || (tag.TagType == 2);//album
            });

            var invalidSmartAlbumTags = smartAlbumTags.Where(tag =>
            {
                return (tag.TagType == 1 && (tag.Subtype == 7 || tag.Subtype == 9 || tag.Subtype == 5))//face
                || (tag.TagType == 3 && tag.Subtype == 1);//keyword
            });
            List<long> intersectFileKeys = null;

            // excludes
            if (smartAlbumTags.Any(item => item.SmartAlbumTagType == SmartAlbumTagType.Exclude && item.TagState == 0))
            {
                foreach( var tag in invalidSmartAlbumTags)
                {
                    SmartAlbumTag.Delete(tag);
                }
            }
            else
            {
                // Invalid tags feed intersectFileKeys and excludeVideoFileKey; the names describe
                // the sets, not a check of the media kind.
                var excludeVideoFileKey = new List<long>();
                foreach (var tag in invalidSmartAlbumTags)
                {
                    if (tag.TagType == 1)
                    {
                        // Keys of files carrying this tag, cast to long so they compare with the
                        // place query's keys.
                        var fileKeys = FileTag2.GetAllFileKeysOfTag(entities, tag.FKTagorPerson).ToList();
                        if (tag.TagState == 0)
                        {
                            // The first state-0 tag seeds the set and later ones narrow it: files
                            // {1,2,3} then {2,3,4} leave {2,3}.
                            if (intersectFileKeys == null)
                            {
                                intersectFileKeys = new List<long>();
                                intersectFileKeys.AddRange(fileKeys.Select(key => (long)key));
                            }
                            else
                            {
                                intersectFileKeys = intersectFileKeys.Intersect(fileKeys.Select(key => (long)key)).ToList();
                            }
                        }
                        else
                        {
                            // Tags in any other state add their files to the exclusion list
                            // instead, so a further tag with files {3} would leave only 2
                            // matching.
                            excludeVideoFileKey.AddRange(fileKeys.Select(key => (long)key));
                        }
                    }
                    if (tag.TagType == 3)
                    {
                        // Files linked to the tag's place through PlaceFile, found by joining File
                        // and PlaceFile on the file key.
                        var fileKeys = (from keyword in entities.File
                                        from placeFile in entities.PlaceFile
                                        select new { file = keyword, placeFile }
                                       ).Where(a => (a.file.PKFile == a.placeFile.FKFile) && (a.placeFile.FKPlace == tag.FKTagorPerson))
                                        .Select(a => a.file.PKFile).ToList();
                        if (tag.TagState == 0)
                        {
                            if (intersectFileKeys == null)
                            {
                                intersectFileKeys = new List<long>();
                                intersectFileKeys.AddRange(fileKeys);
                            }
                            else
                            {
                                intersectFileKeys = intersectFileKeys.Intersect(fileKeys).ToList();
                            }
                        }
                        else
                        {
                            excludeVideoFileKey.AddRange(fileKeys);
                        }
                    }
                }
                // Any exclude tag here has a nonzero TagState, because the state-0 case took the
                // first branch.
                if (smartAlbumTags.Any(item => item.SmartAlbumTagType == SmartAlbumTagType.Exclude))
                {
                    // At least one matching file outside the exclusions moves the invalid tags to
                    // a new photo album; otherwise nothing changes.
                    if (intersectFileKeys != null && intersectFileKeys.Any(item => !excludeVideoFileKey.Contains(item)))
                    {
                        var newSmartAlbum = SmartAlbum.CreateNewSmartAlbum(entities, smartAlbum.Name, smartAlbum.SmartAlbumType, smartAlbum.SmartAlbumSortMode, SmartAlbumMediaKindType.Photo);
                        foreach (var tag in invalidSmartAlbumTags)
                        {
                            tag.FKSmartAlbum = newSmartAlbum.PKSmartAlbum;
                        }
                    }
                }
                else
                {
                    // Without exclude tags, the valid tags are evaluated the same way into
                    // separate photo sets.
                    List<long> intersectPhotoFileKeys = null;
                    var excludePhotoFileKey = new List<long>();
                    foreach (var tag in validSmartAlbumTags)
                    {
                        if (tag.TagType == 1)
                        {
                            var fileKeys = FileTag2.GetAllFileKeysOfTag(entities, tag.FKTagorPerson).ToList();
                            if (tag.TagState == 0)
                            {
                                if (intersectPhotoFileKeys == null)
                                {
                                    intersectPhotoFileKeys = new List<long>();
                                    intersectPhotoFileKeys.AddRange(fileKeys.Select(key => (long)key));
                                }
                                else
                                {
                                    intersectPhotoFileKeys = intersectPhotoFileKeys.Intersect(fileKeys.Select(key => (long)key)).ToList();
                                }
                            }
                            else
                            {
                                excludePhotoFileKey.AddRange(fileKeys.Select(key => (long)key));
                            }
                        }
                        if (tag.TagType == 3)
                        {
                            var fileKeys = (from keyword in entities.File
                                            from placeFile in entities.PlaceFile
                                            select new { file = keyword, placeFile }
                                           ).Where(a => (a.file.PKFile == a.placeFile.FKFile) && (a.placeFile.FKPlace == tag.FKTagorPerson))
                                            .Select(a => a.file.PKFile).ToList();
                            if (tag.TagState == 0)
                            {
                                if (intersectPhotoFileKeys == null)
                                {
                                    intersectPhotoFileKeys = new List<long>();
                                    intersectPhotoFileKeys.AddRange(fileKeys);
                                }
                                else
                                {
                                    intersectPhotoFileKeys = intersectPhotoFileKeys.Intersect(fileKeys).ToList();
                                }
                            }
                            else
                            {
                                excludePhotoFileKey.AddRange(fileKeys);
                            }
                        }
                    }

                    // Four outcomes: both sides match gives a split, only the valid side keeps the
                    // album and drops invalid tags, only the invalid side turns the album to video
                    // and drops valid tags, neither side splits.
                    if (intersectPhotoFileKeys != null && intersectPhotoFileKeys.Any(item => !excludePhotoFileKey.Contains(item)))
                    {
                        // if exists any photo file, it is photo
                        if (intersectFileKeys != null && intersectFileKeys.Any(item => !excludeVideoFileKey.Contains(item)))
                        {
                            // if exists any video file, it is both
                            var newSmartAlbum = SmartAlbum.CreateNewSmartAlbum(entities, smartAlbum.Name, smartAlbum.SmartAlbumType, smartAlbum.SmartAlbumSortMode, SmartAlbumMediaKindType.Photo);
                            // The invalid tags leave the original album, which keeps the valid
                            // ones.
                            foreach (var tag in invalidSmartAlbumTags)
                            {
                                tag.FKSmartAlbum = newSmartAlbum.PKSmartAlbum;
                            }
                        }
                        else
                        {
                            // else it is photo
                            foreach (var tag in invalidSmartAlbumTags)
                            {
                                // The invalid tags are dropped and the album keeps only its valid
                                // tags.
                                SmartAlbumTag.Delete(tag);
                            }
                        }
                    }
                    else
                    {
                        if (intersectFileKeys != null && intersectFileKeys.Any(item => !excludeVideoFileKey.Contains(item)))
                        {
                            // if exists any video file, it is video
                            smartAlbum.MediaKindType = (long)SmartAlbumMediaKindType.Video;
                            // The valid tags are dropped because the album now keeps only the
                            // invalid ones.
                            foreach (var tag in validSmartAlbumTags)
                            {
                                SmartAlbumTag.Delete(tag);
                            }
                        }
                        else
                        {
                            // else no file decides it, keep both
                            var newSmartAlbum = SmartAlbum.CreateNewSmartAlbum(entities, smartAlbum.Name, smartAlbum.SmartAlbumType, smartAlbum.SmartAlbumSortMode, SmartAlbumMediaKindType.Photo);
                            // Same split as the case where both sides match.
                            foreach (var tag in invalidSmartAlbumTags)
                            {
                                tag.FKSmartAlbum = newSmartAlbum.PKSmartAlbum;
                            }
                        }

                    }

                }
            }
        }
        /// <summary>
        /// The enumerator is nulled after disposal so a repeated Dispose call skips it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (this.itemEnumerator != null)
            {
                this.itemEnumerator.Dispose();
                this.itemEnumerator = null;
            }
        }
    }
}
