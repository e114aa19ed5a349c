/*
 * Builds a smart album's contents from its stored tag, person and place rules, and keeps the shown
 * items in step with the media library. GetRelatedTagInfo reads the album's SmartAlbumTag rows and
 * resolves each one to a key of kind 1, 2 or 3. It splits those keys into included and excluded
 * sets and returns the file keys that match. RefreshItems runs that query through LibraryAdapter,
 * turns the keys into items ordered by creation time and resets the collection through
 * BeginInvoke, while PrefixFilter narrows the files to the view's media kinds. OnFilesChanged
 * reruns the query for added or modified items, and an external library update triggers a full
 * refresh.
 */
using MiniHub.Helper;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.MediaLibrary.Vro.New;
using Ellemex.Framework.SmmContracts.Internal.MediaLibrary;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Library.Extensions;
using Ellemex.Library.Internal;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.ViewModels;
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;

namespace MiniHub.ViewModels
{
    /// <summary>
    /// One class is exported under three view mode names; what differs between them reaches
    /// PrefixFilter through MediaKinds.
    /// </summary>
    [ExportViewModel("MainViewMode.PhotoNormalSmartAlbum")]
    [ExportViewModel("MainViewMode.VideoNormalSmartAlbum")]
    [ExportViewModel("MainViewMode.PhotoVideoNormalSmartAlbum")]
    public class PhotoVideoNormalSmartAlbumViewModel : PhotoVideoSmartAlbumViewModelBase
    {
        /// <summary>
        /// Holds the file keys from the last RefreshItems run; it is replaced there on the library
        /// side, and OnFilesChanged computes its own list instead of reading this one.
        /// </summary>
        private List <long> relatedFileList = new List<long>();

        public PhotoVideoNormalSmartAlbumViewModel()
            : base()
        {
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode")]
        public static IEnumerable<long> GetRelatedTagInfo(MediaLibrary mediaLibrary, long smartAlbumKey)
        {
            if (mediaLibrary == null) throw new ArgumentNullException("mediaLibrary");

            // Every rule row of the album, whether it names its target by key or by name.
            var tags = mediaLibrary.Entities.SmartAlbumTag.Where(smartAlbumTag => smartAlbumTag.FKSmartAlbum == smartAlbumKey);

            // A positive FKTagorPerson is used directly as the key, with TagType as its kind; rows
            // where it is zero fall into neither set and are ignored.
            var directTags = tags.Where(smartAlbumTag => smartAlbumTag.FKTagorPerson > 0);
            // A negative FKTagorPerson means the rule names its target by TagName, which is
            // resolved below against the tag, person or place tables according to TagType.
            var indirectTags = tags.Where(smartAlbumTag => smartAlbumTag.FKTagorPerson < 0 && !string.IsNullOrEmpty(smartAlbumTag.TagName));

            //Combine Tags:
            var tagsNames = indirectTags.Select(smartAlbumTag => new { smartAlbumTag.TagName, Kind = smartAlbumTag.TagType, smartAlbumTag.TagState });
            var tagsKeys = directTags.Select(directTag => new { Key = directTag.FKTagorPerson, Kind = directTag.TagType, directTag.TagState });
     
            var tagsLevelOneNames = tagsNames.Where(indirectTag => indirectTag.Kind == 1);
            // Name rules of kind 1 become tag keys by exact TagName match; several tags with the
            // same name each yield a key.
            var tagsLevelOneNamesList = tagsLevelOneNames.SelectMany(indirectTag => mediaLibrary.Entities.Tag, (indirectTag, tag) => new { indirectTag, tag })
                .Where(h => h.tag.TagName == h.indirectTag.TagName)
                .Select(h => new { Key = h.tag.PKTag, Kind = 1, TagState = h.indirectTag.TagState});

            var tagsLevelOne = tagsKeys.Concat(tagsLevelOneNamesList);

            var tagsLevelTwoNames = tagsNames.Where(indirectTag => indirectTag.Kind == 2);
            // Kind 2 names resolve to persons, but only persons with a key face (FKKeyFace > 0).
            var tagsLevelTwoPersonsList = tagsLevelTwoNames.SelectMany(indirectTag => mediaLibrary.Entities.Person2, (indirectTag, person) => new { indirectTag, person })
                .Where(h => h.person.PersonName == h.indirectTag.TagName && h.person.FKKeyFace > 0)
                .Select(h => new { Key = h.person.PKPerson, Kind = 2, TagState = h.indirectTag.TagState });
            // Despite its name, this sequence holds the direct keys, the tag names resolved above
            // and the resolved persons.
            var tagsLevelTwoPersons = tagsLevelOne.Concat(tagsLevelTwoPersonsList);

            //Combine Locations:
            var LocationsNames = tagsNames.Where(indirectTag => indirectTag.Kind == 3);
            // Kind 3 names resolve to places by DisplayName, skipping non-positive place keys.
            var tagLocationsPlacesList = LocationsNames.SelectMany(indirectTag => mediaLibrary.Entities.Place, (indirectTag, place) => new { indirectTag, place })
                .Where(h => h.place.DisplayName == h.indirectTag.TagName && h.place.PKPlace > 0)
                .Select(h => new { Key = h.place.PKPlace, Kind = 3, TagState = h.indirectTag.TagState });

            //Results
            var tagsIncludedKeys = tagsLevelTwoPersons.Concat(tagLocationsPlacesList).ToList();

            // TagState 0 marks an include rule and TagState 1 an exclude rule; rows with any other
            // state drop out of both sets.
            var includedFromDBTags = tagsIncludedKeys.Where(tag => tag.Kind == 1).Where(tag => tag.TagState == 0).Select(item => item.Key);
            var includedFromDBPersons = tagsIncludedKeys.Where(tag => tag.Kind == 2).Where(tag => tag.TagState == 0).Select(item => item.Key);
            var includedFromDBPlaces = tagsIncludedKeys.Where(tag => tag.Kind == 3).Where(tag => tag.TagState == 0 ).Select(item => item.Key);

            var excludedFromDBTags = tagsIncludedKeys.Where(tag => tag.Kind == 1).Where(tag => tag.TagState == 1).Select(item => item.Key);
            var excludedFromDBPersons = tagsIncludedKeys.Where(tag => tag.Kind == 2).Where(tag => tag.TagState == 1).Select(item => item.Key);
            var excludedFromDBPlaces = tagsIncludedKeys.Where(tag => tag.Kind == 3).Where(tag => tag.TagState == 1).Select(item => item.Key);

            // Exclusion is a plain union: a file hit by any exclude rule of any kind is removed,
            // and for persons only faces with StateInternal 6 count.
            var excludedFiles = ImageVideoTagsViewModel.GetFileKeysForTags(mediaLibrary, excludedFromDBTags)
                .Concat(excludedFromDBPersons.SelectMany(person => mediaLibrary.Entities.Face2, (person, face) => new { person, face })
                    .Where(a => a.face.FKPerson == a.person && a.face.StateInternal == 6)
                    .Select(a => a.face.FKFile))
                .Concat(excludedFromDBPlaces.SelectMany(placeKey => mediaLibrary.Entities.PlaceFile, (placeKey, placeFile) => new { placeKey, placeFile })
                    .Where(a => a.placeFile.FKPlace == a.placeKey)
                    .Select(a => a.placeFile.FKFile));
            
            // Each helper returns files matching all included keys of its kind, so within a kind
            // the rules are combined with AND.
            IEnumerable<long> fileFromTags = ImageVideoTagsViewModel.GetIntersectFileKeysForTags(mediaLibrary, includedFromDBTags);

            IEnumerable<long> fileFromPersons = ImageVideoTagsViewModel.GetIntersectFileKeysForPersons(mediaLibrary, includedFromDBPersons);
            
            IEnumerable<long> fileFromPlaces = ImageVideoTagsViewModel.GetIntersectFileKeysForPlaces(mediaLibrary, includedFromDBPlaces);

            // Union of the three kinds with duplicates removed and excluded files subtracted; the
            // branches below then demand membership in every kind that returned files.
            var allFilesList = fileFromPersons.Concat(fileFromTags).Concat(fileFromPlaces).Distinct().Except(excludedFiles).ToList();
            
            List<long> returnedFileList = new List<long>();

            // A kind whose file set is empty places no constraint. Example: tags {1,2,3}, persons
            // {2,3,4}, places empty, excluded {3} gives all {2,3,4,1} minus 3, that is {2,4,1},
            // and the tags-and-persons branch returns {2}.
            if(fileFromTags.Any())
            {
                if (fileFromPersons.Any() && fileFromPlaces.Any())
                {
                    returnedFileList = allFilesList.Where(key => fileFromTags.Contains(key) && fileFromPlaces.Contains(key) && fileFromPersons.Contains(key)).ToList(); 
                }
                else if (fileFromPersons.Any())
                {
                    returnedFileList = allFilesList.Where(key => fileFromTags.Contains(key) && fileFromPersons.Contains(key)).ToList();
                }
                else if (fileFromPlaces.Any())
                {
                    returnedFileList = allFilesList.Where(key => fileFromTags.Contains(key) && fileFromPlaces.Contains(key)).ToList();
                }
                else
                {
                    returnedFileList = allFilesList;
                }
            }
            else
            {
                // With no tag files, persons and places are combined with AND when both have
                // files; if only one of them has files, or neither does, the union is returned as
                // it is.
                if(fileFromPersons.Any())
                {
                    if (fileFromPlaces.Any())
                    {
                        returnedFileList = allFilesList.Where(key => fileFromPlaces.Contains(key) && fileFromPersons.Contains(key)).ToList();
                    }
                    else
                    {
                        returnedFileList = allFilesList;
                    }
                }
                else
                {
                    returnedFileList = allFilesList;
                }
            }                                

            return returnedFileList;
        }

        protected override IQueryable<Ellemex.Framework.MediaLibrary.File> PrefixFilter(IQueryable<Ellemex.Framework.MediaLibrary.File> files)
        {
            var prefixFilteredFiles = files;

            // Every media kind of the view filters, so a view exporting several kinds shows
            // files of each of them.
            var mediaKindStrings = this.MediaKinds.Select(kind => kind.ToString()).ToList();
            // The media kinds are turned into strings before the query because they are compared
            // with the file's MediaKindString.
            prefixFilteredFiles = prefixFilteredFiles.Where(file => mediaKindStrings.Contains(file.MediaKindString));

            return prefixFilteredFiles;
        }

        protected override void RefreshItems()
        {
            // The rule query and the item query run inside the LibraryAdapter callback, and only
            // the collection reset is passed back through this.BeginInvoke.
            LibraryAdapter.BeginInvoke(mediaLibrary =>
            {
                // The try/finally makes sure QueryFinished is called after QueryStarted even when
                // the query throws.
                try
                {
                    this.QueryStarted();
                    relatedFileList = GetRelatedTagInfo(mediaLibrary, this.MiniHubSmartAlbum.SmartAlbumKey).ToList();

                    // The new album contents come from the keys just computed, ordered by
                    // ItemCreationTime.
                    var items = ItemQuery(relatedFileList, mediaLibrary).OrderBy(item => item.ItemCreationTime);
                    this.BeginInvoke(() => this.ResetCollectionWithItems(items));
                }
                finally
                {
                    this.QueryFinished();
                }
            });
        }

        protected override void OnFilesChanged(IEnumerable<LibraryItemViewModel> addedItems, IEnumerable<LibraryItemViewModel> modifiedItems)
        {
            if (addedItems == null) throw new ArgumentNullException("addedItems");
            if (modifiedItems == null) throw new ArgumentNullException("modifiedItems");

            var albumItems = this.AlbumItems;
            // Added and modified items are treated alike, since a modified file may now match the
            // album's rules.
            var possibleChanges = addedItems.Union(modifiedItems);

            if (!possibleChanges.IsNullOrEmpty())
            {
                // Items already in the album are removed from consideration before the async work.
                // The list is materialized so the later callback sees this snapshot. This path
                // only adds items and removes none.
                var toAddList = possibleChanges.Where(item => !albumItems.Contains(item)).ToList();
                LibraryAdapter.BeginInvoke(mediaLibrary =>
                {
                    // The album's rules are evaluated again against the current library, giving
                    // the keys that now belong to the album.
                    var newFileList = GetRelatedTagInfo(mediaLibrary, this.MiniHubSmartAlbum.SmartAlbumKey).ToList();

                    // AlbumItems is only changed inside the Dispatcher callback, and only for
                    // candidates whose FileKey is in the fresh result.
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        foreach (var item in toAddList)
                        {
                            if (newFileList.Contains(item.FileKey))
                            {
                                albumItems.Add(item);
                            }
                        }
                    }));
                });
            }
        }

        protected override void OnExternalMediaLibraryUpdated()
        {
            // The base class handles the update first, and then the album is rebuilt in full,
            // because its contents depend on library-wide tag, person and place data.
            base.OnExternalMediaLibraryUpdated();
            RefreshItems();
        }
    }
}
