/*
 * Shows, for image files, the names of people whose confirmed faces appear in them, with a count
 * when a name occurs more than once, and tells the host when face or person data changes so that
 * it can refresh. The constructor subscribes to the static FaceOperations events, and Dispose
 * removes those handlers. Reset must run before Inspect2, because Inspect2 appends to the list
 * that Reset creates. Inspect2 may replace the given file keys with the current face-browser
 * selection, queries names in batches of 200 and turns them into label rows. The class also offers
 * person-name search and renaming of the selected persons.
 */
using Ellemex.Framework.MediaLibrary;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;
using Elnolin.Plugins.FaceRecognition.Helpers;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.ViewModels;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;

namespace Elnolin.Plugins.FaceRecognition.ViewModels
{
    /// <summary>
    /// Registers this inspector with the host under the "Faces" field, for image media only.
    /// </summary>
    [ExportItemInfoInspector("Faces", kind: Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind.Image)]
    public sealed class FacesInfoInspector : ItemInfoInspector, IFaceInspector, IDisposable
    {
        /// <summary>
        /// Resolved from the composition container when the object is built; the view model itself
        /// is created on the first access to Value.
        /// </summary>
        private Lazy<FacesBrowsingViewModel> lazyFacesBrowsingViewModel = CompositionHelper.Default.Container.GetExport<FacesBrowsingViewModel>();

        /// <summary>
        /// Collects one entry per confirmed named face across every batch of an Inspect2 call; only
        /// Reset replaces it, so it is null until Reset has run.
        /// </summary>
        List<string> personNames;

        public FacesInfoInspector()
        {
            // Both events are static, so they keep this instance reachable until Dispose removes
            // the handlers.
            FaceOperations.FaceChanged += FaceOperations_FaceChanged;
            FaceOperations.PersonChanged += FaceOperations_PersonChanged;
        }

        private void FaceOperations_PersonChanged(object sender, PersonDataChangedEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            // Runs the query asynchronously on the local library and reports the change from
            // inside the callback, not before this method returns.
            MediaLibraries.LocalLibrary.BeginInvoke(mediaLibrary =>
            {
                Entities entities = mediaLibrary.Entities;

                // Adds one file key for each face assigned to the person, so a file holding two of
                // that person's faces appears twice.
                List<long> modifiedItems = (from face in entities.Face2
                                                 where face.FKPerson == e.Person.PKPerson
                                                 select face.FKFile).ToList();

                ReportItemInfoChanged(new ItemInfoChangedExEventArgs()
                {
                    MediaInfoField = "Faces",
                    ModifiedItems = modifiedItems
                });
            });
        }

        private void FaceOperations_FaceChanged(object sender, FaceDataChangedEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            // Only these four change types cause a refresh; any other change type is ignored.
            if (e.ChangedType == FaceDataChangedType.FaceModified ||
                    e.ChangedType == FaceDataChangedType.FaceConfirmed ||
                    e.ChangedType == FaceDataChangedType.FaceChanged ||
                    e.ChangedType == FaceDataChangedType.FaceDeleted)
            {
                MediaLibraries.LocalLibrary.BeginInvoke(mediaLibrary =>
                {
                    Entities entities = mediaLibrary.Entities;

                    // Takes the file key of each changed face in event order and keeps duplicates;
                    // no database lookup is needed because the faces carry their file keys.
                    var fileKeys = e.Faces.Select(face => face.FKFile).GetEnumerator();

                    List<long> modifiedItems = new List<long>();

                    while (fileKeys.MoveNext())
                    {
                        modifiedItems.Add(fileKeys.Current);
                    }

                    ReportItemInfoChanged(new ItemInfoChangedExEventArgs()
                    {
                        MediaInfoField = "Faces",
                        ModifiedItems = modifiedItems
                    });
                });
            }
        }

        public override void Reset()
        {
            personNames = new List<string>();
        }

        /// <summary>
        /// Always reports nothing; this inspector does its work in Inspect2, which receives file
        /// keys.
        /// </summary>
        public override bool Inspect(IEnumerable items)
        {
            return false;
        }

        public override bool Inspect2(IEnumerable<long> fileKeys)
        {
            // Cleared first so that every early false return leaves no stale rows behind.
            ItemsInfo.Clear();

            if (!FaceLicenseHelper.IsFaceRecognitionLicensed)
            {
                return false;
            }

            // The dispatcher is needed below to read the browser's IsActive state on the UI
            // thread.
            if (Application.Current == null || Application.Current.Dispatcher == null)
            {
                return false;
            }

            // While the faces browser is active, its selected face items override the passed keys;
            // each file is taken once even if several of its faces are selected.
            if (Application.Current.Dispatcher.Invoke(() => lazyFacesBrowsingViewModel.Value.IsActive))
            {
                var selectedItems = lazyFacesBrowsingViewModel.Value.SelectedFaceItems;

                if (selectedItems.IsNullOrEmpty())
                {
                    return false;
                }

                fileKeys = selectedItems.OfType<FaceItemViewModel>().Select(item => item.FileKey).Distinct().ToList();
            }

            if (fileKeys.IsNullOrEmpty())
            {
                return false;
            }

            // Only the first key is checked; it must resolve through its folder to a drive row,
            // otherwise nothing is shown.
            if (!IsAvailableFile(fileKeys.First()))
            {
                return false;
            }

            IEnumerable<long> selections = fileKeys.ToList();
            
            while(!selections.IsNullOrEmpty())
            {
                // A batch shorter than 200 must be the last one, so selections becomes null and
                // the loop ends. For example, 450 keys give 200, 200 and 50. With exactly 400
                // keys, the third pass sees an empty Skip result and also stops.
                var group = selections.Take(200);
                selections = (group.Count() == 200) ? selections.Skip(200) : null;

                var names = GetFacesFromMediaItem(group).ToList();

                if (!names.IsNullOrEmpty())
                {
                    personNames.AddRange(names);
                }
            }

            // Equal names are grouped, so a name found on three faces becomes "Name (3)" and a
            // single occurrence has no count.
            foreach (var group in personNames.GroupBy(personName => personName))
            {
                if (!string.IsNullOrEmpty(group.Key))
                {
                    string label = group.Key;
                    var cnt = group.Count();
                    if (cnt > 1)
                    {
                        label += " (" + cnt + ")";
                    }
                    ItemsInfo.Add(new KeyValuePair<string, string>(label, null));
                }
            }

            // Returning true with one blank row keeps the section present when no named confirmed
            // faces exist.
            if (!ItemsInfo.Any())
            {
                //For a blank line
                ItemsInfo.Add(new KeyValuePair<string, string>("  ", null));
            }

            return true;
        }

        /// <summary>
        /// Calls func once per library item with that item's confirmed person names, and returns
        /// false without calling it when the license is missing or the first item is not a local
        /// file.
        /// </summary>
        public override bool InspectItem(IEnumerable items, Action<object, IList<string>> func)
        {
            if (items.IsNullOrEmpty())
            {
                return false;
            }

            if (!FaceLicenseHelper.IsFaceRecognitionLicensed)
            {
                return false;
            }

            var photoItems = items.OfType<LibraryItemViewModel>().ToList();

            var firstPhoto = photoItems.FirstOrDefault();

            if (firstPhoto == null)
            {
                return false;
            }

            // Only the first item is tested for being a local file; the rest are queried as they
            // are.
            if (!firstPhoto.IsLocalFile)
            {
                return false;
            }

            // Invoke is synchronous, so every callback has run before true is returned.
            MediaLibraries.LocalLibrary.Invoke(mediaLibrary =>
            {
                Entities entities = mediaLibrary.Entities;

                foreach (var photo in photoItems)
                {
                    List<string> names;

                    // Faces whose FKPerson is -1 are excluded, as are unconfirmed faces and
                    // persons with an empty name.
                    names = (from face in entities.Face2
                             where photo.FileKey == face.FKFile
                             && face.FKPerson != -1
                             from person in entities.Person2
                             where person.PKPerson == face.FKPerson
                             where face.StateInternal == (int)FaceState.Confirmed
                             where !string.IsNullOrEmpty(person.PersonName)
                             select person.PersonName).ToList();

                    func(photo, names);
                }
            }, DispatcherPriority.Normal);

            return true;
        }

        /// <summary>
        /// Returns one name per matching face, not distinct names; Inspect2 depends on these
        /// repeats for its counts and passes at most 200 keys per call.
        /// </summary>
        private static IList<string> GetFacesFromMediaItem(IEnumerable<long> fileKeys)
        {
            IList<string> names = MediaLibraries.LocalLibrary.Invoke(mediaLibrary =>
            {
                Entities entities = mediaLibrary.Entities;

                var result = (from face in entities.Face2
                              where face.StateInternal == (int)FaceState.Confirmed
                              where (face.FKPerson != -1) && fileKeys.Contains(face.FKFile)
                              from person in entities.Person2
                              where (person.PKPerson == face.FKPerson) && (!string.IsNullOrEmpty(person.PersonName))
                              select person.PersonName).ToList();

                return result;
            }, DispatcherPriority.Normal);

            return names;
        }

        /// <summary>
        /// True only when the file row exists and joins to both a folder row and a drive row.
        /// </summary>
        public static bool IsAvailableFile(long fileKey)
        {
            var result = MediaLibraries.LocalLibrary.Invoke(mediaLibrary =>
            {
                Entities entities = mediaLibrary.Entities;

                return (from file in entities.File
                        where file.PKFile == fileKey
                        join folder in entities.Folder on file.FKFolder equals folder.PKFolder
                        join drive in entities.Drive on folder.FKDrive equals drive.PKDrive
                        select file.PKFile).Any();
            }, DispatcherPriority.Normal);

            return result;
        }

        /// <summary>
        /// Determine if a 'person' group is currently selected.
        /// </summary>
        public bool IsFaceGroup
        {
            get
            {
                return InspectorHelper.IsFaceGroupView;
            }
        }

        /// <summary>
        /// Provides the functionality to support renaming the names of one or more selected
        /// persons.
        /// </summary>
        public INameFace NameFace
        {
            get
            {
                // Builds a new wrapper on each read, holding whatever
                // InspectorHelper.SelectedPersons returns at that moment.
                return new InternalNameFace(InspectorHelper.SelectedPersons);
            }
        }

        /// <summary>
        /// Resolve a person name by searching the local media database for photos of matching
        /// persons returning a list of the photos and another for the persons.
        /// </summary>
        /// <param name="searchName">
        /// A person name to search for.
        /// </param>
        /// <returns>
        /// A collection for the photographs of any persons matching the specified name or an
        /// empty collection if no persons match the name.
        /// </returns>
        public IEnumerable<PersonItemInfo> PersonItems(string searchName)
        {
            if (string.IsNullOrEmpty(searchName))
            {
                return new List<PersonItemInfo>();
            }

            // Both sides are upper-cased, so the match is a case-insensitive prefix test. "an"
            // matches a name that begins with "An".
            string searchText = searchName.ToUpperInvariant();

            List<FaceItemViewModel> results = null;

            MediaLibraries.LocalLibrary.Invoke(mediaLibrary =>
            {
                // The join keeps only persons whose key face row still exists, and the results are
                // ordered by name.
                results = (from person in mediaLibrary.Entities.Person2
                          where person.PersonName.ToUpper().StartsWith(searchText)
                          join face in mediaLibrary.Entities.Face2
                          on person.FKKeyFace equals face.PKFace
                          select new FaceItemViewModel()
                          {
                              FaceKey = person.FKKeyFace,
                              PersonName = person.PersonName,
                              FaceGuid = face.Guid
                          }).OrderBy(item => item.PersonName).ToList();
            }, DispatcherPriority.Normal);

            // results is assigned inside the synchronous Invoke above, so it is set by the time it
            // is read here.
            if (results.Any())
            {
                return (from item in results
                        select new PersonItemInfo()
                        {
                            PersonName = item.PersonName,
                            Thumbnail = item.FaceThumbnail
                        }).ToList();
            }

            return new List<PersonItemInfo>();
        }


        /// <summary>
        /// Only removes the static event handlers; no other resources are held.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                FaceOperations.FaceChanged -= FaceOperations_FaceChanged;
                FaceOperations.PersonChanged -= FaceOperations_PersonChanged;
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Wraps the selected person groups so that callers can check and perform a rename through
        /// INameFace.
        /// </summary>
        private class InternalNameFace : INameFace
        {
            private IEnumerable<CollectionViewGroupWrapper> persons;

            /// <summary>
            /// Initialize a new instance of the <see cref="InternalNameFace"/> class.
            /// </summary>
            /// <param name="persons">
            /// A collection of persons with the option to rename.
            /// </param>
            public InternalNameFace(IEnumerable<CollectionViewGroupWrapper> persons)
            {
                this.persons = persons;
            }

            /// <summary>
            /// Determine if any of the parsons can be renamed.
            /// </summary>
            public bool CanRename
            {
                get
                {
                    if (persons.IsNullOrEmpty())
                    {
                        return false;
                    }

                    // A rename is offered when at least one selected group is an unnamed person;
                    // named groups do not enable it.
                    return persons.Any(p => p.GroupingKind == FacePersonGroupingKind.UnnamedPerson);
                }
            }

            /// <summary>
            /// Rename any renamble persons.
            /// </summary>
            /// <param name="name">
            /// Provides the person name.
            /// </param>
            public bool RenamePerson(string name)
            {
                // Passes the whole selected collection to InspectorHelper, which decides which
                // persons to rename, and returns its result.
                return InspectorHelper.RenamePersons(persons, name);
            }
        }
    }
}
