/*
 * Handles events and lifecycle calls for the faces browsing view model, coming from group, person
 * and face item view models, the application, activation, loading, settings and item context
 * changes. Most handlers first update the in-memory lists (faceGroupList, facePersonList,
 * StackCollection, PersonCollection). They then save changes through FaceOperations, or queue
 * library work with LibraryAdapter.BeginInvoke and come back to the UI thread with
 * Dispatcher.BeginInvoke to rebuild views. OnItemContextChanged picks the view to show, reading
 * FaceThumbnailPersonKey once and resetting it to zero. OnActivated and OnDeactivated subscribe to
 * and unsubscribe from the static IsMarkedChanged event, and start and stop the timer that trims
 * the thumbnail cache.
 */
namespace Elnolin.Plugins.FaceRecognition.ViewModels
{
	using Ellemex;
	using Ellemex.Framework.FaceScanner;
	using Ellemex.Framework.MediaLibrary.Helper;
	using Ellemex.Framework.Oes.MediaHome.AlbumArt;
	using Ellemex.Framework.SmmContracts.Enums;
	using Ellemex.Framework.SmmContracts.MediaLibrary;
	using Ellemex.Framework.Wpf.Utils;
	using Ellemex.Lib.Helper;
	using Ellemex.Library;
	using Ellemex.Library.Extensions;
	using Ellemex.MediaLibrary;
	using Ellemex.MediaLibrary.Helper;
	using Ellemex.MediaLibrary.PhotoOperation;
	using Elnolin.Plugins.FaceRecognition.Helpers;
	using Elnolin.Plugins.FaceRecognition.Properties;
	using Elnolin.Plugins.FaceRecognition.Resources;
	using Elnolin.Sdk;
	using Elnolin.Sdk.Attributes;
	using Elnolin.Sdk.Dialogs;
	using Elnolin.Sdk.Features.LastView;
	using Elnolin.Sdk.Helper;
	using Elnolin.Sdk.Interfaces;
	using Elnolin.Sdk.Properties;
	using Elnolin.Sdk.Utilities;
	using Elnolin.Sdk.ViewModels;
	using PGO.Tam.Enum;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.ComponentModel;
	using System.Configuration;
	using System.Diagnostics.CodeAnalysis;
	using System.Linq;
	using System.Windows;
	using System.Windows.Threading;

	/// <summary>
	/// Faces browsing viewmodel.
	/// </summary>
	public partial class FacesBrowsingViewModel : FacesBrowsingViewModelBase, IQuickSlideshowPlayer, ISendMailer, IEditImageItemsProvider, ILastViewSupport
	{
        /// <summary>
        /// Rebuilds the person detail view for targetPersonKey, but only while the detail view is
        /// showing and DetailCollection is empty or already shows that person. A change to another
        /// person never replaces the detail on screen. When no PersonCollection entry has the key,
        /// nothing is rebuilt.
        /// </summary>
        private void ResetFaceDetailView(long targetPersonKey)
        {
            if (IsFaceDetailView && PersonCollection != null)
            {
                if (DetailCollection.IsNullOrEmpty() || DetailCollection.First().PersonKey == targetPersonKey)
                {
                    // The Where query is lazy, so it is run again by Any and again inside
                    // SetSelectedGroups.
                    var personItems = PersonCollection.Where(item => item.PersonKey == targetPersonKey);
                    if (personItems.Any())
                    {
                        SetSelectedGroups(personItems);
                        InternalBuildFaceDetailView();
                    }
                }
            }
        }

        /// <summary>
        /// Facesgroup viewmodel group changed
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The event args</param>
        private void FacesGroupViewModel_GroupChanged(object sender, FacesGroupEventArgs e)
        {

            if (e.GroupAction == FacesGroupAction.Rename)
            {
                // By the time Rename arrives the group already holds its new name, so a count
                // above one means another group shares it. In that case the name is put back with
                // SetOldName, a message is shown and nothing is saved.
                if (faceGroupList.Where(item => item.GroupName == e.GroupItem.GroupName).Count() > 1)
                {
                    ((FacesGroupViewModel)sender).SetOldName();
                    UXMessageBox.Show(Strings.IDS_PLUGIN_FACES_CREATEGROUP_EXIST);
                    return;
                }

                // The rename is saved before listeners are told, then the group category is
                // rebuilt so it shows the new name.
                FaceOperations.RenameFaceGroup(e.GroupItem.GroupKey, e.GroupItem.GroupName);

                OnFacesGroupChange(new FacesGroupEventArgs(e.GroupItem, e.GroupAction));

                this.CreateGroupCategory();
            }
            else if (e.GroupAction == FacesGroupAction.Drop)
            {
                // Drop means persons were dropped onto the group: they are added to it, then the
                // group's face count is refreshed with the person keys carried by the event.
                this.AddPersonsToGroup(e.GroupItem.GroupKey);
                UpdatePersonGroupFaceCount(e.GroupItem.GroupKey, e.GroupItem.PersonKeys);
            }
        }

        /// <summary>
        /// Faces person modify viewmodel person changed
        /// </summary>
        /// <param name="sender">The person view model</param>
        /// <param name="e">The PersonActionEventArgs</param>
        private void FacesPersonViewModel_PersonChanged(object sender, PersonActionEventArgs e)
        {
            // The cache is reset for every person action, not only for renames.
            ResetCache();

            if (e.Action == PersonAction.Renamed)
            {
                FaceOperations.RenamePerson(e.Person.PersonKey, e.Person.PersonName);

                if (!StackCollection.IsNullOrEmpty())
                {
                    // Stack items of this person are renamed in place, so the stack shows the new
                    // name without a new query.
                    foreach (var face in StackCollection.Where(item => item.PersonKey == e.Person.PersonKey))
                    {
                        face.PersonName = e.Person.PersonName;
                    }
                }

                // personItems is a lazy query. The Any below runs it again after the loop, and
                // since the loop changes only names and not keys, it finds the same items.
                var personItems = this.facePersonList.Where(item => item.PersonKey == e.Person.PersonKey);

                foreach (var person in personItems)
                {
                    person.PersonName = e.Person.PersonName;
                }

                if (personItems.Any())
                {
                    this.ResetFacePersonCollection();
                    // An empty old name means the person had no name before, so the person
                    // category is rebuilt. This is queued on the dispatcher, so it runs after this
                    // handler and the collection reset have finished.
                    if (string.IsNullOrEmpty(e.OldPersonName))
                    {
                        this.Dispatcher.BeginInvoke((Action)(() => { this.CreatePersonCategory(); }));
                    }
                }
            }
        }

        /// <summary>
        /// Facesitem viewmodel face changed
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The event args</param>
        private void FaceItemViewModel_FaceChanged(object sender, FaceActionEventArgs e)
        {
            // Only FaceItemViewModel senders are handled; any other sender is ignored without a
            // cache reset.
            FaceItemViewModel faceItem = sender as FaceItemViewModel;
            if (faceItem == null)
            {
                return;
            }

            ResetCache();

            // ConfirmFaces and RemoveFaces take lists, so the single face is wrapped in a one-item
            // list.
            List<FaceItemViewModel> faceItems = new List<FaceItemViewModel>();
            faceItems.Add(faceItem);
            switch (e.Action)
            {
                // Removed and Canceled share the removal path. Actions not listed here do nothing
                // beyond the cache reset above.
                case FaceAction.Confirmed:
                    ConfirmFaces(faceItems, faceItem.PersonKey);
                    break;
                case FaceAction.Removed:
                case FaceAction.Canceled:
                    RemoveFaces(faceItems);
                    break;
                case FaceAction.Ignored:
                    IgnoreUnnamedFace(faceItem);
                    break;
            }
        }

        /// <summary>
        /// On application exit the group sorting mode is saved only while this view is active;
        /// SaveCurrentFaceGroupSortingMode does nothing unless the context is a group.
        /// </summary>
        private void App_Exit(object sender, ExitEventArgs e)
        {
            if (IsActive)
            {
                SaveCurrentFaceGroupSortingMode(ItemContext);
            }
        }

        /// <summary>
        /// Ignored unless the view is active and in stack view. Marking a face forwards an IsMarked
        /// change to the PersonCollection entry of the same person, so that person's mark state is
        /// refreshed.
        /// </summary>
        private void FaceItemViewModel_IsMarkedChanged(object sender, EventArgs e)
        {
            if (!IsActive || !IsFaceStackView)
            {
                return;
            }

            var faceItemViewModel = (FaceItemViewModel)sender;
	        // The key is read now, so the deferred lambda uses the person the face had when the
	        // event was raised.
	        var personKey = faceItemViewModel.Person.PersonKey;
            // The lambda runs later on the dispatcher, so PersonCollection is checked for null or
            // empty when it runs, not when it is queued.
            Dispatcher.BeginInvoke((Action)(() =>
            {
                if (!PersonCollection.IsNullOrEmpty())
                {
                    var collectionItem = PersonCollection.FirstOrDefault(item => item.PersonKey == personKey);
                    if (collectionItem != null)
                    {
                        collectionItem.ReportPropertyChanged("IsMarked");
                    }
                }
            }));
        }

        /// <summary>
        /// Occurs when the external view model changed.
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The event args</param>
        protected override void OnExternalMediaLibraryChanged(object sender, EventArgs e)
        {
            // When the view is inactive the IsExternalMediaLibraryChanged flag is left as it is,
            // and OnActivated reads it later to run the same forced requery.
            base.OnExternalMediaLibraryChanged(sender, e);
            if (this.IsActive)
            {
                this.IsExternalMediaLibraryChanged = false;
                // The forced requery is queued rather than run at once, so it starts after the
                // current event has been handled.
                this.Dispatcher.BeginInvoke((Action)(() => { this.BeginUpdateQuery(UpdateQueryMode.Force); }));
            }
        }

        /// <summary>
        /// Occurs when the mark selection is changed
        /// </summary>
        protected override void OnCompleteMarked()
        {
            this.ReportPropertyChanged("IsCompleteSelectionMarked");
        }

        /// <summary>
        /// Called when thumbnail size changed.
        /// </summary>
        protected override void OnThumbnailSizeChanged(int newValue)
        {
            this.ReportPropertyChanged("FaceItemSize");
            // The new size is saved under the "Plugin.ImageVideoFaceView" key so it is kept across
            // sessions.
            FaceViewHelper.Instance.Settings.SetThumbnailSize("Plugin.ImageVideoFaceView", newValue);
        }

        /// <summary>
        /// Occurs when the selected items changed
        /// </summary>
        protected override void OnSelectedItemsChanged()
        {
            // The group's own selection is updated before the base processes the change, so later
            // reads of GroupSelectedItems match InternalSelectedItems.
            if (this.IsGroupDetailView && currentSelectedGroup != null)
            {
                currentSelectedGroup.SetSelectedItems(this.InternalSelectedItems.ToList());
            }

            base.OnSelectedItemsChanged();
            if (this.IsGroupDetailView && currentSelectedGroup != null)
            {
                // SelectedFolderNameToFiles maps a virtual folder path to the selected items, with
                // items grouped by Uri and the first of each kept. Two faces from one photo share
                // a Uri and give one entry. A group named "Family" gives the key
                // "Photos\Faces\Family".
                string folderName = @"Photos\Faces\";
                SelectedFolderNameToFiles = new Dictionary<string, IList<IUIMediaItem>>
                {
                    { folderName + currentSelectedGroup.GroupName, SelectedItems.GroupBy(item => item.Uri).Select(g => g.First()).ToList()
                }
                };
            }
            else
            {
                // Outside group detail view, all selected items go under the single key
                // "Photos\Faces" with the same Uri grouping.
                string folderName = @"Photos\Faces";
                SelectedFolderNameToFiles = new Dictionary<string, IList<IUIMediaItem>>
                {
                    { folderName, SelectedItems.GroupBy(item => item.Uri).Select(g => g.First()).ToList()
                }
                };
            }
        }

        /// <summary>
        /// Called when item context changed
        /// </summary>
        /// <param name="oldValue">The old value</param>
        /// <param name="newValue">The new value</param>
        protected override void OnItemContextChanged(object oldValue, object newValue)
        {
            base.OnItemContextChanged(oldValue, newValue);
            // Upgrade states come first, then the license check, and each stops the handler. -1 in
            // InternalSelectedPersonFromStartPage means no person was picked from the start page.
            if (this.IsFaceUpgrading)
            {
                this.FaceItemViewMode = FaceItemViewMode.FaceUpgrading;
                return;
            }
            else if (this.IsFaceFirUpgrading)
            {
                this.FaceItemViewMode = FaceItemViewMode.FaceFirUpgrading;
                return;
            }
            else if (!FaceLicenseHelper.IsFaceRecognitionLicensed)
            {
                this.InternalSelectedPersonFromStartPage = -1;
                this.GoToFaceLicenseView();
                return;
            }

            // oldIsGroup tells whether the user is leaving a face group context. That decides
            // whether going back to main browsing restores the stack view.
            bool oldIsGroup = oldValue is FacesGroupViewModel;
            if (newValue is FaceItemViewMode faceItemViewMode)
            {
                if (faceItemViewMode == FaceItemViewMode.FaceMainBrowsing)
                {
                    // Coming back from a group to main browsing forces stack mode. The stack is
                    // built only if StackCollection is still null, then the last view is saved.
                    if (oldIsGroup)
                    {
                        this.FaceItemViewMode = FaceItemViewMode.FaceStack;
                        this.ResetFaceStackView();
                        if (this.StackCollection == null)
                        {
                            this.GoToFaceStackView();
                        }

                        this.SaveAsLastView();
                        return;
                    }
                    else
                    {
                        // From a context that is not a group, the scan is restarted. If the mode
                        // is already main browsing and no thumbnail person is waiting, only stack
                        // view needs work: the first visit goes through GoToCorrectView, and later
                        // visits show the description unless loading.
                        FaceRecognitionController.Instance.TryRestartScan();
                        if (CheckIsMainFaceBrowsingMode(this.FaceItemViewMode) && this.FaceThumbnailPersonKey == 0)
                        {
                            if (this.IsFaceStackView)
                            {
                                if (this.isFirstStackView)
                                {
                                    this.isFirstStackView = false;
                                    this.InternalSelectedPersonFromStartPage = -1;
                                    this.GoToCorrectView();
                                }
                                else
                                {
                                    if (!IsLoading)
                                    {
                                        this.GoToFaceDescriptionView();
                                    }
                                }
                            }

                            return;
                        }
                    }
                }
                else if (faceItemViewMode == FaceItemViewMode.Undefined)
                {
                    // An Undefined context changes nothing.
                    return;
                }
            }

            // FaceThumbnailPersonKey is read and cleared so it is used only once. A negative key
            // is complemented to get the person: -6 gives ~(-6) = 5, while 5 stays 5. The raw
            // value, sign included, still goes to InternalBuildFaceDetailView.
            long thumbnailPersonKey = this.FaceThumbnailPersonKey;
            this.FaceThumbnailPersonKey = 0;
            if (thumbnailPersonKey != 0)
            {
                // The mode is remembered so GoToCorrectView can tell later that the user came from
                // a thumbnail. It builds group detail only while previousFaceItemViewMode is
                // Undefined.
                this.previousFaceItemViewMode = this.FaceItemViewMode;
                this.FaceItemViewMode = this.IsFullPhotoView ? FaceItemViewMode.FacesGroupPhoto : FaceItemViewMode.FacesGroup;
                this.InternalSelectedPersonFromStartPage = thumbnailPersonKey > 0 ? thumbnailPersonKey : ~thumbnailPersonKey;
                this.InternalBuildFaceDetailView(thumbnailPersonKey);
            }
            else
            {
                // previousFaceItemViewMode is reset to Undefined so GoToCorrectView may open group
                // detail when the new context is a group. The old context's sorting mode is saved
                // if it was a group.
                this.previousFaceItemViewMode = FaceItemViewMode.Undefined;
                this.InternalSelectedPersonFromStartPage = -1;
                this.GoToCorrectView();
                SaveCurrentFaceGroupSortingMode(oldValue);
            }
        }

        /// <summary>
        /// Facesview activated
        /// </summary>
        protected override void OnActivated()
        {
            base.OnActivated();
            // The current folder is copied from the image library view model, but only when that
            // export exists and is a MainViewModelBase.
            if (CompositionHelper.Default.Container.GetExportedValue<ViewModelBase>("MainViewMode.ImageLibrary") is MainViewModelBase imageViewModel)
            {
                base.CurrentFolder = imageViewModel.CurrentFolder;
            }

            // Subscribing to a static event keeps this instance referenced, so it is paired with
            // the unsubscribe in OnDeactivated.
            FaceItemViewModel.IsMarkedChanged += this.FaceItemViewModel_IsMarkedChanged;
            // Stopping the timer keeps a pending cache trim from running while the view is active
            // again.
            this.deactivatedTimer.Stop();
            // Picks up a library change that OnExternalMediaLibraryChanged left flagged while the
            // view was inactive.
            if (this.IsExternalMediaLibraryChanged)
            {
                this.IsExternalMediaLibraryChanged = false;
                this.Dispatcher.BeginInvoke((Action)(() => { this.BeginUpdateQuery(UpdateQueryMode.Force); }));
            }

            if (this.IsShowBalloonForImage)
            {
                this.IsExportImageBalloonTipVisible = true;
            }

            // Analytics are sent only when no face group sidebar item is selected; the label
            // depends on folder or library browsing mode.
            if (!CompositionHelper.Default.Container.GetExportedValue<FacesSidebarCategory>().Items
                .OfType<FacesGroupSidebarItem>().Any(item => item.IsSelected))
            {
                if (this.IsFolderBrowsingMode)
                {
                    GAnalyticsHelper.TrackEvent("Face View", "General_Folders", "Manage Photo_Folders", "Browsing photo in Face");
                }
                else
                {
                    GAnalyticsHelper.TrackEvent("Face View", "General_Library", "Manage Photo_Library", "Browsing photo in Face");
                }
            }
        }

        /// <summary>
        /// Facesview deactivated
        /// </summary>
        protected override void OnDeactivated()
        {
            base.OnDeactivated();
            FaceItemViewModel.IsMarkedChanged -= this.FaceItemViewModel_IsMarkedChanged;
            // When the view is left from a group, its sorting mode is saved and the context is set
            // back to main browsing.
            if (ItemContext is FacesGroupViewModel)
            {
                SaveCurrentFaceGroupSortingMode(ItemContext);

                ItemContext = FaceItemViewMode.FaceMainBrowsing;
            }
            this.IsShowBalloonForImage = false;
            this.IsExportImageBalloonTipVisible = false;
            // The timer fires Deactivated_Tick later unless OnActivated stops it first.
            this.deactivatedTimer.Start();
        }

        private void Deactivated_Tick(object sender, EventArgs e)
        {
            // The thumbnail cache is cut to the reserved percent from settings, and the timer is
            // stopped so the trim runs once per deactivation.
            FaceItemViewModel.CutDownThumbnailCache(Settings.Default.ReservedPercentForCutDown);
            this.deactivatedTimer.Stop();
        }

        /// <summary>
        /// Load faces done
        /// </summary>
        protected override void OnLoaded()
        {
            base.OnLoaded();
            try
            {
                // Runs on the user config thread. While SettingsUpgraded is false, Upgrade copies
                // settings from the previous application version, then the flag is saved so this
                // happens once. Unless auto detection is disabled, the face instruction is marked
                // as shown.
                UserConfigThreadWithDispatcher.Instance.Invoke(new Action(() =>
                {
                    if (!Settings.Default.SettingsUpgraded)
                    {
                        Settings.Default.Upgrade();
                        Settings.Default.SettingsUpgraded = true;
                        Settings.Default.Save();

                        if (!Settings.Default.IsDisableAutoDetection)
                        {
                            CommonSettings.Instance.IsFaceInstructionDisplayed = true;
                            CommonSettings.Instance.Save();
                        }
                    }
                }));
            }
            catch (ConfigurationErrorsException cfgEx)
            {
                // For a broken user config the file named by the inner
                // ConfigurationErrorsException, or else by the outer one, is removed and the error
                // traced; loading goes on.
                UserConfigValidation.RemoveConfigFile((cfgEx.InnerException as ConfigurationErrorsException ?? cfgEx).Filename);
                MHStackTrace.Instance.Trace(cfgEx);
            }
            
            // While the demo wizard shows, main view property changes are watched and auto
            // detection is turned on.
            if (this.MainView.IsShowDemoWizard)
            {
                (this.MainView as INotifyPropertyChanged).IfNotNullDo(mv => mv.PropertyChanged += this.PropertyChanged_PropertyChanged);
                FaceRecognitionController.Instance.IsDisableAutoDetection = false;
            }

            Application.Current.Exit += this.App_Exit;
        }

        private void PropertyChanged_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // When the demo wizard closes, the handler unsubscribes and turns auto detection off
            // if no named person exists. It then switches to Description and queues deletion of
            // every Person2, Face2, FaceGroup2 and FaceGroupPerson2 entity in the local library.
            if (e.PropertyName == "IsShowDemoWizard")
            {
                if (!this.MainView.IsShowDemoWizard)
                {
                    (this.MainView as INotifyPropertyChanged).IfNotNullDo(mv => mv.PropertyChanged -= this.PropertyChanged_PropertyChanged);
                    if (this.NamedPersonCollectionView == null || this.NamedPersonCollectionView.IsEmpty)
                    {
                        FaceRecognitionController.Instance.IsDisableAutoDetection = true;
                    }

                    //Leave demo guide view
                    this.FaceItemViewMode = FaceItemViewMode.Description;

                    MediaLibraries.LocalLibrary.BeginInvoke(library =>
                    {
                        library.Entities.Person2.ToList().ForEach(item =>
                            library.Entities.Person2.DeleteObject(item));

                        library.Entities.Face2.ToList().ForEach(item =>
                            library.Entities.Face2.DeleteObject(item));

                        library.Entities.FaceGroup2.ToList().ForEach(item =>
                            library.Entities.FaceGroup2.DeleteObject(item));

                        library.Entities.FaceGroupPerson2.ToList().ForEach(item =>
                            library.Entities.FaceGroupPerson2.DeleteObject(item));
                    });
                }

                // ShowDemoView is reported on every IsShowDemoWizard change, both opening and
                // closing.
                this.ReportPropertyChanged("ShowDemoView");
            }
        }

        /// <summary>
        /// Saves the group sorting mode.
        /// </summary>
        /// <param name="context">The context.</param>
        private static void SaveCurrentFaceGroupSortingMode(object context)
        {
            // Does nothing for contexts that are not groups, null included.
            if (context is FacesGroupViewModel)
            {
                ((FacesGroupViewModel)context).SaveCurrentSortingMode();
            }
        }

        /// <summary>
        /// A null collection throws. Persons are generated from the new faces. In stack view only
        /// the key faces are updated; otherwise the person list is fetched once, guarded by
        /// isPersonListReceived.
        /// </summary>
        protected override void UpdateCollection(IEnumerable<FaceItemViewModel> collection)
        {
            if (collection == null)
            {
                throw new ArgumentNullException("collection");
            }

            base.UpdateCollection(collection);
            this.GeneratePersons(collection.OfType<FaceItemViewModel>());

            if (this.IsFaceStackView)
            {
                this.isPersonListReceived = true;
                UpdatePersonKeyFace();
            }
            else if (!this.isPersonListReceived)
            {
                this.isPersonListReceived = true;
                this.ReceivePersonList();
            }

            if (this.IsGroupDetailView && currentSelectedGroup != null)
            {
                // In group detail, each previously selected face whose FaceKey is in the new
                // collection is replaced by the new instance, and others are kept. With keys 10
                // and 11 selected and only 10 in the new collection, the result is the new 10 and
                // the old 11. ToDictionary throws if two matching items share a FaceKey.
                List<FaceItemViewModel> groupSelectedItems = (currentSelectedGroup.SelectedItems ?? new List<IUIMediaItem>()).OfType<FaceItemViewModel>().ToList();

                HashSet<long> groupSelectedItemFaceKeys = new HashSet<long>(groupSelectedItems.Select(item => item.FaceKey).Distinct());

                Dictionary<long, FaceItemViewModel> newSelectedItems = collection.Where(item => groupSelectedItemFaceKeys.Contains(item.FaceKey)).ToDictionary(item => item.FaceKey);

                currentSelectedGroup.SetSelectedItems(groupSelectedItems.Select(item =>
                {
                    FaceItemViewModel faceItemViewModel = null;
                    if (newSelectedItems.TryGetValue(item.FaceKey, out faceItemViewModel))
                    {
                        return faceItemViewModel;
                    }

                    return item;
                }).ToList());
            }
        }

        /// <summary>
        /// Receive person list
        /// </summary>
        private void ReceivePersonList()
        {
            // Returns without loading anything when the library is unavailable.
            if (!LibraryAdapter.IsLibraryAvailable)
            {
                return;
            }

            LibraryAdapter.BeginInvoke((mediaLibrary) =>
            {
                // Gets the key face ids of named persons with positive keys, in order, on the
                // library thread. FacesQuery then loads only those key faces.
                var result = (from person in mediaLibrary.Entities.Person2
                              where !string.IsNullOrEmpty(person.PersonName)
                              where person.PKPerson > 0
                              where person.FKKeyFace > 0
                              orderby person.FKKeyFace
                              select person.FKKeyFace).ToList();

                if (result.Any())
                {
                    var queryList = FacesQuery(mediaLibrary.Entities, false, result);

                    ObservableCollection<FaceItemViewModel> faceCollection = new ObservableCollection<FaceItemViewModel>();
                    foreach (var face in queryList)
                    {
                        // The view mode is read on the library thread when each face is built;
                        // photo modes set IsPhotoView.
                        if (this.FaceItemViewMode == FaceItemViewMode.FacePhotos || this.FaceItemViewMode == FaceItemViewMode.FacesGroupPhoto)
                        {
                            face.IsPhotoView = true;
                        }

                        faceCollection.Add(face);
                    }

                    // Persons are generated and the person collection reset on the UI thread,
                    // because the faces were built on the library thread.
                    this.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        this.GeneratePersons(faceCollection);
                        this.ResetFacePersonCollection();
                    }));
                }
            });
        }

        public override void BeginSetMarked(IEnumerable<IUIMediaItem> items, bool value)
        {
            // The callback refreshes IsCompleteSelectionMarked once the marking has finished.
            Action callback = () =>
            {
                this.ReportPropertyChanged("IsCompleteSelectionMarked");
            };
            base.BeginSetMarked(items, value, callback);
        }

        protected override void OnCoreSettingsValueChanged(PropertyChangedEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }

            base.OnCoreSettingsValueChanged(e);
            // When HideOfflineFiles changes, each person takes the new value and reports its face
            // change. Each group's persons are counted again on the library thread, and counts are
            // updated on the UI thread at Background priority.
            if (e.PropertyName == "HideOfflineFiles")
            {
                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    this.facePersonList.ForEach(person =>
                    {
                        person.HideOfflineFiles = this.HideOfflineFiles;
                        person.ReportFaceChanged();
                    });
                    foreach (var group in this.faceGroupList)
                    {
                        // Each queued library call captures its own group.
                        FacesGroupViewModel currentGroup = group;
                        this.LibraryAdapter.BeginInvoke(mediaLibrary =>
                        {
                            var personKeys = GetGroupPersons(mediaLibrary.Entities, currentGroup.GroupKey).ToArray();
                            this.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                                (Action)(() =>
                                {
                                    currentGroup.UpdatePersonCount(personKeys);
                                    UpdatePersonGroupFaceCount(currentGroup.GroupKey, personKeys);
                                }));
                        });
                    }
                }));
            }
        }

        /// <summary>
        /// Gets the group selected items.
        /// </summary>
        public override IEnumerable<IUIMediaItem> GroupSelectedItems
        {
            get
            {
                // Never returns null; when no group is selected, or the group has no selection,
                // EmptyItemsList is returned.
                if (CurrentSelectedGroup == null)
                {
                    return EmptyItemsList;
                }

                return CurrentSelectedGroup.SelectedItems ?? EmptyItemsList;
            }
        }

        /// <summary>
        /// Go to the correct Face View
        /// </summary>
        private void GoToCorrectView(bool isForceStackView = false)
        {
            this.IsHeaderVisible = true;
            this.ReportPropertyChanged("IsHeaderVisible");

            var groupItem = this.ItemContext as FacesGroupViewModel;
            // Group detail is built only when the context is a group, the stack view is not forced
            // and no previous mode is remembered. The library callback does no library work; it
            // only goes through the library queue before returning to the dispatcher.
            if (!isForceStackView && groupItem != null && this.previousFaceItemViewMode == FaceItemViewMode.Undefined)
            {
                this.QueryStarted();
                LibraryAdapter.BeginInvoke(mediaLibrary =>
                {
                    this.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        this.CurrentSelectedGroup = groupItem;
                        this.BuildGroupDetailCollectionView(groupItem.GroupKey, groupItem.GroupingMode);
                        this.QueryFinished();
                        this.SaveAsLastView();
                    }));
                });
            }
            else
            {
                // In every other case the stack view is shown through SetViewMode.
                this.SetViewMode();
            }

            this.ReportPropertyChanged("IsZoomVisible");
        }

        /// <summary>
        /// Sets the view mode.
        /// </summary>
        private void SetViewMode()
        {
	        // QueryStarted is called before the queued work, and QueryFinished after the stack
	        // view is built on the UI thread.
	        QueryStarted();
            var hasNameFaces = false;
            LibraryAdapter.BeginInvoke(library =>
            {
                hasNameFaces = library.Entities.Face2.Any(item => item.SrcType == (int)FaceSrcType.Register);
                this.Dispatcher.BeginInvoke((Action)(() =>
                {
                    this.GoToFaceStackView();
                    this.QueryFinished();
                }));
            });
        }

        /// <summary>
        /// Occurs when the query is finished
        /// </summary>
        protected override void OnQueryFinished()
        {
            // After each finished query in stack view, the description view is shown.
            base.OnQueryFinished();
            if (IsFaceStackView)
            {
                this.GoToFaceDescriptionView();
            }
        }

        /// <summary>
        /// Go to Face Stack View
        /// </summary>
        private void GoToFaceStackView()
        {
            // Clearing isFirstStackView means the first-visit branch in OnItemContextChanged does
            // not run again. The stack is built before the key faces are updated.
            this.isFirstStackView = false;
            this.BuildFaceStackCollectionView();
            this.UpdatePersonKeyFace();
            this.ReportPropertyChanged("Title");
        }
    }
}
