/*
 * Works out the byte and file totals shown on duplicate-search result screens and keeps them in
 * one shared object. UpdateExactResult and UpdateSimilarResult walk a Duplicate's groups, fill a
 * new summary with kept, remaining-duplicate and removed totals, and store it so that
 * GetExactSummary and GetSimilarSummary can return it later. UpdateESInfo walks the same data once
 * per mode to build one ItemResultTemplate for each exact mode and each similar mode, then exposes
 * them through read-only properties. Every total is rebuilt from the item flags on each call, so
 * nothing carries over from an earlier run.
 */
using Ellemex.Duplicate.Models;
using System;
using System.Linq;

namespace Ellemex.Duplicate.Helper
{
    /// <summary>
    /// Callers reach it through Instance, so the stored summaries and templates belong to that one
    /// shared object and every screen reading them sees the latest update.
    /// </summary>
    public class DuplicateResultsManager
    {
        #region helper of update feature result UI


        /// <summary>
        /// Backing field for Instance; it stays null until the getter runs for the first time.
        /// </summary>
        private static DuplicateResultsManager instance;
        public static DuplicateResultsManager Instance
        {
            get
            {
                // Lazy creation: the first read of Instance builds the object and every later read
                // returns that same object.
                if (instance == null)
                {
                    instance = new DuplicateResultsManager();
                }
                return instance;
            }
        }


        /// <summary>
        /// Latest stored summaries, one per kind. Each is replaced whole by UpdateResult(ISummary)
        /// and stays null until the first update of its kind.
        /// </summary>
        ExactSummary exactSummary;
        SimilarSummary similarSummary;
        /// <summary>
        /// Update ISummary 
        /// </summary>
        /// <param name="result"></param>
        public void UpdateResult(ISummary result)
        {
            // Both the SummaryType tag and the runtime type must agree before the cast. A summary
            // whose tag and class disagree, or that has any other tag, is ignored and leaves the
            // stored values as they were.
            if (result.SummaryType == SummaryTypeEnum.Exact && result is ExactSummary)
            {
                exactSummary = result as ExactSummary;
                return;
            }
            if (result.SummaryType == SummaryTypeEnum.Similar && result is SimilarSummary)
            {
                similarSummary = result as SimilarSummary;

                return;
            }
        }

        /// <summary>
        /// While no exact summary has been stored, each call returns a new empty ExactSummary that
        /// is not kept, so two such calls give two different objects.
        /// </summary>
        public ISummary GetExactSummary()
        {
            if (exactSummary == null)
            {
                return new ExactSummary();
            }
            return exactSummary;
        }

        /// <summary>
        /// Same fallback as GetExactSummary: a new empty SimilarSummary is returned each time until
        /// one has been stored.
        /// </summary>
        public ISummary GetSimilarSummary()
        {

            if (similarSummary == null)
            {
                return new SimilarSummary();
            }
            return similarSummary;
        }


        #endregion

        #region helper of update feature result UI itemAssocationInfo result
        /// <summary>
        /// The summary is filled before it is stored and before the out parameter is used, so the
        /// caller and GetExactSummary receive the same finished object with its totals and its
        /// ResultDup source already set.
        /// </summary>
        public void UpdateExactResult(Duplicate dup, out ISummary result)
        {
            result = new ExactSummary();
            //Update Kept Files（Bytes and Num)、 Remaining duplicates（Bytes and Num)
            UpdateResult(dup, result);
            result.ResultDup = dup;
            //Update result
            UpdateResult(result);
        }

        /// <summary>
        /// Same sequence as UpdateExactResult, but builds and stores a SimilarSummary, which
        /// GetSimilarSummary then returns.
        /// </summary>
        public void UpdateSimilarResult(Duplicate dup, out ISummary result)
        {
            result = new SimilarSummary();
            //Update Kept Files（Bytes and Num)、 Remaining duplicates（Bytes and Num)
            UpdateResult(dup, result);
            result.ResultDup = dup;
            //Update result
            UpdateResult(result);

        }



        /// <summary>
        /// Totals every group of dup into result in two passes. The first pass runs only for groups
        /// with duplicates and counts what is still a duplicate. The second runs for every group
        /// and splits items outside duplicate folders into kept and removed. Example: a group with
        /// duplicates holds two loose files, 100 bytes kept and 200 bytes deleted. The first pass
        /// gives remaining 1 file and 100 bytes. The second gives kept 1 file and 100 bytes, and
        /// removed 1 file and 200 bytes.
        /// </summary>
        private void UpdateResult(Duplicate dup, ISummary result)
        {
            // Local totals that start at zero on every call; the result properties are written
            // only at the end, so an empty SourceItems sets all six to zero.
            long keptFileSize = 0, removedFileSize = 0, remainingDuplicateSize = 0;
            int remainingFileNum = 0, removeFileNum = 0, remainingNum = 0;
            //Update Kept Files（Bytes and Num)	
            //Update Remaining duplicates（Bytes and Num）
            //Update Remove files（Bytes and Num）
            foreach (DupItem item in dup.SourceItems)
            {
                // Remaining duplicates are counted only for groups that still have a duplicate.
                // Groups without one add only to kept and removed in the second pass.
                if (item.HasDuplicate)
                {
                    foreach (var sv in item.Items)
                    {
                        // SimilarFileItem is tested first and skipped in both passes, so
                        // similar-file entries never add to these totals.
                        if (sv is SimilarFileItem)
                        {
                            continue;
                        }
                        else if (sv is FileItem)
                        {
                            // A file still counts as a remaining duplicate in two cases: it is not
                            // deleted and lies outside any duplicate folder, or it lies inside a
                            // duplicate folder whose own group no longer has a duplicate.
                            if (!(sv as FileItem).IsDeleted && !(sv as FileItem).IsInDuplicateFolder)
                            {
                                remainingDuplicateSize += (sv as FileItem).Size;
                                remainingNum++;
                            }
                            else if (!(sv as FileItem).IsDeleted && (sv as FileItem).IsInDuplicateFolder
                                && !(sv as FileItem).DupFolderItem.HasDuplicate)
                            {
                                remainingDuplicateSize += (sv as FileItem).Size;
                                remainingNum++;
                            }

                        }//end FileItem
                        else if (sv is FolderItem)
                        {
                            // Folders follow the same two cases as files, but each non-deleted
                            // file inside the folder is counted on its own instead of the folder
                            // as one entry.
                            if (!(sv as FolderItem).IsDeleted && !(sv as FolderItem).IsInDuplicateFolder)
                            {
                                foreach (var sf in (sv as FolderItem).Files)
                                {
                                    if (!sf.IsDeleted)
                                    {
                                        remainingDuplicateSize += sf.Size;
                                        remainingNum++;
                                    }
                                }
                            }
                            else if (!(sv as FolderItem).IsDeleted && (sv as FolderItem).IsInDuplicateFolder
                                && !(sv as FolderItem).DupFolderItem.HasDuplicate)
                            {
                                foreach (var sf in (sv as FolderItem).Files)
                                {
                                    if (!sf.IsDeleted)
                                    {
                                        remainingDuplicateSize += sf.Size;
                                        remainingNum++;
                                    }
                                }
                            }
                        }
                    }
                }//end has duplicate

                // Second pass over every group. Items inside a duplicate folder are left out here,
                // so each file is split into kept or removed only once.
                foreach (var svv in item.Items)
                {
                    if (svv is SimilarFileItem)
                    {
                        continue;
                    }
                    else if (svv is FileItem)
                    {
                        // For a loose file, the IsDeleted flag alone decides between removed and
                        // kept.
                        if (!(svv as FileItem).IsInDuplicateFolder)
                        {
                            if ((svv as FileItem).IsDeleted)
                            {
                                removeFileNum++;
                                removedFileSize += (svv as FileItem).Size;
                            }
                            else
                            {
                                remainingFileNum++;
                                keptFileSize += (svv as FileItem).Size;
                            }
                        }

                    }//end FileItem
                    else if (svv is FolderItem)
                    {
                        // Here a folder's files are split one by one by their own IsDeleted flag;
                        // the folder's own IsDeleted flag is not read in this pass.
                        if (!(svv as FolderItem).IsInDuplicateFolder)
                        {
                            foreach (var sf in (svv as FolderItem).Files)
                            {
                                if (!sf.IsDeleted)
                                {
                                    keptFileSize += sf.Size;
                                    remainingFileNum++;
                                }
                                else
                                {
                                    removedFileSize += sf.Size;
                                    removeFileNum++;
                                }
                            }
                        }
                    }
                }
            }
            //update size
            result.KeptFilesBytes = keptFileSize;
            //update num
            result.KeptFilesNum = remainingFileNum;
            //update size
            result.RemainingDuplicatesBytes = remainingDuplicateSize;
            //update num
            result.RemainingDuplicatesNum = remainingNum;
            //update size
            result.RemovedFilesBytes = removedFileSize;
            //update num
            result.RemovedFilesNum = removeFileNum;
        }

        #endregion
        #region helper of update feature result UI
        /// <summary>
        /// exact image and exact audio
        /// </summary>
        /// <param name="dup"></param>
        private void GetExactResult(Duplicate dup)
        {
            // New templates on every call, so totals never build up across runs. All three fields
            // become non-null even when no group has a matching mode.
            var imageResult = new ItemResultTemplate();
            var audioResult = new ItemResultTemplate();
            var videoResult = new ItemResultTemplate();
            ItemResultTemplate result;
            foreach (SimilarDupItem item in dup.SourceItems)
            {
                // Groups with any other mode are skipped. Only three modes get past this check, so
                // the final else below can only mean "Exact.Video".
                if (item.SimilarMode != "Exact.Exact" && item.SimilarMode != "Exact.Audio" && item.SimilarMode != "Exact.Video")
                {
                    continue;
                }
                if (item.SimilarMode == "Exact.Exact")
                {
                    result = imageResult;
                }
                else if (item.SimilarMode == "Exact.Audio")
                {
                    result = audioResult;
                }
                else
                {
                    result = videoResult;
                }
                // Remaining totals use the same two cases as UpdateResult: not deleted and outside
                // a duplicate folder, or inside a duplicate folder whose group has no duplicate
                // left.
                if (item.HasDuplicate)
                {
                    foreach (var sv in item.Items)
                    {
                        if (sv is FileItem)
                        {
                            var file = sv as FileItem;
                            if (!file.IsDeleted && !file.IsInDuplicateFolder)
                            {
                                result.RemainingFileSize += file.Size;
                                result.RemainingFileNum++;
                            }
                            else if (!file.IsDeleted && file.IsInDuplicateFolder && !file.DupFolderItem.HasDuplicate)
                            {
                                result.RemainingFileSize += file.Size;
                                result.RemainingFileNum++;
                            }
                        }
                        else if (sv is FolderItem)
                        {
                            var folder = sv as FolderItem;
                            if (!folder.IsDeleted && !folder.IsInDuplicateFolder)
                            {
                                foreach (var file in folder.Files)
                                {
                                    if (!file.IsDeleted)
                                    {
                                        result.RemainingFileSize += file.Size;
                                        result.RemainingFileNum++;
                                    }
                                }
                            }
                            else if (!folder.IsDeleted && folder.IsInDuplicateFolder && !folder.DupFolderItem.HasDuplicate)
                            {
                                foreach (var file in folder.Files)
                                {
                                    if (!file.IsDeleted)
                                    {
                                        result.RemainingFileSize += file.Size;
                                        result.RemainingFileNum++;
                                    }
                                }
                            }
                        }
                    }
                }
                // Runs for every matching group, with or without duplicates, and fills the kept,
                // removed and RemovedItems totals.
                foreach (var sv in item.Items)
                {
                    if (sv is FileItem)
                    {
                        var file = sv as FileItem;
                        if (!file.IsInDuplicateFolder)
                        {
                            // A file counts as removed only if it is deleted and not offline. A
                            // deleted offline loose file goes to the else branch and is counted as
                            // kept.
                            if (file.IsDeleted && !file.IsOffline)
                            {
                                result.RemoveFileNum++;
                                result.RemoveFileSize += file.Size;
                                result.RemovedItems.Add(file);
                            }
                            else
                            {
                                result.KeptFileNum++;
                                result.KeptFileSize += file.Size;
                            }
                        }
                    }
                    else if (sv is FolderItem)
                    {
                        var folder = sv as FolderItem;
                        if (!folder.IsInDuplicateFolder)
                        {
                            foreach (var file in folder.Files)
                            {
                                // Inside a folder, a deleted offline file matches neither branch,
                                // so it is counted neither as kept nor as removed.
                                if (!file.IsDeleted)
                                {
                                    result.KeptFileSize += file.Size;
                                    result.KeptFileNum++;
                                }
                                else if (file.IsDeleted && !file.IsOffline)
                                {
                                    result.RemoveFileSize += file.Size;
                                    result.RemoveFileNum++;
                                    result.RemovedItems.Add(file);
                                }
                            }
                            // The folder itself is listed as removed only if it is flagged deleted
                            // and its path no longer exists on disk. Its deleted files were
                            // already listed one by one above.
                            if (!System.IO.Directory.Exists(folder.Path) && folder.IsDeleted)
                            {
                                result.RemovedItems.Add(folder);
                            }
                        }
                    }
                }

            }
            // The three fields are replaced only after the loop, so the properties keep the
            // previous run's templates until this point.
            exactImageResult = imageResult;
            exactAudioResult = audioResult;
            exactVideoResult = videoResult;

        }

        /*************************bind properties************************/
        private ItemResultTemplate exactImageResult;
        /// <summary>
        /// This property and the ones below are read-only views of the fields; each returns null
        /// until UpdateESInfo has run at least once.
        /// </summary>
        public ItemResultTemplate ExactImageResult
        {
            get { return exactImageResult; }
        }

        private ItemResultTemplate exactAudioResult;
        public ItemResultTemplate ExactAudioResult
        {
            get { return exactAudioResult; }
        }
        private ItemResultTemplate exactVideoResult;
        public ItemResultTemplate ExactVideoResult
        {
            get { return exactVideoResult; }
        }

        private ItemResultTemplate similarLocationResult;
        public ItemResultTemplate SimilarLocationResult
        {
            get { return similarLocationResult; }
        }

        private ItemResultTemplate similarResizedResult;
        public ItemResultTemplate SimilarResizedResult
        {
            get { return similarResizedResult; }
        }

        private ItemResultTemplate similarFormatsResult;
        public ItemResultTemplate SimilarFormatsResult
        {
            get { return similarFormatsResult; }
        }

        private ItemResultTemplate similarMotiveResult;
        public ItemResultTemplate SimilarMotiveResult
        {
            get { return similarMotiveResult; }
        }

        private ItemResultTemplate similarSeriesResult;
        public ItemResultTemplate SimilarSeriesResult
        {
            get { return similarSeriesResult; }
        }
        private ItemResultTemplate similarOtherResult;
        public ItemResultTemplate SimilarOtherResult
        {
            get { return similarOtherResult; }
        }

        /// <summary>
        /// Totals the groups whose SimilarMode equals typeMode exactly into a new template. The
        /// match is a plain string comparison, so a mode with no groups returns an all-zero
        /// template. Each element of SourceItems is cast to SimilarDupItem by the foreach.
        /// </summary>
        private ItemResultTemplate GetSimilarResult(Duplicate dup, String typeMode)
        {
            var result = new ItemResultTemplate();
            foreach (SimilarDupItem item in dup.SourceItems)
            {
                // Groups with a duplicate add every kept item to both the kept and the remaining
                // totals. Groups without a duplicate, handled in the else branch, add only to
                // kept.
                if (item.HasDuplicate)
                {
                    if (item.SimilarMode == typeMode)
                    {
                        foreach (var sv in item.Items)
                        {
                            // A SimilarFileItem is counted through its SubItems and not as a
                            // single entry. Because it is tested before FileItem, it never reaches
                            // the FileItem branch.
                            if (sv is SimilarFileItem)
                            {
                                var svSFile = sv as SimilarFileItem;
                                for (int i = 0; i < svSFile.SubItems.Count; i++)
                                {
                                    // A sub item counts as removed only if it is deleted and not
                                    // offline. Any other sub item, including a deleted offline
                                    // one, is counted as kept and remaining.
                                    if (svSFile.SubItems[i].IsDeleted && !svSFile.SubItems[i].IsOffline)
                                    {
                                        result.RemoveFileNum++;
                                        result.RemoveFileSize += svSFile.SubItems[i].Size;
                                        result.RemovedItems.Add(svSFile.SubItems[i]);
                                    }
                                    else
                                    {
                                        result.KeptFileNum++;
                                        result.KeptFileSize += svSFile.SubItems[i].Size;
                                        result.RemainingFileNum++;
                                        result.RemainingFileSize += svSFile.SubItems[i].Size;
                                    }
                                }
                            }
                            else if (sv is FileItem)
                            {
                                if (sv.IsDeleted && !sv.IsOffline)
                                {
                                    result.RemoveFileNum++;
                                    result.RemoveFileSize += sv.Size;
                                    result.RemovedItems.Add(sv);
                                }
                                else
                                {
                                    result.KeptFileNum++;
                                    result.KeptFileSize += sv.Size;
                                    result.RemainingFileNum++;
                                    result.RemainingFileSize += sv.Size;
                                }
                            }
                            else if (sv is FolderItem)
                            {
                                var folder = sv as FolderItem;
                                // A folder is counted as a whole by its own flags: all its files
                                // go to one side whatever their own IsDeleted values. Example: a
                                // deleted, online folder with files of 10, 20 and 30 bytes adds 3
                                // to RemoveFileNum, 60 to RemoveFileSize and one entry, the
                                // folder, to RemovedItems.
                                if (folder.IsDeleted && !folder.IsOffline)
                                {
                                    result.RemoveFileNum += folder.Files.Count;
                                    result.RemoveFileSize += folder.Files.Sum(i => i.Size);
                                    result.RemovedItems.Add(sv);
                                }
                                else
                                {
                                    result.KeptFileNum += folder.Files.Count;
                                    result.KeptFileSize += folder.Files.Sum(i => i.Size);
                                    result.RemainingFileNum += folder.Files.Count;
                                    result.RemainingFileSize += folder.Files.Sum(i => i.Size);
                                }
                            }
                        }
                    }
                }
                else//no duplicate
                {
                    // Same per-type rules as the branch above, except that nothing is added to the
                    // remaining totals.
                    if (item.SimilarMode == typeMode)
                    {
                        foreach (var sv in item.Items)
                        {
                            if (sv is SimilarFileItem)
                            {
                                var svSFile = sv as SimilarFileItem;

                                for (int i = 0; i < svSFile.SubItems.Count; i++)
                                {
                                    // In this branch the offline test reads the SimilarFileItem
                                    // itself, not the sub item, while the deleted test reads each
                                    // sub item.
                                    if (svSFile.SubItems[i].IsDeleted && !svSFile.IsOffline)
                                    {
                                        result.RemoveFileNum++;
                                        result.RemoveFileSize += svSFile.SubItems[i].Size;
                                        result.RemovedItems.Add(svSFile.SubItems[i]);
                                    }
                                    else
                                    {
                                        result.KeptFileNum++;
                                        result.KeptFileSize += svSFile.SubItems[i].Size;
                                    }
                                }
                            }
                            else if (sv is FileItem)
                            {
                                if (sv.IsDeleted && !sv.IsOffline)
                                {
                                    result.RemoveFileNum++;
                                    result.RemoveFileSize += sv.Size;
                                    result.RemovedItems.Add(sv);
                                }
                                else
                                {
                                    result.KeptFileNum++;
                                    result.KeptFileSize += sv.Size;
                                }
                            }
                            else if (sv is FolderItem)
                            {
                                var folder = sv as FolderItem;
                                // A folder inside a duplicate folder whose super group has no
                                // duplicate is skipped completely and adds nothing to any total.
                                if (folder.IsInDuplicateFolder)
                                {
                                    if (!folder.DuplicateFolder.SuperGroup.HasDuplicate)
                                    {
                                        continue;
                                    }
                                }
                                if (folder.IsDeleted && !folder.IsOffline)
                                {
                                    result.RemoveFileNum += folder.Files.Count;
                                    result.RemoveFileSize += folder.Files.Sum(i => i.Size);
                                    result.RemovedItems.Add(sv);
                                }
                                else
                                {
                                    result.KeptFileNum += folder.Files.Count;
                                    result.KeptFileSize += folder.Files.Sum(i => i.Size);
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }


        /// <summary>
        /// Refreshes all nine template properties from dup. The exact templates are built in one
        /// pass and each of the six similar modes in its own full pass over SourceItems. Example:
        /// "Similar.SeriesImage" feeds SimilarSeriesResult.
        /// </summary>
        public void UpdateESInfo(Duplicate dup)
        {
            GetExactResult(dup);
            similarLocationResult = GetSimilarResult(dup, "Similar.Location");
            similarFormatsResult = GetSimilarResult(dup, "Similar.Formats");
            similarResizedResult = GetSimilarResult(dup, "Similar.Resized");
            similarMotiveResult = GetSimilarResult(dup, "Similar.Motive");
            similarSeriesResult = GetSimilarResult(dup, "Similar.SeriesImage");
            similarOtherResult = GetSimilarResult(dup, "Similar.Other");

        }
        #endregion
    }
}
