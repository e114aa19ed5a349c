/*
 * Provides the video tag view model, registered under a view-model export key. Filter keeps only
 * video items that lie under an indexed folder scanned for video. QueryAllTags merges three
 * sources into one list: place tags when the licence check passes, stored tags of the supported
 * types, and folder entries built from the filtered items. With a folder selection, the folder
 * entries are the direct subfolders below the selected path; without one, each item maps to the
 * deepest indexed folder that contains it.
 */
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.MediaLibrary.FolderManagement;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Helper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Threading;
using Elnolin.Sdk.Utils;
using Elnolin.Sdk.ViewModels;

namespace MiniHub.ViewModels
{
    [ExportViewModel("ImageVideoLibraryViewMode.VideoTags")]
    public class VideoTagsViewModel : ImageVideoTagsViewModel
    {
        /// <summary>
        /// mediaLibrary must be non-null. An item is kept when its MediaKindString equals the Video
        /// enum name and its drive plus folder text starts, case-sensitively, with the path of any
        /// indexed folder whose scanned kinds include "video". For example, a folder "D:\Videos\"
        /// matches an item whose concatenation is "D:\Videos\Trip\".
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods",
            MessageId = "0")]
        public override IQueryable<LibraryItemViewModel> Filter(MediaLibrary mediaLibrary, IQueryable<LibraryItemViewModel> items)
        {
            IEnumerable<string> videoFolders =
                 mediaLibrary.IndexedFolders
                    .Where(folder => folder.ScannedMediaKindsStrings.Contains("video"))
                    .Select(folder => folder.FolderPath);

            string mediaKindString = MediaKind.Video.ToString();

            return items
                .Where(item => item.MediaKindString == mediaKindString
                            && videoFolders.Any(folder => (item.RawDriveName + item.RawFolderName).StartsWith(folder)));
        }

        /// <summary>
        /// Supplies the content-type string that the base class reads.
        /// </summary>
        protected override string ContentType { get { return "ContentType.Video"; } }

        /// <summary>
        /// Runs the base activation first, then records an analytics screen event.
        /// </summary>
        protected override void OnActivated()
        {
            base.OnActivated();
            GAnalyticsHelper.TrackEvent("Happend Screen", new string[] { "General", "Manage Video", "Browsing videos in Find" });
        }

        /// <summary>
        /// Builds the full tag list. It queries database tags, then adds folder entries derived
        /// from the filtered items.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods",
                         MessageId = "0")]
        protected override IEnumerable<TagItemViewModel> QueryAllTags(Ellemex.Framework.MediaLibrary.MediaLibrary medialibrary)
        {
            Entities entities = medialibrary.Entities;
            // Tag types 8 and 9 are rejected in the where clause below, so only types 3, 5 and 7
            // from this list reach the results.
            int[] supportedTags = new int[] { 3, 5, 7, 9 };
            IQueryable<TagItemViewModel> result = null;
            // Place entries (PlaceType 1, Kind 3) are included only when the licence check passes;
            // otherwise result stays null until the tag query is assigned below.
            if (OSMServices.Instance.IsLicenced)
                result = from place in entities.Place
                         where place.PlaceType == 1
                         select new TagItemViewModel
                         {
                             Key = place.PKPlace,
                             Name = place.DisplayName,
                             Occurrence = 1,
                             Kind = 3,
                             SubKind = 0
                         };


            // The join gives one row per matching FileTag2 entry of key type 1, so the same tag
            // can appear several times. Distinct is applied only on the union path below.
            var tagResults = from tag in entities.Tag
                             from file_tag in entities.FileTag2
                             where (file_tag.KeyType == 1) && (tag.PKTag == file_tag.PrimaryKey && tag.TagType != 8 && tag.TagType != 9)
                             where supportedTags.Contains((int)tag.TagType)
                             select new TagItemViewModel
                             {
                                 Key = tag.PKTag,
                                 Name = tag.TagName,
                                 Occurrence = 1,
                                 Kind = 1,
                                 SubKind = (int)tag.TagType
                             };
            
            if (result == null)
            {
                result = tagResults;
            }
            else
            {
                result = result.Union(tagResults.Distinct());
            }
            // Keyed by folder name, so a later item with the same name overwrites the earlier
            // entry. Because items are ordered by creation time, the most recently created item
            // decides the Path.
            Dictionary<string, TagItemViewModel> folderResults = new Dictionary<string,TagItemViewModel>();
            IEnumerable<LibraryItemViewModel> items = null;
            // With a selection, the prefix is the first selection's Path plus all selection Titles
            // joined with a backslash. For example, Path "D:\" with Titles "Media" and "Clips"
            // gives "D:\Media\Clips".
            if (folderTagSelection.Count > 0)
            {
                string firstItem = folderTagSelection.FirstOrDefault().Path + 
                    String.Join("\\", folderTagSelection.Select(item => item.Title));
                items = Filter(medialibrary, ItemsQuery(medialibrary)).OrderBy(item => item.ItemCreationTime).ToList();
                List<string> values = items.Select(item => item.RawDriveName + item.RawFolderName).ToList();
                foreach (string item in values)
                {
                    if (!item.StartsWith(firstItem, StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }
                    // Removes the prefix and takes the first non-empty segment. For example,
                    // "D:\Media\Clips\Trip\Day1\" gives "Trip". These entries get no Path, so
                    // DisplayName2 shows them with the ">" prefix.
                    string firstSubfolder = item.Replace(firstItem, "")
                        .Split(new char[] { '\\' })
                        .Where(f => !String.IsNullOrEmpty(f))
                        .FirstOrDefault();
                    if (!String.IsNullOrEmpty(firstSubfolder))
                    { 
                        folderResults[firstSubfolder] = new TagItemViewModel
                        {
                            Parent = this,
                            Name = firstSubfolder,
                            Occurrence = 1,
                            Kind = 1,
                            SubKind = 9,
                            Title = firstSubfolder
                        };
                    }
                }
            }
            else
            { 
                items = Filter(medialibrary, ItemsQuery(medialibrary)).OrderBy(item => item.ItemCreationTime).ToList();
                // Sorting paths in descending order puts a nested folder such as "D:\Media\Clips"
                // before its parent "D:\Media". The break below then picks the deepest indexed
                // folder that contains each item.
                List<string> indexedFolders = Ellemex.MediaLibrary.MediaLibraries.LocalLibrary.Invoke(mediaLibrary =>
                    mediaLibrary.IndexedFolders
                                .Select(f => f.FolderPath)
                                .OrderByDescending(f => f)
                                .ToList(), DispatcherPriority.Normal);
                
                List<string> values = items.Select(item => item.RawDriveName + item.RawFolderName).ToList();
                foreach (string item in values)
                {
                    foreach (string indexedFolder in indexedFolders)
                    {
                        if (!item.StartsWith(indexedFolder, StringComparison.OrdinalIgnoreCase))
                        {
                            continue;
                        }
                        // The last non-empty segment becomes the entry name. For a drive root such
                        // as "D:\", this is "D:".
                        string name = indexedFolder.Split(new char[] { '\\' })
                                              .Where(f => !String.IsNullOrEmpty(f))
                                              .LastOrDefault();
                        TagItemViewModel resultValue = new TagItemViewModel
                        {
                            Parent = this,
                            Occurrence = 1,
                            Kind = 1,
                            Name = name,
                            SubKind = 9,
                            Title = name
                        };
                        // Path is the parent part including its trailing backslash. For example,
                        // "D:\Media\Clips\" gives name "Clips" and Path "D:\Media\". For "D:\" the
                        // Path is empty and is stored as null, and DisplayName2 shows plain "D:"
                        // because of the colon rule.
                        string trimmedFolder = indexedFolder.TrimEnd(new char[] { '\\' });
                        resultValue.Path = trimmedFolder.Substring(0, trimmedFolder.Length - name.Length);
                        folderResults[name] = resultValue;
                        break;
                    }
                }
            }

            // Runs the database query, then appends the folder entries. TagItemViewModel does not
            // override equality, so Union removes only repeated references.
            return result.ToList().Union(folderResults.Values.ToList()).ToList();
        }
    }
}
