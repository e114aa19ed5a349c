using Ellemex.Framework.SmmContracts.MediaLibrary;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Threading;
using System.Diagnostics;
using System.Windows;
using System.ComponentModel.Composition;
using System.Collections.ObjectModel;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Library.Extensions;
using Ellemex.Library.Helper;
using Ellemex.Library.OtherWPF.Dialog;
using Elnolin.Plugins.FaceRecognition.Dialogs;
using Elnolin.Plugins.FaceRecognition.Views;
using Elnolin.Plugins.FaceRecognition.Helpers;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Dialogs;
using Elnolin.Sdk.ViewModels;
using Elnolin.Plugins.FaceRecognition.Resources;
#if FEATURE_BURN
using EllemexUI;
using Elnolin.Sdk.Burn;
#endif
#if FEATURE_EXCLUSION_POINT
using Elnolin.Features.ExclusionPoints.ViewModels;
#endif
using Elnolin.Sdk.Features.FileSet;
using Elnolin.Sdk.Features.RightSidebar;
using Elnolin.Sdk.Features.Filters;
using Elnolin.Sdk.Features.LastView;

namespace Elnolin.Plugins.FaceRecognition.ViewModels
{
    public partial class FacesBrowsingViewModel : FacesBrowsingViewModelBase, IQuickSlideshowPlayer, ISendMailer, IEditImageItemsProvider, ILastViewSupport
    {
        #region FacesBrowsingViewModelBase Members

        protected override void OnFilesChanged(Ellemex.Framework.MediaLibrary.MediaLibrary sender, MediaLibraryFilesChangedEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }

            if (sender == null)
            {
                throw new ArgumentNullException("sender");
            }

            base.OnFilesChanged(sender, e);

            const int RemovedStateFlag = 64;

            // Get file PKFile key from deleted files
            List<global::Ellemex.Framework.MediaLibrary.File> files = e.Modified.Where(item => string.Compare(item.MediaKindString, MediaKind.Image.ToString(), StringComparison.CurrentCultureIgnoreCase) == 0 
                && item.ChangedProperties != null && item.ChangedProperties.Contains("StateInternal") && item.IsRemovedChanged).ToList();

            // Get removed file key
            var removedFileKeys = files.Where(item => (item.StateInternal & RemovedStateFlag) != 0).Where(item => !AllRemovedFileKeys.Contains(item.PKFile)).Select(item => item.PKFile).ToList();

            // Get recovered file key
            var recoveredFileKeys = files.Where(item => (item.StateInternal & RemovedStateFlag) == 0).Where(item => AllRemovedFileKeys.Contains(item.PKFile)).Select(item => item.PKFile).ToList();

            // Update removed and recovered cached file keys
            foreach (var item in removedFileKeys)
            {
                AllRemovedFileKeys.Add(item);
            }

            foreach (var item in recoveredFileKeys)
            {
                AllRemovedFileKeys.Remove(item);
            }

            if (removedFileKeys.IsNullOrEmpty() && recoveredFileKeys.IsNullOrEmpty())
            {
                return;
            }

            Func<IQueryable<global::Ellemex.Framework.MediaLibrary.Face2>, IQueryable<global::Ellemex.Framework.MediaLibrary.Face2>> validFaceFilter = faces => faces.Where(face => face.StateInternal == (int)FaceState.Unnamed || face.StateInternal == (int)FaceState.Named || face.StateInternal == (int)FaceState.NoFace || face.StateInternal == (int)FaceState.NoMatch);

            // Get faces belonging to removed files
            List<long> removedFaceKeys = validFaceFilter(sender.Entities.Face2.Where(item => removedFileKeys.Contains(item.FKFile))).Select(item => item.PKFace).ToList();

            // Get faces belonging to recovered files
            List<long> recoveredFaceKeys = validFaceFilter(sender.Entities.Face2.Where(item => recoveredFileKeys.Contains(item.FKFile))).Select(item => item.PKFace).OrderBy(key => key).ToList();

            if (removedFaceKeys.Any() || recoveredFileKeys.Any())
            {
                // UI operations must be started on Dispatcher thread.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (FaceLicenseHelper.IsFaceRecognitionLicensed == false)
                    {
                        return;
                    }

                    ResetCache();
                    if (removedFaceKeys.Count() + recoveredFileKeys.Count() > 200)
                    {
                        if (IsGroupDetailView || IsFaceStackView || IsFaceDetailView || FaceItemViewMode == FaceItemViewMode.Description)
                        {
                            IsForceUpdated = true;
                            this.SwitchToCorrectView();
                        }

                        return;
                    }

                    // Update person photo count
                    if (recoveredFaceKeys.Any() || removedFaceKeys.Any())
                    {
                        foreach (var item in faceGroupList)
                        {
                            UpdateGroupPersonCount(item.GroupKey);
                        }
                    }

                    if (recoveredFaceKeys.Any())
                    {
                        if (FaceItemViewMode == FaceItemViewMode.Description)
                        {
                            IsForceUpdated = true;
                            this.SwitchToCorrectView();
                        }
                        else if (IsGroupDetailView || IsFaceStackView || IsFaceDetailView)
                        {
                            GenerateFaceItems(recoveredFaceKeys);
                        }
                    }

                    if (removedFaceKeys.Any())
                    {
                        if (IsGroupDetailView || IsFaceStackView || IsFaceDetailView)
                        {
                            RemoveFaceFromCollection(removedFaceKeys);
                            RemoveFaceFromDetailCollection(removedFaceKeys);
                            if (!recoveredFaceKeys.Any())
                            {
                                GoToFaceDescriptionView();
                            }
                        }
                    }
                }));
            }

        }

        /// <summary>
        /// add person to group according to personkeys
        /// </summary>
        /// <param name="groupKey"></param>
        /// <param name="personKeys"></param>
        private void AddPersonsToGroup(long groupKey, IEnumerable<long> personKeys)
        {
            foreach (var item in personKeys)
            {
                FaceOperations.AddFaceGroupPerson(groupKey, item);
            }
            UpdateGroupPersonCount(groupKey);
        }

        private void AddPersonsToGroup(long groupKey)
        {
            IEnumerable<long> personKeys = SelectedNamedPersonItems.Select(item => item.PersonKey).Distinct();
            AddPersonsToGroup(groupKey, personKeys);
        }

        private static string GenerateGroupName(IEnumerable<string> existingSNames)
        {
            string groupNamePrefix = Strings.IDS_PLUGIN_FACES_CREATEGROUP_DEFAULTNAME + " ";
            int index = 0;

            string name;
            do
            {
                name = groupNamePrefix + (++index).ToString(CultureInfo.CurrentCulture);
            }
            while (existingSNames.Contains(name));

            return name;
        }

        private void CreateFaceGroup(bool createEmptyGroup)
        {
            IEnumerable<long> personKeys = SelectedNamedPersonItems.Select(item => item.Person.PersonKey).Distinct();
            CreateFaceGroup(createEmptyGroup, personKeys);
        }
        
        /// <summary>
        /// Create a face group with some initial persons
        /// </summary>
        /// <param name="createEmptyGroup">if it's true, will generate facegroup without any person</param>
        /// <param name="personKeys">person keys will be added </param>
        private void CreateFaceGroup(bool createEmptyGroup, IEnumerable<long> personKeys)
        {
            bool Found = true;
            while (Found)
            {

                string sNewGroupName = GenerateGroupName(this.LibraryAdapter.Invoke(mediaLibrary => mediaLibrary.Entities.FaceGroup2.Where(item => item.GroupName.StartsWith(Strings.IDS_PLUGIN_FACES_CREATEGROUP_DEFAULTNAME)).Select(item => item.GroupName).ToArray(), DispatcherPriority.Normal));

                Elnolin.Plugins.FaceRecognition.Dialogs.CreateGroupDialog dialog = new Elnolin.Plugins.FaceRecognition.Dialogs.CreateGroupDialog() { Owner = Ellemex.Library.Extensions.ApplicationExtensions.FindActiveWindow(Application.Current), GroupName = sNewGroupName };
                dialog.ShowDialog();

                if (dialog.Result == MessageBoxResult.OK)
                {
                    if (string.IsNullOrEmpty(dialog.GroupName))
                    {
                        continue;
                    }

                    if (faceGroupList.Where(item => item.GroupName == dialog.GroupName).Any())
                    {
                        UXMessageBox.Show(Strings.IDS_PLUGIN_FACES_CREATEGROUP_EXIST);
                        continue;
                    }

                    global::Ellemex.Framework.MediaLibrary.FaceGroup2 facegroup = FaceOperations.AddFaceGroup(dialog.GroupName);

                    if (createEmptyGroup == false)
                    {
                        // Add new person to new group
                        if (!personKeys.IsNullOrEmpty())
                        {
                            foreach (var item in personKeys)
                            {
                                FaceOperations.AddFaceGroupPerson(facegroup.PKGroup, item);
                            }
                        }
                    }

                    OnFacesGroupChange(new FacesGroupEventArgs(GenerateEmptyGroup(facegroup), FacesGroupAction.Add));

                    if (createEmptyGroup == false)
                    {
                        UpdateGroupPersonCount(facegroup.PKGroup);
                    }

                    this.CreateGroupCategory();
                    FacesGroupSidebarItem newFacesGroupItem = CompositionHelper.Default.Container.GetExportedValue<FacesSidebarCategory>().Items.OfType<FacesGroupSidebarItem>().FirstOrDefault(item =>
                    {
                        if (item.ItemContext is FacesGroupViewModel groupViewModel && groupViewModel.GroupName == dialog.GroupName)
                        {
                            return true;
                        }
                        return false;
                    });

                    if (ContentType == "ContentType.Image")
                    {
                        var shelf = CompositionHelper.Default.Container.GetExportedValue<SidebarCategory>("Core.ImageLibrarySidebarCategory");
                        if (shelf != null)
                        {
                            shelf.IsLibraryMode = true;
                        }
                    }
                    else if (ContentType == "ContentType.Video")
                    {
                        var shelf = CompositionHelper.Default.Container.GetExportedValue<SidebarCategory>("Core.VideoLibrarySidebarCategory");
                        if (shelf != null)
                        {
                            shelf.IsLibraryMode = true;
                        }
                    }

                    newFacesGroupItem.IsSelected = true;
                }

                Found = false;
            }
        }

        private void UpdatePersonGroupFaceCount(long groupKey, IEnumerable<long> personKeys)
        {
            if (changedGroupPersons.Any(item => item.Key == groupKey))
            {
                changedGroupPersons[groupKey] = changedGroupPersons[groupKey].Concat(personKeys).Distinct().ToList();
            }
            else
            {
                changedGroupPersons.Add(groupKey, personKeys.ToList());
            }

            faceCountUpdateTimer.Restart();
        }

        private void faceCountUpdateTimer_Tick(object sender, EventArgs e)
        {
            if (faceCountUpdateTimer != null)
            {
                faceCountUpdateTimer.Stop();
            }

            if (changedGroupPersons.IsNullOrEmpty())
            {
                return;
            }

            CustomThreadPool.QueueUserWorkItem(
                groupPersons =>
                {
                    foreach (var item in groupPersons as List<KeyValuePair<long, IEnumerable<long>>>)
                    {
                        UpdateItemCountInGroup(item.Key, item.Value);
                    }
                },
                changedGroupPersons.ToList());

            changedGroupPersons = new Dictionary<long, IEnumerable<long>>();
        }

        private void UpdateItemCountInGroup(long groupKey, IEnumerable<long> personKeys)
        {
            List<long> groupPersonKeys = this.faceGroupList.SelectMany(item => item.PersonKeys).Distinct().Where(item => personKeys.Contains(item)).ToList();

            LibraryAdapter.BeginInvoke(mediaLibrary =>
            {
                List<long> personFaceKeys = mediaLibrary.Entities.Face2.Where(face => personKeys.Contains(face.FKPerson) && (face.StateInternal == (int)FaceState.Unnamed || face.StateInternal == (int)FaceState.Named || face.StateInternal == (int)FaceState.NoFace || face.StateInternal == (int)FaceState.NoMatch)).Select(item => item.PKFace).ToList(); //Only count visible faes.

                var faceGradeSelector = new Func<List<long>, int, IQueryable<Face2>>((mlFaceKeys, index) =>
                {
                    return mediaLibrary.Entities.Face2.Where(face => personKeys.Contains(face.FKPerson) &&
                        face.StateInternal != (int)FaceState.Removed && 
                        mlFaceKeys.Contains(face.PKFace) &&
                        face.StateInternal == (int)FaceState.Unnamed &&
                        face.Grade == (this.faceRatingOptions.Where(item => item.Ratings == FaceOperations.RatingQute).FirstOrDefault().OperateType == FilterOperateType.Equal ? this.FaceRatingOptionA.ShowGrade : this.FaceRatingOptionA.ShowGrade - this.FaceRatingOptionC.ShowGrade));
                });

                FacesGroupViewModel group = this.faceGroupList.FirstOrDefault(item => item.GroupKey == groupKey);

                if (groupPersonKeys.IsNullOrEmpty())
                {
                    if (group != null)
                    {
                        group.FaceCount = 0;
                        group.PhotoCount = 0;
                        group.VideoCount = 0;
                    }
                    return;
                }

                // Update person counts
                foreach (var personKey in personKeys)
                {
                    FacesGroupPersonViewModel person = group == null ? null : group.GroupPersons.FirstOrDefault(item => item.PersonKey == personKey);

                    int faceCount = 0, photoCount = 0, videoCount = 0;
                    List<long> ownPersonKeys = new List<long> { personKey };
                    List<long> ownFaceKeys = mediaLibrary.Entities.Face2.Where(face => face.FKPerson == personKey && personFaceKeys.Contains(face.PKFace)).Select(item => item.PKFace).ToList();
                    faceCount = this.HideOfflineFiles ? this.OnlineFacesQuery(mediaLibrary.Entities, ownPersonKeys, ownFaceKeys, false).Count() : ownFaceKeys.Count();

                    // When face grading is on
                    if (this.ShowFaceByGrade)
                    {
                        faceCount = this.HideOfflineFiles ? this.OnlineFacesQuery(mediaLibrary.Entities, ownPersonKeys, ownFaceKeys, true).Count() : faceGradeSelector(ownFaceKeys, 0).Count();
                        var unNamedFaceCount = this.HideOfflineFiles ? this.OnlineFacesQuery(mediaLibrary.Entities, ownPersonKeys, ownFaceKeys, false).Count() - this.OnlineFacesQuery(mediaLibrary.Entities, ownPersonKeys, ownFaceKeys, true).Count() : ownFaceKeys.Count() - faceCount;
                        this.LibraryAdapter.BeginInvoke(mlInner =>
                        {
                            if (person != null)
                            {
                                person.UnNamedFaceCount = unNamedFaceCount;
                            }
                        });
                    }

                    // Handle person photo count
                    IEnumerable<global::Ellemex.Framework.MediaLibrary.FileRevision2> images = this.GetPhotoListIsLoadAll(mediaLibrary.Entities, ownPersonKeys, ownFaceKeys);
                    photoCount = this.FaceItemViewMode == FaceItemViewMode.Description ? this.HideOfflineFiles ? images.Where(item => item.File.FileState == (int)FileState.Online).Count() : images.Count() : 0;

                    // Handle person video count
                    IEnumerable<global::Ellemex.Framework.MediaLibrary.FileRevision2> videos = this.GetVideoList(mediaLibrary.Entities, ownPersonKeys, ownFaceKeys);
                    videoCount = this.HideOfflineFiles ? videos.Where(item => item.File.FileState == (int)FileState.Online).Count() : videos.Count();

                    this.LibraryAdapter.BeginInvoke(m =>
                    {
                        if (person != null)
                        {
                            person.FaceCount = faceCount;
                            person.PhotoCount = photoCount;
                            person.VideoCount = videoCount;
                        }
                    });
                }

                Dictionary<long, int> groupPersonUnNamedCount = this.RescanGroupPersonUnNamedFaceCount(mediaLibrary.Entities, groupPersonKeys);

                if (ShowFaceByGrade)
                {
                    groupPersonUnNamedCount = this.RescanGroupPersonGradeFaceCount(mediaLibrary.Entities, groupPersonKeys);
                }

                Dictionary<long, IEnumerable<long>> groupNamedFaceKeys = this.RescanGroupPersonNameFaceKeys(mediaLibrary.Entities, groupPersonKeys);

                // Update UI
                this.LibraryAdapter.BeginInvoke(mediaLib =>
                {
                    if (group == null)
                    {
                        return;
                    }

                    foreach (var item in groupPersonUnNamedCount.Where(item => !group.UnNamedFacesCount.ContainsKey(item.Key) || group.UnNamedFacesCount[item.Key] != item.Value))
                    {
                        group.UnNamedFacesCount.Remove(item.Key);
                        group.UnNamedFacesCount.Add(item.Key, item.Value);
                    }

                    foreach (var item in groupNamedFaceKeys.Where(item => !group.NamedFacesCount.ContainsKey(item.Key) || !new HashSet<long>(item.Value).SetEquals(group.NamedFacesCount[item.Key])))
                    {
                        group.NamedFacesCount.Remove(item.Key);
                        group.NamedFacesCount.Add(item.Key, item.Value);
                    }

                    foreach (var item in group.GroupPersons)
                    {
                        if (!personKeys.IsNullOrEmpty())
                        {
                            if (group.IsAutoOperate && personKeys.Contains(item.PersonKey))
                            {
                                this.Dispatcher.Invoke(() => item.PersonKeyFaceKey = this.PersonKeyFaceKey.ContainsKey(item.PersonKey) ? this.PersonKeyFaceKey[item.PersonKey] : -1);
                                continue;
                            }
                        }
                    }
                });
            });
        }

        /// <summary>
        /// Update the grid by given faces
        /// </summary>
        /// <param name="facesMetadata"></param>
        private void UpdateFaces(IEnumerable<FaceChangedMetadata> facesMetadata)
        {
            if (facesMetadata.IsNullOrEmpty())
            {
                Trace.TraceWarning("No face for Update!");
                return;
            }

            List<long> addedFaceKeys = new List<long>();
            List<FaceItemViewModel> modifiedFaces = new List<FaceItemViewModel>();

            // Check face stack collection
            if (this.StackCollection != null)
            {
                foreach (FaceChangedMetadata face in facesMetadata)
                {
                    FaceItemViewModel exsitingFace = this.StackCollection.Where(item => item.FaceKey == face.FaceKey).FirstOrDefault();
                    if (exsitingFace != null)
                    {
                        if (this.StackCollection.Where(item => item.PersonKey == face.PersonKey).FirstOrDefault() != null)
                        {
                            this.RemoveFromStackCollection(exsitingFace);
                            this.RemovePersonFace(exsitingFace);
                            modifiedFaces.Add(exsitingFace);

                            addedFaceKeys.Add(face.FaceKey);
                        }
                        else
                        {
                            this.RemoveFromStackCollection(exsitingFace);
                            this.RemovePersonFace(exsitingFace);
                            modifiedFaces.Add(exsitingFace);
                            if (face.PersonKey != -1)
                            {
                                addedFaceKeys.Add(face.FaceKey);
                            }
                        }
                    }
                    else if (face.PersonKey != -1)
                    {
                        addedFaceKeys.Add(face.FaceKey);
                    }
                }
            }

            // Check detail collection
            if (this.IsFaceDetailView || this.IsGroupDetailView)
            {
                if (this.DetailCollection != null)
                {
                    List<FaceItemViewModel> itemsToRemove = new List<FaceItemViewModel>();
                    foreach (FaceChangedMetadata face in facesMetadata)
                    {
                        FaceItemViewModel exsitingFace = this.DetailCollection.Where(item => item.FaceKey == face.FaceKey).FirstOrDefault();
                        if (exsitingFace != null)
                        {
                            FaceItemViewModel existPersonFace = this.DetailCollection.Where(item => item.PersonKey == face.PersonKey).FirstOrDefault();

                            this.ReportDetailCollectionItemRemoving(new DetailCollectionItemRemovingEventArgs()
                            {
                                RemovingItem = exsitingFace
                            });
                            // Remove from detail collection
                            this.RemovePersonFace(exsitingFace);
                            modifiedFaces.Add(exsitingFace);
                            itemsToRemove.Add(exsitingFace);

                            // Re add update face for person
                            if (existPersonFace != null)
                            {
                                addedFaceKeys.Add(face.FaceKey);
                            }
                            else if (face.PersonKey != -1)
                            {
                                addedFaceKeys.Add(face.FaceKey);
                            }
                        }
                        else if (face.PersonKey != -1)
                        {
                            addedFaceKeys.Add(face.FaceKey);
                        }
                    }

                    if (itemsToRemove.Any())
                    {
                        this.DetailCollection.RemoveRange(itemsToRemove);
                    }
                }
            }

            // Update person photo count
            this.OnPersonFacesCountChanged(modifiedFaces.Select(face => face.PersonKey).Distinct().ToList());

            // Re add faces
            addedFaceKeys = addedFaceKeys.Distinct().OrderBy(item => item).ToList();
            if (addedFaceKeys.Any())
            {
                this.GenerateFaceItems(addedFaceKeys);
            }
        }

        private void GenerateFaceItems(IEnumerable<long> faces)
        {
            this.LibraryAdapter.BeginInvoke(mediaLibrary =>
            {
                List<long> processItems = faces.Take(200).ToList();
                IEnumerable<long> remainingItems = processItems.Count() == 200 ? faces.Skip(200) : null;

                IQueryable<FaceItemViewModel> queryItems = FacesBrowsingViewModelBase.FacesQuery(mediaLibrary.Entities, HideOfflineFiles, processItems);

                ObservableCollection<FaceItemViewModel> faceCollection = new ObservableCollection<FaceItemViewModel>();
                foreach (FaceItemViewModel item in queryItems)
                {
                    // Face photo view        
                    if (this.FaceItemViewMode == FaceItemViewMode.FacePhotos || this.FaceItemViewMode == FaceItemViewMode.FacesGroupPhoto)
                    {
                        item.IsPhotoView = true;
                    }

                    faceCollection.Add(item);
                }

                this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action<IEnumerable<long>>(toProcessItems =>
                {
                    // Generate grouped persons if necessary.                            
                    this.GeneratePersons(faceCollection);

                    // Add face item to collection
                    this.AddFaceToCollection(faceCollection);

                    // Add face items to detail face collection
                    this.AddFaceToDetailCollection(faceCollection);

                    if (toProcessItems.IsNullOrEmpty() == false)
                    {
                        this.GenerateFaceItems(toProcessItems);
                    }
                }), remainingItems);
            });
        }

        private void AddFaceToCollection(IList<FaceItemViewModel> faces)
        {
            if (this.StackCollection == null || faces.IsNullOrEmpty())
            {
                return;
            }

            bool isAdded = false;
            List<long> personKeys = new List<long>();
            foreach (FaceItemViewModel face in faces)
            {
                if (!personKeys.Any(key => key == face.PersonKey))
                {
                    personKeys.Add(face.PersonKey);
                }

                if (face.FaceKind == FaceState.NoMatch)
                {
                    if (face.MatchedFaceKey == -1)
                    {
                        face.CalculateUnnamedFaceState(true, null);
                    }
                    else
                    {
                        FaceItemViewModel matchedFace = this.StackCollection.FirstOrDefault(item => item.FaceKey == face.MatchedFaceKey);
                        if (matchedFace != null)
                        {
                            face.CalculateUnnamedFaceState(false, matchedFace);
                        }
                    }
                }

                // Update persons.
                if (this.StackCollection.FirstOrDefault(item => item.FaceKey == face.FaceKey) == null)
                {
                    this.StackCollection.Add(face);
                    isAdded = true;
                }
            }

            if (isAdded)
            {
                OnPersonFacesCountChanged(personKeys);
                this.UpdatePersonKeyFace();
            }
        }

        private void RemoveFaceFromCollection(List<long> faceKeys)
        {
            if (this.StackCollection == null || faceKeys.IsNullOrEmpty())
            {
                return;
            }

            List<FaceItemViewModel> faces = this.StackCollection.Where(item => faceKeys.Contains(item.FaceKey)).ToList();
            foreach (var face in faces)
            {
                var faceInStackCollection = this.StackCollection.FirstOrDefault(item => item.FaceKey == face.FaceKey);
                this.RemoveFromStackCollection(faceInStackCollection);
                RemovePersonFace(face);
            }

            OnPersonFacesCountChanged(faces.Select(face => face.PersonKey).Distinct().ToList());
            this.UpdatePersonKeyFace();
        }

        #endregion
    }
}
