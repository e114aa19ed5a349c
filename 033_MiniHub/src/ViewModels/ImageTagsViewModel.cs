/*
 * Restricts library items to images and builds the tag list used to filter them. QueryAllTags
 * combines several sources into one query: named people, scene tags, city places (only when
 * OSMServices reports a licence) and user tags, each with Occurrence 1. After that query is
 * materialized, it appends folder tags taken from the image items' drive-plus-folder paths. When
 * folderTagSelection has entries, each folder tag is the next path segment below the selected
 * folder; otherwise it is the indexed library folder that holds each item.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;

namespace MiniHub.ViewModels
{
    [ExportViewModel("ImageVideoLibraryViewMode.ImageTags")]
    public class ImageTagsViewModel : ImageVideoTagsViewModel
    {
        /// <summary>
        /// Filter items for by tags
        /// </summary>
        /// <param name="mediaLibrary"></param>
        /// <param name="items"></param>
        /// <returns>Filter items</returns>
        public override IQueryable<LibraryItemViewModel> Filter(Ellemex.Framework.MediaLibrary.MediaLibrary mediaLibrary,
            IQueryable<LibraryItemViewModel> items)
        {
            // The kind string is computed once outside the lambda, so the predicate compares
            // against a captured string instead of calling ToString inside the expression.
            var mediaKindString = MediaKind.Image.ToString();

            // Keeps only items whose kind string equals the enum name of MediaKind.Image;
            // QueryAllTags reuses this filter when collecting folders.
            return items.Where(item => item.MediaKindString == mediaKindString);
        }

        /// <summary>
        /// Content type
        /// </summary>
        protected override string ContentType
        {
            get { return "ContentType.Image"; }
        }

        /// <summary>
        /// OnActivated override
        /// </summary>
        protected override void OnActivated()
        {
            // Base activation runs before the analytics event is recorded.
            base.OnActivated();
            GAnalyticsHelper.TrackEvent("Happend Screen", "General",
                "Manage Photo", "Browsing photos in Find");
        }

        /// <summary>
        /// Query all tags from media library
        /// </summary>
        /// <param name="medialibrary"></param>
        /// <returns>list of all tags</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        protected override IEnumerable<TagItemViewModel> QueryAllTags(Ellemex.Framework.MediaLibrary.MediaLibrary medialibrary)
        {
            var entities = medialibrary.Entities;

            // Used further down to keep only user tags whose type is one of these four, on top of
            // the explicit DeviceTag and IptcKeyword exclusions.
            var supportedTags = new[]
            {
                MediaTagType.Person,
                MediaTagType.SceneTag,
                MediaTagType.Place,
                MediaTagType.UserTag
            };

            //people
            var people = entities.Person2.Where(person => !string.IsNullOrEmpty(person.PersonName)).Select(person =>
                new TagItemViewModel
                {
                    Key = person.PKPerson,
                    Name = person.PersonName,
                    Occurrence = 1,
                    Kind = (int)MediaTagType.Person,
                    SubKind = (int)FindTagSubKind.Face
                });
            // Unlike people, scene tags are taken without a name check.
            var sceneTags = entities.SceneTag.Select(sceneTag => new TagItemViewModel
            {
                Key = sceneTag.PKSceneTag,
                Name = sceneTag.Name,
                Occurrence = 1,
                Kind = (int)MediaTagType.SceneTag,
                SubKind = (int)FindTagSubKind.SceneDetection
            });
            // From here on, people holds every tag that is not a folder, despite its name.
            people = people.Union(sceneTags.Distinct());

            //places
            if (OSMServices.Instance.IsLicenced)
            {
                // Only places whose PlaceType is City become tags.
                var places = entities.Place.Where(place => place.PlaceType == (long)Ellemex.Framework.MediaLibrary.PlaceType.City).Select(place =>
                    new TagItemViewModel
                    {
                        Key = place.PKPlace,
                        Name = place.DisplayName,
                        Occurrence = 1,
                        Kind = (int)MediaTagType.Place,
                        SubKind = (int)FindTagSubKind.Location
                    });
                people = people.Union(places.Distinct());
            }

            //user tags
            var userTags =
                entities.Tag.SelectMany(tag => entities.FileTag2, (tag, file_tag) => new
                    {
                        tag,
                        file_tag
                    }).Where(_ => _.file_tag.KeyType == (int)FileTagKeyType.SmmLibFile)
                    .Where(_ => _.tag.PKTag == _.file_tag.PrimaryKey && _.tag.TagType != (int)MediaTagType.DeviceTag &&
                                _.tag.TagType != (int)MediaTagType.IptcKeyword)
                    .Where(_ => supportedTags.Contains((MediaTagType)_.tag.TagType));

            // The cross join of Tag with FileTag2, filtered on PKTag == PrimaryKey and on the
            // library-file key type, yields one row per file a tag is attached to. Kind is forced
            // to UserTag while SubKind keeps the original type, so a Person-typed tag becomes Kind
            // UserTag with SubKind Person.
            var tags = userTags.Select(_ => new TagItemViewModel
            {
                Key = _.tag.PKTag,
                Name = _.tag.TagName,
                Occurrence = 1,
                Kind = (int)MediaTagType.UserTag,
                SubKind = (int)_.tag.TagType
            });


            // Distinct collapses the per-file repeats from the join before they are merged in.
            people = people.Union(tags.Distinct());

            // Keyed by folder name, so a later item whose folder has the same name overwrites the
            // earlier entry.
            var folders = new Dictionary<string,TagItemViewModel>();
            List<LibraryItemViewModel> items = null;
            //folders
            if (folderTagSelection.Count > 0)
            {
                // when sub folders selected
                var parentFolder = 
                    folderTagSelection.FirstOrDefault().Path + 
                    string.Join("\\", folderTagSelection.Select(item => item.Title));

                // Items are ordered by creation time, so when folder names repeat the entry from
                // the latest item is the one kept.
                items = Filter(medialibrary, ItemsQuery(medialibrary)).OrderBy(item => item.ItemCreationTime).ToList();
                var items2 = items.Select(item => item.RawDriveName + item.RawFolderName).ToList();

                foreach (var item in items2)
                {
                    // For example, Path "C:\Photos\" with titles "2020" and "Trip" gives
                    // "C:\Photos\2020\Trip". An item folder "C:\Photos\2020\Trip\Day1\" matches
                    // it, the remainder is "\Day1\", and "Day1" becomes the tag.
                    if (item.StartsWith(parentFolder, System.StringComparison.OrdinalIgnoreCase))
                    {
                        var cleanedItem = item.Replace(parentFolder, "");
                        var name = cleanedItem.Split('\\').Where(f => !string.IsNullOrEmpty(f)).FirstOrDefault();
                        // Items lying directly in the selected folder leave no remaining segment,
                        // so they add no tag.
                        if (!string.IsNullOrEmpty(name))
                            folders[name] = new TagItemViewModel
                            {
                                Parent = this,
                                Name = name,
                                Occurrence = 1,
                                Kind = (int)MediaTagType.UserTag,
                                SubKind = this is ImageTagsViewModel ? (int)FindTagSubKind.ImageFolder : (int)FindTagSubKind.VideoFolder,
                                Title = name,
                            };
                    }
                }
            }
            else
            {
                items = Filter(medialibrary, ItemsQuery(medialibrary)).OrderBy(item => item.ItemCreationTime).ToList();
                // The sort is descending, so a nested indexed folder such as "C:\Photos\2020" is
                // tested before its parent "C:\Photos". The break below then assigns each item to
                // its deepest matching indexed folder.
                var indexedFolderList = MediaLibraries.LocalLibrary.Invoke(mediaLibrary => mediaLibrary.IndexedFolders.Select(f => f.FolderPath)
                    .OrderByDescending(f => f).ToList(), System.Windows.Threading.DispatcherPriority.Normal);
                var items2 = items.Select(item => item.RawDriveName + item.RawFolderName).ToList();

                foreach (var item in items2)
                {
                    foreach(var indexFolder in indexedFolderList)
                    {
                        if (item.StartsWith(indexFolder, System.StringComparison.OrdinalIgnoreCase))
                        {
                            // The tag name is the last non-empty segment of the indexed folder,
                            // e.g. "2020" for "C:\Photos\2020\".
                            var name = indexFolder.Split('\\').Where(f => !string.IsNullOrEmpty(f)).LastOrDefault();
                            var folderItem = new TagItemViewModel
                            {
                                Parent = this,
                                Occurrence = 1,
                                Kind = (int)MediaTagType.UserTag,
                                Name = name,
                                SubKind = this is ImageTagsViewModel ? (int)FindTagSubKind.ImageFolder : (int)FindTagSubKind.VideoFolder,
                                Title = name,
                            };
                            var trimmedFolder = indexFolder.TrimEnd('\\');
                            // Path is the indexed folder minus its trailing backslash and its
                            // name: "C:\Photos\2020\" is trimmed to "C:\Photos\2020", leaving Path
                            // "C:\Photos\".
                            folderItem.Path = trimmedFolder.Substring(0, trimmedFolder.Length - name.Length);
                            folders[name] = folderItem;
                            break;
                        }
                    }
                }
            }  

            // The query-based tags are materialized first, then the folder tags are appended in
            // memory.
            return people.ToList().Union(folders.Values.ToList()).ToList();
        }
    }
}
