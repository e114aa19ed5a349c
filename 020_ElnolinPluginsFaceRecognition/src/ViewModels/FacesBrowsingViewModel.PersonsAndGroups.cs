/*
 * Manages the faces browser's view switching, its per-person view models and its face groups.
 * Person view models are built from stack faces and reused by PersonKey in facePersonList, and the
 * rename and removal helpers work on them through that key. Group data is queried inside
 * LibraryAdapter.BeginInvoke callbacks. The finished view models are handed to the Dispatcher at
 * Background priority, where faceGroupList and faceGroupCollection are changed. GeneratePersons
 * has to assign each face its Person before UpdatePersonKeyFace reads firstItem.Person. LoadGroup
 * runs its work only on its first call.
 */
using Ellemex.Framework.MediaLibrary;
using Ellemex.Library.Extensions;
using Ellemex.Library.Helper;
using Ellemex.Library.UI;
using Ellemex.MediaLibrary;
using Ellemex.Wpf.Elements.Media;
using Nfx.BasicsHelpers;
using Nfx.FileSystem;
using Elnolin.Plugins.FaceRecognition.Helpers;
using Elnolin.Plugins.FaceRecognition.Resources;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Dialogs;
using Elnolin.Sdk.Features.LastView;
using Elnolin.Sdk.Main;
using Elnolin.Sdk.Platform;
using Elnolin.Sdk.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;

namespace Elnolin.Plugins.FaceRecognition.ViewModels {
    public partial class FacesBrowsingViewModel : FacesBrowsingViewModelBase,
        IQuickSlideshowPlayer, ISendMailer, IEditImageItemsProvider, ILastViewSupport {

        #region GoTo Views

        /// <summary>
        /// The description view is shown only in the stack view, when StackCollection exists but is
        /// empty and the demo wizard is not showing. A null StackCollection or DetailCollection
        /// leaves the view unchanged. In the face detail view, an empty detail list clears
        /// previousFaceItemViewMode to Undefined before calling GoToCorrectView(false).
        /// </summary>
        private void GoToFaceDescriptionView() {
            if (IsFaceStackView && StackCollection != null && !StackCollection.Any() && !MainView.IsShowDemoWizard) {
                this.IsFilterVisible = false;
                this.IsGroupingVisible = false;
                this.IsPersonFilterVisible = false;
                FaceItemViewMode = FaceItemViewMode.Description;

                this.ReportPropertyChanged("Title");
                this.IsForceUpdated = true;
            } else if (IsFaceDetailView || IsGroupDetailView) {
                if (DetailCollection != null && !DetailCollection.Any()) {
                    IsFilterVisible = false;
                    IsGroupingVisible = false;
                    if (IsFaceDetailView) {
                        previousFaceItemViewMode = FaceItemViewMode.Undefined;
                        this.GoToCorrectView(false);
                    }
                }
            }
        }

        /// <summary>
        /// Switches to the license message and hides the filter, grouping and header. Title and
        /// IsHeaderVisible are announced explicitly so that bindings pick up the new state.
        /// </summary>
        private void GoToFaceLicenseView() {
            this.IsFilterVisible = false;
            this.IsGroupingVisible = false;

            FaceItemViewMode = FaceItemViewMode.FaceLicenseMessage;

            this.ReportPropertyChanged("Title");

            this.IsHeaderVisible = false;
            this.ReportPropertyChanged("IsHeaderVisible");
        }

        /// <summary>
        /// FaceThumbnailPersonKey is read and reset to 0 first, so a pending person key is used
        /// once, even when the license check fails. A negative key is turned into a person key with
        /// a bitwise complement: pf = -5 gives ~(-5) = 4, while pf = 3 stays 3. The unchanged pf,
        /// including its sign, is still passed to InternalBuildFaceDetailView. A key of 0 sets
        /// InternalSelectedPersonFromStartPage to -1 and falls back to GoToCorrectView.
        /// </summary>
        public void SwitchToCorrectView() {

            long pf = FaceThumbnailPersonKey;
            this.FaceThumbnailPersonKey = 0;
            if (Helpers.FaceLicenseHelper.IsFaceRecognitionLicensed) {
                this.previousFaceItemViewMode = this.FaceItemViewMode;
                if (pf != 0) {
                    this.FaceItemViewMode = IsFullPhotoView ? FaceItemViewMode.FullPhoto : FaceItemViewMode.FaceDetail;
                    InternalSelectedPersonFromStartPage = pf > 0 ? pf : ~pf;
                    InternalBuildFaceDetailView(pf);
                } else {
                    InternalSelectedPersonFromStartPage = -1;
                    this.GoToCorrectView(false);
                }
            } else {
                InternalSelectedPersonFromStartPage = -1;
                this.GoToFaceLicenseView();
            }
        }

        #endregion GoTo Views

        /// <summary>
        /// Runs ViewImageCommand only when its CanExecute allows it, so calling this while the
        /// command is unavailable does nothing.
        /// </summary>
        public void GoToEditImageView() {
            if (ViewImageCommand.CanExecute(null)) {
                ViewImageCommand.Execute(null);
            }
        }
        /// <summary>
        /// Reduces the selection to items that are FaceItemViewModel instances still contained in
        /// DetailCollection. A null or empty DetailCollection clears the selection. Otherwise
        /// SetSelectedItems is called only when at least one item was dropped. For example,
        /// selected faces A, B and C with B gone from the detail list give a new selection of A and
        /// C.
        /// </summary>
        public void ValidateDetailSelection() {
            if (SelectedFaceItems == null || !SelectedFaceItems.Any()) {
                return;
            }

            IEnumerable<IUIMediaItem> selection = SelectedFaceItems;

            if (DetailCollection == null || !DetailCollection.Any()) {
                SetSelectedItems(new IUIMediaItem[] { });
                return;
            }

            List<IUIMediaItem> newSelection = new List<IUIMediaItem>();
            bool hasChanged = false;
            foreach (IUIMediaItem item in selection) {
                FaceItemViewModel face = item as FaceItemViewModel;
                if (face != null && DetailCollection.Contains(face)) {
                    newSelection.Add(item);
                } else {
                    hasChanged = true;
                }
            }

            if (hasChanged) {
                SetSelectedItems(newSelection.ToArray());
            }
        }

        #region Persons (CollectionGroupWrapper)

        /// <summary>
        /// Reset the person groups. Will trigger recreation of the ViewSource.
        /// </summary>
        private void ResetFacePersonCollection() {
            // Each person is disposed before the field is set to null. The property change then
            // lets bindings read FacePersonCollection again.
            if (facePersonCollection.IsNullOrEmpty() == false) {
                foreach (FacesPersonItem person in facePersonCollection) {
                    person.Dispose();
                }
            }

            this.facePersonCollection = null;
            this.ReportPropertyChanged("FacePersonCollection");
        }


        /// <summary>
        /// Generates the PersonKeywords from the Current StackCollection.
        /// </summary>
        /// <param name="faces">The FaceStack to process.</param>
        private void GeneratePersons(IEnumerable<FaceItemViewModel> faces) {
            // A face whose PersonKey is already in facePersonList is attached to that person.
            // Otherwise a new FacesPersonViewModel is created from the face's name and key face
            // and added to the list. Faces with keys 7, 7 and 9 therefore give two persons, and
            // person 7 holds two faces. Persons are never removed here, so repeated calls keep
            // adding faces to the existing entries.
            if (faces.IsNullOrEmpty()) {
                return;
            }

            foreach (FaceItemViewModel face in faces) {
                if (this.facePersonList.Any(item => item.PersonKey == face.PersonKey)) {
                    face.Person = this.facePersonList.Where(item => item.PersonKey == face.PersonKey).First();
                    face.Person.AddFace(face);
                } else {
                    FacesPersonViewModel newPerson = new FacesPersonViewModel() {
                        PersonKey = face.PersonKey,
                        PersonName = face.PersonName,
                        PersonKeyFaceKey = face.PersonKeyFace,
                        HideOfflineFiles = base.HideOfflineFiles
                    };

                    face.Person = newPerson;
                    face.Person.AddFace(face);
                    this.facePersonList.Add(newPerson);
                }
            }
        }

        /// <summary>
        /// Upotes the associated key-FaceKey in the FacePerson-list and in the CollectionView-list.
        /// Requires that the FacePersonKeys of the Item in the FaceStack have been set.
        /// </summary>
        private void UpdatePersonKeyFace() {
            // Does nothing without StackCollectionView. Each person is told its face changed
            // before the groups are reordered.
            if (StackCollectionView == null) {
                return;
            }

            foreach (FacesPersonViewModel person in this.facePersonList) {
                person.ReportFaceChanged();
            }

            // Update the PersonKeyFaceKeys.
            for (int groupIndex = 0, numGroups = StackCollectionView.Groups.Count; groupIndex < numGroups; groupIndex++) {
                // The items are copied into a list so that the group can be reordered and then
                // written back through StackCollection.
                List<FaceItemViewModel> items = ((CollectionViewGroup)StackCollectionView.Groups[groupIndex]).Items.OfType<FaceItemViewModel>().ToList();
                if (items.IsNullOrEmpty() == false) {
                    FaceItemViewModel firstItem = items[0];
                    long keyFacekey = firstItem.Person.PersonKeyFaceKey;

                    // Example: a group with face keys [12, 30, 45] whose key face is 30 becomes
                    // [30, 12, 45]. Each of these items is then removed from StackCollection and
                    // appended again in that order. Groups whose first item is already the key
                    // face are left alone.
                    if (keyFacekey != firstItem.FaceKey) {
                        // Note: It cannot be guaranteed tha keyFacekey will be part of this list!
                        FaceItemViewModel keyFacekeyItem = items.Where(item => item.FaceKey == keyFacekey).FirstOrDefault();
                        if (keyFacekeyItem != null) {
                            // If keyFacekey was found, move ot to the first position in the stackcollection as all groups are sorted by key keyFacekey.
                            items.Remove(keyFacekeyItem);
                            items.Insert(0, keyFacekeyItem);

                            // Re-add the items to the StackCollection, which reorders the CollectionView.
                            foreach (FaceItemViewModel item in items) {
                                this.StackCollection.Remove(item);
                                this.StackCollection.Add(item);
                            }
                        }
                    }
                }
            }

            // Update PersonCollection.
            UpdatePersonCollection();
        }

        /// <summary>
        /// Looks up the face's person by PersonKey. Nothing happens when the face is null or no
        /// person matches.
        /// </summary>
        private void RemovePersonFace(FaceItemViewModel faceItem) {
            if (faceItem is null) {
                return;
            }

            FacesPersonViewModel vm = this.facePersonList.Where(item => item.PersonKey == faceItem.PersonKey).FirstOrDefault();
            if (vm != null) {
                vm.RemoveFace(faceItem);
                vm.ReportFaceChanged();
            }
        }

        /// <summary>
        /// Renames all elements in the collection to the new Name, if possible. Otherwise, it searches and
        /// replaces the part of the respective person Name corresponding to the DisplayPersonName
        /// of the first element in the collection. if replacement failed it generates the new PersonName
        /// by concatening the respective part of the person Name with the input name.
        /// </summary>
        /// <param name="persons">The Persons to process.</param>
        /// <param name="name">The Display Person Name to rename the persons to.</param>
        public bool RenamePersons(IEnumerable<CollectionViewGroupWrapper> persons, string name) {
            // A null or empty selection or an empty name returns false without touching anything.
            if (persons.IsNullOrEmpty() || string.IsNullOrEmpty(name)) {
                return false;
            }
            // Two or more selected persons in the stack view are merged under one key. Every other
            // case renames only the first selected person through RenamePersonName. Each selected
            // wrapper must be a FacesPersonViewModel, or the cast throws.
            if (IsFaceStackView && persons.Count() >= 2) {
                List<long> personKeys = persons.Select(i => ((FacesPersonViewModel)i).PersonKey).Distinct().ToList();
                long personKey = -1;

                // Rename pseudo key persons to the name of the first found person.
                FacesPersonViewModel target = this.facePersonList.FirstOrDefault(item => item.DisplayPersonName == persons.First().DisplayPersonName);
                // The target key is chosen in three steps. First comes the person whose display
                // name equals the first selection's. Next comes the lowest positive key among all
                // persons, not only the selected ones. Last comes the first selected key. For
                // example, selected keys [-3, 8] with the first display name matching person 8
                // give personKey 8.
                if (target == null) {
                    target = this.facePersonList.OrderBy(item => item.PersonKey).FirstOrDefault(x => x.PersonKey > 0);
                    if (target == null) {
                        personKey = personKeys.First();
                    } else {
                        personKey = target.PersonKey;
                    }
                } else {
                    personKey = target.PersonKey;
                }

                FaceOperations.RenamePersons(personKeys, name, personKey);

                // The stack faces of every merged key receive the new name, and the wrapper of the
                // target key is told its PersonName changed.
                if (StackCollection.IsNullOrEmpty() == false) {
                    foreach (FaceItemViewModel item in this.StackCollection.Where(item => personKeys.Contains(item.PersonKey))) {
                        item.PersonName = name;
                        item.Person.SetPersonName(name);
                    }

                    CollectionViewGroupWrapper cvgw = this.PersonCollection.FirstOrDefault(cv => cv.PersonKey == personKey);
                    cvgw?.ReportPropertyChanged(nameof(CollectionViewGroupWrapper.PersonName));
                }

                // Updating the person models and resetting FacePersonCollection happens only when
                // at least one merged key is in facePersonList.
                IEnumerable<FacesPersonViewModel> personsToUpdate = this.facePersonList.Where(item => personKeys.Contains(item.PersonKey));
                if (personsToUpdate.Any()) {
                    foreach (FacesPersonViewModel item in personsToUpdate) {
                        item.PersonName = name;
                    }
                    this.ResetFacePersonCollection();
                }

                return true;
            } else {
                FacesPersonViewModel person = this.facePersonList.FirstOrDefault(i => i.PersonKey == persons.First().PersonKey);
                if (person == null) {
                    return false;
                }

                person.RenamePersonName(name);
                return true;
            }
        }

        public IEnumerable<CollectionViewGroupWrapper> SelectedPersons {
            get {
                // Returns a new list copied from SelectedGroups, but only in the stack or face
                // detail view. Other views, or no selection list, return null.
                if (IsFaceStackView || IsFaceDetailView) {
                    IList<CollectionViewGroupWrapper> persons = this.SelectedGroups;
                    if (persons == null) {
                        return null;
                    }
                    return persons.ToList();
                } else {
                    return null;
                }
            }
        }

        #endregion Groups (CollectionViewGroupWrapper) //.

        #region Group //.

        /// <summary>
        /// Exposes faceGroupList itself, so callers see later additions and clears.
        /// </summary>
        internal IEnumerable<FacesGroupViewModel> FaceGroups {
            get {
                return this.faceGroupList;
            }
        }

        internal bool IsLoadGroupCalledOnce {
            get {
                return isLoadGroupCalledOnce;
            }
        }

        /// <summary>
        /// The flag is set before any work starts, so a second call returns at once even while the
        /// first load is still running. This also subscribes DeviceChanged only once.
        /// </summary>
        public void LoadGroup() {
            if (this.isLoadGroupCalledOnce) {
                return;
            }

            this.isLoadGroupCalledOnce = true;
            LibraryAdapter.DeviceChanged += MediaLibraryAdapter_DeviceChanged;

            _ = Dispatcher.BeginInvoke((Action)this.QueryStarted);
            // The group query and the person counts run inside the adapter callback. Since
            // AddItemsToGroupView posts AddCreatedGroups and QueryFinished at Background priority
            // before this post, GroupsLoaded is raised after the groups have been added.
            _ = LibraryAdapter.BeginInvoke((MediaLibrary mediaLibrary) => {
                IQueryable<FacesGroupViewModel> groups = GroupQuery(mediaLibrary.Entities);

                AddItemsToGroupView(groups.GetEnumerator(), mediaLibrary.Entities);

                _ = Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => {
                    GroupsLoaded.Invoke(this, EventArgs.Empty);
                }));
            });
        }

        /// <summary>
        /// The list is cleared on the calling thread before the query runs. Unlike LoadGroup, this
        /// neither raises QueryStarted, QueryFinished or GroupsLoaded nor checks
        /// isLoadGroupCalledOnce.
        /// </summary>
        public void ReloadGroup() {
            this.faceGroupList.Clear();

            _ = LibraryAdapter.BeginInvoke((MediaLibrary mediaLibrary) => {
                IEnumerator<FacesGroupViewModel> groups = GroupQuery(mediaLibrary.Entities).GetEnumerator();
                Entities libraryEntities = mediaLibrary.Entities;
                try {
                    List<FacesGroupViewModel> cache = new List<FacesGroupViewModel>();
                    while (groups.MoveNext()) {
                        long[] groupPersons = GetGroupPersons(libraryEntities, groups.Current.GroupKey).ToArray();
                        groups.Current.UpdatePersonCount(groupPersons);
                        cache.Add(groups.Current);
                    }


                    // Only the materialised cache is handed to the Dispatcher, and the query
                    // enumerator is disposed in the finally block inside the adapter callback.
                    _ = Dispatcher.BeginInvoke(DispatcherPriority.Background,
                    (Action)(() => AddCreatedGroups(cache.GetEnumerator())));
                } finally {
                    groups.Dispose();
                }
            });
        }

        /// <summary>
        /// Enumerates the whole query on the adapter thread so that the Dispatcher receives only
        /// finished view models. The finally block disposes the enumerator and still posts
        /// QueryFinished if enumeration throws. In that case AddCreatedGroups is never posted.
        /// </summary>
        private void AddItemsToGroupView(IEnumerator<FacesGroupViewModel> enumerator, Entities entities) {
            try {
                List<FacesGroupViewModel> cache = new List<FacesGroupViewModel>();
                while (enumerator.MoveNext()) {
                    long[] groupPersons = GetGroupPersons(entities, enumerator.Current.GroupKey).ToArray();
                    enumerator.Current.UpdatePersonCount(groupPersons);
                    cache.Add(enumerator.Current);
                }

                _ = Dispatcher.BeginInvoke(DispatcherPriority.Background,
                (Action)(() => AddCreatedGroups(cache.GetEnumerator())));
            } finally {
                enumerator.Dispose();

                _ = Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)this.QueryFinished);
            }
        }

        /// <summary>
        /// Each group is appended, announced with an Add event, and its persons' group counts are
        /// updated. Categories are rebuilt once, after all the groups have been added.
        /// </summary>
        private void AddCreatedGroups(IEnumerator<FacesGroupViewModel> groups) {
            if (groups == null) {
                return;
            }

            while (groups.MoveNext()) {
                this.faceGroupList.Add(groups.Current);
                OnFacesGroupChange(new FacesGroupEventArgs(groups.Current, FacesGroupAction.Add));
                UpdatePersonGroupFaceCount(groups.Current.GroupKey, groups.Current.PersonKeys);
            }

            CreateGroupCategory();
        }

        /// <summary>
        /// Disposes and drops every existing category, then creates one category per group in
        /// faceGroupList order. The categories therefore always mirror the whole list, not only the
        /// groups just added.
        /// </summary>
        private void CreateGroupCategory() {
            foreach (FacesGroupCategory previous in this.faceGroupCollection) {
                previous.Dispose();
            }
            this.faceGroupCollection.Clear();

            foreach (FacesGroupViewModel groupViewModel in this.faceGroupList) {
                FacesGroupCategory category = new FacesGroupCategory(groupViewModel.GroupName, groupViewModel);
                this.faceGroupCollection.Add(category);
            }
        }

        /// <summary>
        /// Appends the new group to faceGroupList, but does not raise a group event or rebuild the
        /// categories.
        /// </summary>
        private FacesGroupViewModel GenerateEmptyGroup(FaceGroup2 groupData) {
            if (groupData == null) {
                throw new ArgumentNullException(nameof(groupData));
            }

            // Do NOT use MediaLibrary.Entities queries or objects as they are not threadsafe!!
            // Copy values to local objects.

            FacesGroupViewModel group = new FacesGroupViewModel(groupData.PKGroup,
                groupData.GroupName, groupData.FaceGroupSortingMode);

            this.faceGroupList.Add(group);

            return group;
        }

        /// <summary>
        /// The recount runs on the adapter thread. First requires a group with groupKey to be in
        /// faceGroupList, or it throws inside the callback.
        /// </summary>
        private void UpdateGroupPersonCount(long groupKey) {
            _ = LibraryAdapter.BeginInvoke(mediaLibrary => {
                Entities libraryEntities = mediaLibrary.Entities;
                long[] groupPersons = GetGroupPersons(libraryEntities, groupKey).ToArray();
                this.faceGroupList.First(x => x.GroupKey == groupKey).UpdatePersonCount(groupPersons);
            });
        }

        public bool RemovePersonFromCurrentGroup(long personKey) {
            // Returns false for a current group key or person key of zero or less, without showing
            // a dialog.
            if (this.CurrentGroupKey <= 0 || personKey <= 0) {
                return false;
            }

            return RemovePersonFromGroup(this.CurrentGroupKey, personKey);
        }

        public bool RemovePersonFromGroup(long groupKey, long personKey) {
            // First requires the person to be in facePersonList. Only an explicit No in the dialog
            // cancels the removal.
            string personName = facePersonList.Where(item => item.PersonKey == personKey).Select(item => item.DisplayPersonName).First();
            if (UXMessageBox.Show(string.Format(CultureInfo.CurrentCulture, Strings.IDS_PLUGIN_FACES_REMOVE_PERSON_QUESTION, personName),
                Strings.IDS_PLUGIN_FACES_REMOVE_PERSON, MessageBoxButton.YesNo) == MessageBoxResult.No) {
                return false;
            }

            FaceOperations.RemoveFaceGroupPerson(groupKey, personKey);
            UpdateGroupPersonCount(groupKey);

            // The person's faces are removed from the visible detail list only when the group
            // detail view is showing this same group. The person count is refreshed
            // asynchronously.
            if (IsGroupDetailView && this.DetailCollection != null && this.currentSelectedGroup != null
                && this.currentSelectedGroup.GroupKey == groupKey) {
                List<FaceItemViewModel> itemsToRemove = this.DetailCollection.Where(item => item.PersonKey == personKey).ToList();
                this.DetailCollection.RemoveRange(itemsToRemove);
            }

            return true;
        }

        private HashSet<long> AllRemovedFileKeys {
            get {
                // Built lazily from the files whose StateInternal has the 64 flag set. The calling
                // thread blocks until the adapter callback finishes or the application starts
                // closing. The null check inside the callback stops a second queued callback from
                // rebuilding the set.
                if (allRemovedFileKeys == null) {
                    SimpleTaskThreadPool.WaitDispatchOperationOrAppClosing(LibraryAdapter.BeginInvoke((MediaLibrary mediaLibrary) => {
                        if (allRemovedFileKeys == null) {
                            allRemovedFileKeys = new HashSet<long>(mediaLibrary.Entities.File
                                .Where(item => (item.StateInternal & 64) != 0)
                                .Select(item => item.PKFile));
                        }
                    }));

                    // When the application is closing, an empty set is stored so that callers
                    // still receive a non-null set.
                    if (SimpleTaskThreadPool.IsApplicationClosing) {
                        allRemovedFileKeys = new HashSet<long>();
                    }
                }

                return allRemovedFileKeys;
            }
        }

        #endregion
    }
}
