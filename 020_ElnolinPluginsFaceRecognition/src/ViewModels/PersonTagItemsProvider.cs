/*
 * Keeps an in-memory map of named people, each with the confirmed faces and files linked to them,
 * and serves it as tag items while raising change events as face, person and file data change. On
 * the first licensed read of Items, LoadPersons runs through the local library's dispatch, builds
 * the map, fills each person's face-to-file links in batches of 200, records video files whose
 * StateInternal has bit 0x0040 set, and subscribes to the person, face and file events. The three
 * handlers then edit persons and allRemovedFileKeys in place and report the affected items through
 * ItemsChanged. The nested PersonTagItem holds one person's face-to-file map and its Occurrence
 * count.
 */
using Microsoft.Win32;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Library.Helper;
using Ellemex.Library.Recognition;
using Ellemex.MediaLibrary;
using Elnolin.Plugins.FaceRecognition.Helpers;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Composition;
using Elnolin.Sdk.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Elnolin.Plugins.FaceRecognition.ViewModels
{
    /// <summary>
    /// Provides person items to portal TagGroup
    /// </summary>
    [ExportTagItemsProvider]
    public class PersonTagItemsProvider : ITagItemsProvider, IItemsProvider
    {
        #region fields

        /// <summary>
        /// Keyed by PKPerson; stays null until LoadPersons runs, and the event handlers that use it
        /// are only subscribed after it is built.
        /// </summary>
        private Dictionary<long, PersonTagItem> persons;

        /// <summary>
        /// Stores <see cref="PKPerson"/> which person has been changed
        /// </summary>
        private List<long> changedPersonKeys = new List<long>();

        /// <summary>
        /// PKFile of video files whose StateInternal has bit 0x0040 set; the handlers use it to
        /// skip faces in those files and to tell a newly flagged file from one already known.
        /// </summary>
        private HashSet<long> allRemovedFileKeys = new HashSet<long>();

        #endregion

        #region properties

        /// <summary>
        /// The person items, empty when face recognition is not licensed
        /// </summary>
        public IList Items
        {
            get
            {
                // Without a licence no loading happens at all, so the handlers are never
                // subscribed either.
                if (!FaceLicenseHelper.IsFaceRecognitionLicensed)
                {
                    return new List<PersonTagItem>();
                }

                if (persons == null)
                {
                    // Blocks the caller until LoadPersons has run on the library dispatch; if the
                    // application is closing instead, an empty list is returned and persons may
                    // still be null.
                    SimpleTaskThreadPool.WaitDispatchOperationOrAppClosing(MediaLibraries.LocalLibrary.BeginInvoke(library =>
                    {
                        LoadPersons(library);
                    }));
                    if (SimpleTaskThreadPool.IsApplicationClosing)
                    {
                        return new List<PersonTagItem>();
                    }
                }

                if (persons == null || persons.Values == null)
                {
                    return new List<PersonTagItem>();
                }

                // A new list is built on each read, so callers get a snapshot that later handler
                // edits do not change.
                return persons.Values.ToList();
            }
        }

        public bool Initialized { get; set; }

        #endregion

        #region events

        public event EventHandler<TagItemsChangedEventArgs> ItemsChanged;

        private void ReportItemsChanged(TagItemsChangedEventArgs e)
        {
            // Copying the delegate first means an unsubscribe between the null check and the call
            // cannot leave a null handler to invoke.
            var handler = ItemsChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        #endregion

        #region event handlers

        /// <summary>
        /// Keeps related files in step when video files gain or lose the 0x0040 flag: faces in
        /// newly flagged files are removed from every person, and confirmed faces in files that
        /// lost the flag are appended back to their person.
        /// </summary>
        private void LocalLibrary_FilesChanged(object sender, MediaLibraryFilesChangedEventArgs e)
        {
            string mediaKindString = MediaKind.Video.ToString();
            var library = sender as MediaLibrary;

            // Only modified video rows whose StateInternal changed and whose IsRemovedChanged is
            // set count; here the ones with the 0x0040 bit clear, which become recovery
            // candidates.
            var restoredFileKeys = new HashSet<long>(e.Modified
                .Where(file => string.Compare(file.MediaKindString, mediaKindString, StringComparison.CurrentCultureIgnoreCase) == 0
                    && file.ChangedProperties != null && file.ChangedProperties.Contains("StateInternal") && file.IsRemovedChanged)
                .Where(file => (file.StateInternal & 0x0040) == 0)
                .Select(item => item.PKFile)).Distinct().ToList();

            // Same filter as above but with the bit set, so each qualifying file lands in exactly
            // one of the two sets.
            var removedFileKeys = new HashSet<long>(e.Modified
                .Where(file => string.Compare(file.MediaKindString, mediaKindString, StringComparison.CurrentCultureIgnoreCase) == 0
                    && file.ChangedProperties != null && file.ChangedProperties.Contains("StateInternal") && file.IsRemovedChanged)
                .Where(file => (file.StateInternal & 0x0040) != 0)
                .Select(item => item.PKFile)).Distinct().ToList();

            // A cleared file counts as recovered only if it was in allRemovedFileKeys; other
            // cleared files never had their faces removed, so nothing needs re-adding.
            var recoveredKeys = restoredFileKeys.Where(key => allRemovedFileKeys.Contains(key)).ToList();
            foreach (var key in recoveredKeys)
            {
                allRemovedFileKeys.Remove(key);
            }

            // Files already in the set are ignored here, so a repeated flag notification does not
            // remove faces twice or raise a second event.
            var newlyRemovedKeys = removedFileKeys.Where(key => !allRemovedFileKeys.Contains(key)).ToList();
            foreach (var key in newlyRemovedKeys)
            {
                allRemovedFileKeys.Add(key);
            }

            // When neither set changed, no faces are queried and no event is raised.
            if (!recoveredKeys.Any() && !newlyRemovedKeys.Any()) return;

            var changedPersons = new List<PersonTagItem>();
            if (newlyRemovedKeys.Any())
            {
                // Face keys are looked up per file because PersonTagItem maps are keyed by PKFace,
                // not PKFile.
                var removedFaceKeys = library.Entities.Face2
                    .Where(face => newlyRemovedKeys.Contains(face.FKFile))
                    .Select(face => face.PKFace)
                    .ToList();
                foreach (var pair in persons)
                {
                    if (pair.Value.RemoveRelatedFiles(removedFaceKeys))
                    {
                        changedPersons.Add(pair.Value);
                    }
                }
            }

            // Only confirmed faces are re-added, grouped by their FKPerson into (PKFace, FKFile)
            // pairs, which is the shape AppendRelatedFiles expects.
            var facesGroup = library.Entities.Face2
                .Where(face => recoveredKeys.Contains(face.FKFile))
                .Where(face => face.StateInternal == (int)RecognitionState.Confirmed)
                .ToList()
                .GroupBy(face => face.FKPerson, face => new KeyValuePair<long, long>(face.PKFace, face.FKFile));
            foreach (var item in facesGroup)
            {
                PersonTagItem person;
                if (persons.TryGetValue(item.Key, out person) && person != null && person.AppendRelatedFiles(item))
                {
                    changedPersons.Add(person);
                }
            }

            if (changedPersons.Any())
            {
                // Distinct prevents a person that lost and gained faces in the same notification
                // from being listed twice in the single ItemModified event.
                ReportItemsChanged(new TagItemsChangedEventArgs
                    (TagItemsChangedType.ItemModified, changedPersons.Distinct().ToList()));
            }
        }

        /// <summary>
        /// Applies face edits to the persons' face-to-file maps and raises one ItemModified event
        /// listing every person whose map actually changed.
        /// </summary>
        private void FaceOperations_FaceChanged(object sender, FaceDataChangedEventArgs e)
        {
            var faceKeys = e.Faces.Select(face => face.PKFace).Distinct().ToList();
            var changedPersons = new List<PersonTagItem>();

            switch (e.ChangedType)
            {
                // Reset and deleted faces are removed from every person, since the args do not say
                // which person owned them.
                case FaceDataChangedType.FaceReset:
                case FaceDataChangedType.FaceDeleted:
                    foreach (var pair in persons)
                    {
                        if (pair.Value.RemoveRelatedFiles(faceKeys))
                        {
                            changedPersons.Add(pair.Value);
                        }
                    }
                    break;
                case FaceDataChangedType.FaceModified:
                case FaceDataChangedType.FaceConfirmed:
                    // PersonChangedFaces pairs each face with a key that is used as the person to
                    // remove it from, while the face's own FKPerson is where it is appended; this
                    // handles a face moving between people.
                    var personChangedFaces = e.PersonChangedFaces;
                    if (personChangedFaces != null)
                    {
                        // Removal comes first because AppendRelatedFiles skips face keys already
                        // present, so a face kept by the same person would otherwise keep its old
                        // file key.
                        var oldPersonGroups = personChangedFaces.GroupBy(item => item.Key, item => item.Value.PKFace);
                        foreach (var group in oldPersonGroups)
                        {
                            PersonTagItem person;
                            if (persons.TryGetValue(group.Key, out person) && person != null && person.RemoveRelatedFiles(group))
                            {
                                changedPersons.Add(person);
                            }
                        }

                        // Only confirmed faces outside flagged files are appended; unconfirmed
                        // ones stay removed.
                        var newPersonGroups = personChangedFaces
                            .Where(item => item.Value.StateInternal == (int)RecognitionState.Confirmed)
                            .Where(item => !allRemovedFileKeys.Contains(item.Value.FKFile))
                            .GroupBy(item => item.Value.FKPerson, item => new KeyValuePair<long, long>(item.Value.PKFace, item.Value.FKFile));
                        foreach (var group in newPersonGroups)
                        {
                            PersonTagItem person;
                            if (persons.TryGetValue(group.Key, out person) && person != null && person.AppendRelatedFiles(group))
                            {
                                changedPersons.Add(person);
                            }
                        }
                    }
                    else
                    {
                        // Without the pairing, each face is dropped from every person and then
                        // re-added to its current FKPerson, giving the same remove-then-append
                        // order.
                        foreach (var pair in persons)
                        {
                            if (pair.Value.RemoveRelatedFiles(faceKeys))
                            {
                                changedPersons.Add(pair.Value);
                            }
                        }

                        var personGroups = e.Faces
                            .Where(face => face.StateInternal == (int)RecognitionState.Confirmed)
                            .Where(face => !allRemovedFileKeys.Contains(face.FKFile))
                            .GroupBy(face => face.FKPerson, face => new KeyValuePair<long, long>(face.PKFace, face.FKFile));
                        foreach (var group in personGroups)
                        {
                            PersonTagItem person;
                            if (persons.TryGetValue(group.Key, out person) && person != null && person.AppendRelatedFiles(group))
                            {
                                changedPersons.Add(person);
                            }
                        }
                    }
                    break;
            }

            if (changedPersons.Any())
            {
                ReportItemsChanged(new TagItemsChangedEventArgs
                    (TagItemsChangedType.ItemModified, changedPersons.Distinct().ToList()));
            }
        }

        /// <summary>
        /// Mirrors person additions, renames, merges and deletions into persons, raising at most
        /// one added, renamed or removed event per call, then schedules a face-link load for newly
        /// added people.
        /// </summary>
        private void FaceOperations_PersonChanged(object sender, PersonDataChangedEventArgs e)
        {
            if (e == null) throw new ArgumentNullException("e");
            // A null person or a non-positive PKPerson is ignored; only a null args object throws.
            if (e.Person == null || e.Person.PKPerson <= 0) return;

            var addedPersonKeys = new List<long>();
            TagItemsChangedEventArgs args = null;

            switch (e.ChangedType)
            {
                case FaceDataChangedType.PersonAdded:
                    // Unnamed people are never added; an existing key is also skipped, since
                    // Dictionary.Add would throw on it.
                    if (!string.IsNullOrEmpty(e.Person.PersonName) && !persons.ContainsKey(e.Person.PKPerson))
                    {
                        var newPerson = new PersonTagItem
                        {
                            Title = e.Person.PersonName,
                            EntityKey = e.Person.PKPerson
                        };
                        persons.Add(e.Person.PKPerson, newPerson);
                        addedPersonKeys.Add(e.Person.PKPerson);
                        args = new TagItemsChangedEventArgs(TagItemsChangedType.ItemAdded, new List<ITagItem> { newPerson });
                    }
                    break;
                case FaceDataChangedType.PersonModified:
                case FaceDataChangedType.PersonRenamed:
                case FaceDataChangedType.PersonMerged:
                    // For an existing item an empty name removes it and a different name renames
                    // it; an unchanged name raises nothing.
                    PersonTagItem person = null;
                    persons.TryGetValue(e.Person.PKPerson, out person);
                    if (person != null)
                    {
                        if (string.IsNullOrEmpty(e.Person.PersonName))
                        {
                            persons.Remove(e.Person.PKPerson);
                            args = new TagItemsChangedEventArgs(TagItemsChangedType.ItemRemoved, new List<ITagItem> { person });
                        }
                        else if (person.Title != e.Person.PersonName)
                        {
                            person.Title = e.Person.PersonName;
                            args = new TagItemsChangedEventArgs(TagItemsChangedType.ItemRenamed, new List<ITagItem> { person });
                        }
                    }
                    else if (!string.IsNullOrEmpty(e.Person.PersonName))
                    {
                        // A known key missing from the map, for example one previously removed for
                        // having no name, is added back once it has a name.
                        var namedPerson = new PersonTagItem
                        {
                            Title = e.Person.PersonName,
                            EntityKey = e.Person.PKPerson
                        };
                        persons.Add(e.Person.PKPerson, namedPerson);
                        addedPersonKeys.Add(e.Person.PKPerson);
                        args = new TagItemsChangedEventArgs(TagItemsChangedType.ItemAdded, new List<ITagItem> { namedPerson });
                    }
                    break;
                case FaceDataChangedType.PersonDeleted:
                    PersonTagItem deletedPerson = null;
                    if (persons.TryGetValue(e.Person.PKPerson, out deletedPerson) && deletedPerson != null)
                    {
                        persons.Remove(e.Person.PKPerson);
                        args = new TagItemsChangedEventArgs(TagItemsChangedType.ItemRemoved, new List<ITagItem> { deletedPerson });
                    }
                    break;
            }

            // Events are raised before the face links load, so a newly added item is first
            // reported with no related files.
            if (args != null)
            {
                ReportItemsChanged(args);
            }

            if (addedPersonKeys.Any())
            {
                // Keys pending from earlier calls are kept and duplicates dropped, so one
                // scheduled update can cover several additions.
                changedPersonKeys.AddRange(addedPersonKeys.Except(changedPersonKeys).ToList());
                // Runs on the library dispatch; the key list is sorted because
                // UpdatePersonFaceKeys relies on ascending keys for its range check, and it is
                // then cleared.
                MediaLibraries.LocalLibrary.BeginInvoke(mediaLibrary =>
                {
                    UpdatePersonFaceKeys(mediaLibrary, changedPersonKeys.OrderBy(key => key).ToList());
                    changedPersonKeys = new List<long>();
                });
            }
        }

        #endregion

        #region private method

        /// <summary>
        /// Builds the map and subscribes to the events only while persons is null, so repeated
        /// calls do not subscribe twice; Initialized is set either way.
        /// </summary>
        private void LoadPersons(MediaLibrary library)
        {

            if (persons == null)
            {
                // Only people with a positive FKKeyFace and a non-empty name become items;
                // ToDictionary throws if two rows share a PKPerson.
                persons = library.Entities.Person2
                    .Where(person => person.FKKeyFace > 0 && !string.IsNullOrEmpty(person.PersonName))
                    .Select(person => new PersonTagItem
                    {
                        EntityKey = person.PKPerson,
                        Title = person.PersonName
                    }).ToDictionary(item => item.EntityKey);

                if (persons != null && persons.Any())
                {
                    // Keys are sorted ascending before the batched load, matching what the range
                    // check in UpdatePersonFaceKeys needs.
                    var personKeys = persons.Where(item => item.Value != null).Select(item => item.Value.EntityKey).OrderBy(key => key).ToList();
                    UpdatePersonFaceKeys(library, personKeys);
                }

                string mediaKindString = MediaKind.Video.ToString();
                // Seeds the flagged video file set used by all three handlers; the face load above
                // already excludes these files through its join on the file table.
                allRemovedFileKeys = new HashSet<long>(library.Entities.File.Where(file => file != null && file.MediaKindString == mediaKindString && (file.StateInternal & 0x0040) != 0).Select(item => item.PKFile));

                // Subscribing only after the map exists keeps the handlers from touching a null
                // persons.
                FaceOperations.PersonChanged += FaceOperations_PersonChanged;
                FaceOperations.FaceChanged += FaceOperations_FaceChanged;
                MediaLibraries.LocalLibrary.FilesChanged += LocalLibrary_FilesChanged;
            }
            Initialized = true;
        }

        /// <summary>
        /// Refresh the related faces and files for the persons identified by personKeys
        /// </summary>
        private void UpdatePersonFaceKeys(MediaLibrary mediaLibrary, IEnumerable<long> personKeys)
        {
            // Handles the first 200 keys now and queues the rest as another library dispatch, so a
            // long key list is split into many smaller queries.
            const int batchSize = 200;
            var chunkItems = personKeys.Take(batchSize).ToList();
            if (!chunkItems.Any()) return;

            var firstKey = chunkItems.First();
            var lastKey = chunkItems.Last();
            // With sorted keys, a contiguous run needs only the range filter: keys 5,6,7 give
            // 7-5+1=3, equal to the count. Keys 5,7,9 give 5, not 3, so the Contains filter below
            // is added.
            var isSequenceKeys = (lastKey - firstKey + 1) == chunkItems.Count();
            // Keeps only confirmed faces whose file is neither in allRemovedFileKeys nor has bit
            // 0x0040 set in the file table.
            var query = mediaLibrary.Entities.Face2
                .Where(face => face.FKPerson >= firstKey && face.FKPerson <= lastKey)
                .Where(face => !allRemovedFileKeys.Contains(face.FKFile))
                .Where(face => face.StateInternal == (int)RecognitionState.Confirmed)
                .Join(mediaLibrary.Entities.File.Where(file => (file.StateInternal & 0x0040) == 0), face => face.FKFile, file => file.PKFile, (face, file) => face);
            if(!isSequenceKeys)
            {
                query = query.Where(face => chunkItems.Contains(face.FKPerson));
            }

            var faces = query.ToList();
            var facesGroup = faces.GroupBy(face => face.FKPerson, face => new KeyValuePair<long, long>(face.PKFace, face.FKFile));

            var changedPersons = new List<PersonTagItem>();
            foreach (var item in facesGroup)
            {
                // Person keys no longer in persons, for example deleted or unnamed ones, are
                // skipped.
                PersonTagItem person;
                if (!persons.TryGetValue(item.Key, out person) || person == null) continue;
                changedPersons.Add(person);

                // The person's map is replaced, not merged, and it is flagged as changed; a person
                // with no matching face gets no group and so keeps its current map.
                person.ResetRelatedFiles(item);
            }

            // Skip re-enumerates personKeys, so callers pass materialised lists; each queued call
            // handles the next 200.
            var nextItems = personKeys.Skip(batchSize).ToList();
            if (nextItems.Any())
            {
                MediaLibraries.LocalLibrary.BeginInvoke(library =>
                {
                    UpdatePersonFaceKeys(library, nextItems);
                });
            }

            // One ItemModified event is raised per batch, not one for the whole load.
            if (changedPersons.Any())
            {
                ReportItemsChanged(new TagItemsChangedEventArgs
                    (TagItemsChangedType.ItemModified, changedPersons));
            }
        }
        #endregion

        #region private nested class

        /// <summary>
        /// Person item of the portal TagGroup
        /// </summary>
        private class PersonTagItem : ITagItem
        {

            /// <summary>
            /// The faces' PKFace to files' PKFile
            /// </summary>
            Dictionary<long, long> relatedFileKeys = empty;
            /// <summary>
            /// A shared placeholder for items with no loaded links; Append and Remove return false
            /// while an item still points at it, so the shared dictionary is never edited.
            /// </summary>
            private readonly static Dictionary<long, long> empty = new Dictionary<long, long>();

            #region fields

            /// <summary>
            /// Counts faces, not files: faces 10→100, 11→100 and 12→200 give an Occurrence of 3,
            /// while RelatedFiles returns {100, 200}.
            /// </summary>
            private int occurrence;
            private bool isRelatedFilesChanged;
            #endregion

            #region properties

            /// <summary>
            /// Title of the item in current language
            /// </summary>
            public string Title { set; get; }

            /// <summary>
            ///Entity key for the item<see cref="Person2.PKPerson"/>
            /// 
            /// </summary>
            public long EntityKey { set; get; }

            /// <summary>
            /// Gets the kind of tag, it must be <see cref="TagKind.Person"/>
            /// </summary>
            public TagKind Kind
            {
                get { return TagKind.Person; }
            }

            /// <summary>
            /// Gets a value of <see cref="Int32"/> that indicates the sub-kind of this item
            /// </summary>
            public int SubKind
            {
                get { return 0; }
            }

            /// <summary>
            /// the number of items for this tag
            /// </summary>
            public int Occurrence
            {
                get { return occurrence; }
            }

            /// <summary>
            /// The PKFile of the files.
            /// </summary>
            public IEnumerable<long> RelatedFiles
            {
                get
                {
                    // Several faces can sit in one file, so the file keys are de-duplicated.
                    return relatedFileKeys.Values.Distinct().ToList();
                }
            }

            /// <summary>
            /// Retrieve the <see cref="RelatedFiles"/> in <see cref="Ellemex.MediaLibrary.MediaLibraries.LocalLibrary"/>
            /// </summary>
            /// <param name="isReset">True to retrieve related files in the media library</param>
            /// <returns>The PKFile of the related files</returns>
            public IEnumerable<long> RetrieveRelatedFiles(bool isReset)
            {
                // With isReset true, the face-to-file map is rebuilt from confirmed faces in files
                // without bit 0x0040, blocking on the library dispatch; with false, the cached map
                // is used.
                if (isReset)
                {
                    SimpleTaskThreadPool.WaitDispatchOperationOrAppClosing(MediaLibraries.LocalLibrary.BeginInvoke(mediaLibrary =>
                    {
                        var entities = mediaLibrary.Entities;
                        var files = entities.Face2
                            .Where(face => face.FKPerson == EntityKey)
                            .Where(face => face.StateInternal == (int)RecognitionState.Confirmed)
                            .Where(face => face.FKPerson == EntityKey).Where(face => face.StateInternal == (int)RecognitionState.Confirmed)
                            .SelectMany(face => entities.File, (face, file) => new { face, file })
                            .Where(v => v.file.PKFile == v.face.FKFile)
                            .Where(v => (v.file.StateInternal & 0x0040) == 0).OrderBy(v => v.file.PKFile); //get the non-deleted files
                        // Keyed by PKFace, so a face appearing twice in the join would throw here.
                        relatedFileKeys = files
                        .Select(v => new { FaceKey = v.face.PKFace, FileKey = v.face.FKFile })
                            .ToDictionary(item => item.FaceKey, item => item.FileKey);
                        occurrence = relatedFileKeys.Count;
                    }));

                }
                // Cleared on every call, so IsRelatedFilesChanged reports only edits made after
                // the latest retrieval.
                isRelatedFilesChanged = false;
                return relatedFileKeys.Values.Distinct().ToList();
            }

            /// <summary>
            /// Gets a value returns true if the <see cref="RelatedFiles"/> had changed after lastest call of <see cref="RetrieveRelatedFiles(bool)"/>
            /// </summary>
            public bool IsRelatedFilesChanged
            {
                get { return isRelatedFilesChanged; }
            }

            /// <summary>
            /// Called by the batched load with one person's (PKFace, FKFile) pairs; null resets to
            /// the shared placeholder.
            /// </summary>
            internal void ResetRelatedFiles(IEnumerable<KeyValuePair<long, long>> faceWithfileKeys)
            {
                if (faceWithfileKeys == null)
                {
                    relatedFileKeys = empty;
                }
                else
                {
                    relatedFileKeys = faceWithfileKeys.ToDictionary(item => item.Key, item => item.Value);
                }
                occurrence = relatedFileKeys.Count;
                // Flagged even if the new map equals the old one.
                isRelatedFilesChanged = true;
            }

            internal bool RemoveRelatedFiles(IEnumerable<long> faceKeys)
            {
                if (faceKeys == null) throw new ArgumentNullException("faceKeys");
                // Items still on the placeholder have nothing to remove.
                if (object.ReferenceEquals(relatedFileKeys, empty)) return false;

                bool updated = false;
                foreach (var item in faceKeys)
                {
                    if (relatedFileKeys.Remove(item))
                    {
                        isRelatedFilesChanged = true;
                        updated = true;
                    }
                }

                // Occurrence is recounted only when a face key was actually removed, and the
                // caller uses the return value to decide whether to report the person.
                if (updated) occurrence = relatedFileKeys.Count;
                return updated;
            }

            /// <summary>
            /// Adds (PKFace, FKFile) pairs for faces the person does not yet hold; existing face
            /// keys keep their file key.
            /// </summary>
            internal bool AppendRelatedFiles(IEnumerable<KeyValuePair<long, long>> faceWithfileKeys)
            {
                if (faceWithfileKeys == null)
                {
                    throw new ArgumentNullException("faceWithfileKeys");
                }

                // The placeholder is never filled in place, so a person is only populated through
                // ResetRelatedFiles or RetrieveRelatedFiles(true).
                if (object.ReferenceEquals(relatedFileKeys, empty)) return false;

                bool updated = false;
                foreach (var pair in faceWithfileKeys)
                {
                    // Because existing keys are skipped, duplicate pairs in the input are
                    // harmless, and the handlers remove a face first when its file key must
                    // change.
                    if (!relatedFileKeys.ContainsKey(pair.Key))
                    {
                        relatedFileKeys.Add(pair.Key, pair.Value);
                        isRelatedFilesChanged = true;
                        updated = true;
                    }
                }

                if (updated) occurrence = relatedFileKeys.Count;
                return updated;
            }
            #endregion
        }

        #endregion
    }
}
