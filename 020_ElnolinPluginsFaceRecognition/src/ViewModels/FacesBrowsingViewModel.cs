/*
 * Browses detected faces by person and by group, as a bindable view model over a stack (grid)
 * collection, a detail collection, a person list and group categories. Face and person change
 * notifications arrive through static events; each handler copies the event data it needs, then
 * posts the work to the dispatcher, where it resets the cache and patches the collections in place
 * instead of reloading them. Person names are read through the library adapter and applied back on
 * the dispatcher. The remaining members derive selection state, menu headers, thumbnail factors
 * and a lazily built list of named persons from that shared state.
 */
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.Threading;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;
using Ellemex.Medialib;
using Ellemex.UI.Library.Expression.ViewModels.Commands;
using Elnolin.Plugins.FaceRecognition.Factories;
using Elnolin.Plugins.FaceRecognition.Helpers;
using Elnolin.Plugins.FaceRecognition.Properties;
using Elnolin.Plugins.FaceRecognition.Resources;
using Elnolin.Plugins.FaceRecognition.ViewExtensions;
using Elnolin.Plugins.FaceRecognition.Utilities;
using Elnolin.Plugins.FaceRecognition.Views;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Features.CacheLocator;
using Elnolin.Sdk.Features.NameEdit;
using Elnolin.Sdk.Features.Renaming;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Elnolin.Sdk.Features.LastView;
using SdkStrings = Elnolin.Sdk.Resources.Strings;

namespace Elnolin.Plugins.FaceRecognition.ViewModels
{
    [Export]
    [ExportViewModel("MainViewMode.FaceBrowsing")]
    [ExportViewModel("FaceRecognitionPlugin.FacesBrowsingViewModel")]
    public partial class FacesBrowsingViewModel : FacesBrowsingViewModelBase, IQuickSlideshowPlayer, ISendMailer, IEditImageItemsProvider, ILastViewSupport
    {
        public const string ContractName = "FaceRecognitionPlugin.FacesBrowsingViewModel";

        /// <summary>
        /// Above this many changed detail items, a confirm update refreshes the whole detail view
        /// instead of raising one notification per item; for example, 25 confirmed faces cause one
        /// Refresh, while 3 cause three removing events plus one Replace.
        /// </summary>
        private const int MassItemsCount = 20;

        private FaceItemViewMode previousFaceItemViewMode;

        private DispatcherTimer deactivatedTimer;

        private DispatcherTimer faceCountUpdateTimer;

        private bool isPersonListReceived;

        /// <summary>
        /// Marked volatile so a write made on one thread is seen by reads on other threads without
        /// a lock.
        /// </summary>
        private volatile bool isLoadGroupCalledOnce;

        private HashSet<long> allRemovedFileKeys;

        private Dictionary<long, IEnumerable<long>> changedGroupPersons = new Dictionary<long, IEnumerable<long>>();

        #region Constructor and Destructor

        public FacesBrowsingViewModel()
        {
            // These are static events, so their publishers keep a reference to this instance for
            // as long as the handlers stay subscribed.
            FaceOperations.PersonChanged += FaceOperations_PersonChanged;
            FaceOperations.FaceChanged += FaceOperations_FaceChanged;

            FacesPersonViewModel.PersonChanged += this.FacesPersonViewModel_PersonChanged;

            FacesGroupViewModel.GroupChanged += FacesGroupViewModel_GroupChanged;
            FaceItemViewModel.FaceChanged += FaceItemViewModel_FaceChanged;

            Settings.Default.PropertyChanged += Default_PropertyChanged;

            // The "new group" tile runs this view model's command, so creating a group from the
            // tile goes through the same path as the other group actions.
            this.NewFaceGroupViewModel.CreateNewGroupCommand = this.CreateNewGroupCommand;

            // The stored thumbnail size is cast to int, so any fractional part is dropped.
            base.ThumbnailSize = (int)FaceViewHelper.Instance.Settings
                    .GetThumbnailSize("Plugin.ImageVideoFaceView");

            // Created disabled: the timer does nothing until it is enabled or started. Its
            // interval comes from the cache delay setting, read once at construction, so later
            // changes to that setting do not affect this instance.
            this.deactivatedTimer = new DispatcherTimer(TimeSpan.FromSeconds(Settings.Default.DelaySecondsForCutDownCache),
                DispatcherPriority.Background,
                Deactivated_Tick, this.Dispatcher)
            {
                IsEnabled = false
            };

            // Ticks once a second once enabled. It is bound to the dispatcher of the thread
            // running the constructor, whereas the deactivation timer uses this object's
            // Dispatcher.
            this.faceCountUpdateTimer = new DispatcherTimer(TimeSpan.FromSeconds(1), DispatcherPriority.Background,
                faceCountUpdateTimer_Tick, Dispatcher.CurrentDispatcher)
            {
                IsEnabled = false
            };
        }

        /// <summary>
        /// IsFaceDetectionDisabled is derived from the auto-detection setting, so a change to that
        /// setting has to be forwarded as a change of the bound property or the view keeps the old
        /// value.
        /// </summary>
        void Default_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Settings.IsDisableAutoDetection))
                this.ReportPropertyChanged(nameof(IsFaceDetectionDisabled));
        }
        #endregion

        #region Bindable Properties
        private readonly ObservableCollection<FacesGroupCategory> faceGroupCollection = new ObservableCollection<FacesGroupCategory>(); // 1st Group categories Collection (include Unnamed category)
        public IList<FacesGroupCategory> FaceGroupCollection => this.faceGroupCollection;

        private List<FacesGroupViewModel> faceGroupList = new List<FacesGroupViewModel>(); // 2nd Group instances Collection

        /// <summary>
        /// A new list is built on every read. The new-group tile is always the last entry. In group
        /// detail view with a group as context, the category whose key matches that group is left
        /// out, so the current group cannot be offered as its own target.
        /// </summary>
        public IEnumerable<object> CurrentFaceGroupCollection
        {
            get
            {
                var result = new List<object>();
                if (IsGroupDetailView)
                {
                    var groupItem = this.ItemContext as FacesGroupViewModel;
                    if (groupItem != null)
                    {
                        var filteredCollection = this.faceGroupCollection.Where(item => item.GroupKey != groupItem.GroupKey);
                        result.AddRange(filteredCollection);
                        result.Add(this.newFaceGroupViewModel);
                        return result;
                    }
                }

                result.AddRange(this.faceGroupCollection);
                result.Add(this.newFaceGroupViewModel);

                return result;
            }
        }

        private List<FacesPersonViewModel> facePersonList = new List<FacesPersonViewModel>();

        /// <summary>
        /// Starts with an empty handler so the event can be raised without a null check.
        /// </summary>
        public event EventHandler GroupsLoaded = (o, e) => { };

        private bool isFirstStackView = true;

        private NewGroupViewModel newFaceGroupViewModel = new NewGroupViewModel();

        public NewGroupViewModel NewFaceGroupViewModel => this.newFaceGroupViewModel;

        #endregion

        #region Person Group & Person Collection

        /// <summary>
        /// Cache for FacePersonCollection; it stays null until the first read, and the list is
        /// rebuilt only after this field is set back to null.
        /// </summary>
        private List<FacesPersonItem> facePersonCollection = null;
        public IEnumerable<FacesPersonItem> FacePersonCollection
        {
            // Keeps only named persons, wraps each in a FacesPersonItem and sorts the result by
            // name. Unnamed entries from the person list never appear here.
            get
            {
                if (facePersonCollection == null)
                {
                    facePersonCollection = this.facePersonList.Where(person => person.PersonKind == FacePersonGroupingKind.NamedPerson)
                        .Select(person => new FacesPersonItem(person)).OrderBy(person => person.PersonName).ToList();
                }

                return this.facePersonCollection;
            }
        }

        [PropertyDependency("InternalSelectedItems")]
        public string SelectedPersonName
        {
            // Takes the name of the first selected face. If nothing is selected, or that face has
            // no name, it falls back to the first detail item's name; otherwise it returns an
            // empty string, never null.
            get
            {
                string name = this.SelectedFaceItems.IsNullOrEmpty() ? "" : this.SelectedFaceItems.OfType<FaceItemViewModel>().First().PersonName;
                if (string.IsNullOrEmpty(name))
                {
                    name = this.DetailCollection.IsNullOrEmpty() ? "" : this.DetailCollection.First().PersonName;
                }

                return name;
            }
        }

        #endregion

        #region Marked and Context Menu Item
        [PropertyDependency("InternalSelectedItems")]
        public bool IsCompleteSelectionMarked
        {
            // True only when there is at least one item and every item is marked. A null or empty
            // set gives false, so an empty selection never counts as fully marked.
            get
            {
                if (ToggleMarkedItems.IsNullOrEmpty())
                {
                    return false;
                }
                return !ToggleMarkedItems.Any((FaceItemViewModel s) => !s.IsMarked);
            }
        }

        [PropertyDependency("InternalSelectedItems")]
        public string IsThisPerson
        {
            get
            {
                // Joins the "not this person" label and the selected name with a single space,
                // using the current culture. When no name is found, the result ends with that
                // trailing space.
                string isThisPersonString =
                    string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0} {1}", Strings.IDS_PLUGIN_FACES_NOTPERSONFACE, this.SelectedPersonName);
                return isThisPersonString;
            }
        }

        [PropertyDependency("SelectedItems")]
        public bool IsThereSelectedPerson
        {
            // Outside face detail view, any selection counts. In detail view an empty collection
            // gives false; otherwise the result is true when every detail face has a name, or when
            // something is selected.
            get
            {
                if (!this.IsFaceDetailView) // Item have been Marked in - | -
                {
                    return this.SelectedItems.Any();
                }

                if (this.DetailCollection.IsNullOrEmpty())
                {
                    return false;
                }

                return !this.DetailCollection.Any((FaceItemViewModel item) => string.IsNullOrEmpty(item.PersonName)) || this.SelectedItems.Any();
            }
        }

        private IEnumerable<FaceItemViewModel> ToggleMarkedItems
        {
            // Returns null rather than an empty sequence when nothing is selected, which callers
            // such as IsCompleteSelectionMarked treat as "no items". In stack view the stack's own
            // selection is used in place of the general selection.
            get
            {
                if (this.SelectedFaceItems.IsNullOrEmpty())
                {
                    return null;
                }

                if (this.IsFaceStackView)
                {
                    return this.FaceStackSelectedItems;
                }

                return this.SelectedFaceItems.OfType<FaceItemViewModel>();
            }
        }
        #endregion

        #region Header Widget
        /// <summary>
        /// header view widget status
        /// </summary>
        public bool IsHeaderVisible { get; set; }
        #endregion

        #region Selected Group
        private FacesGroupViewModel currentSelectedGroup = null;

        public FacesGroupViewModel CurrentSelectedGroup
        {
            get { return this.currentSelectedGroup; }
            // Change notification is raised only when the reference actually changes, but the
            // analytics event is tracked on every non-null assignment, including re-assigning the
            // same group.
            set
            {
                if (value != this.currentSelectedGroup)
                {
                    this.currentSelectedGroup = value;
                    ReportPropertyChanged("CurrentSelectedGroup");
                }

                if (value != null)
                {
                    GAnalyticsHelper.TrackEvent("Group View", "General", "Manage Photo", "Browsing photos in Group");
                }
            }
        }
        #endregion

        #region Thumbnail Size
        public static double ThumbnailSizeFactor
        {
            // The setting is read once per process while the cached value is NaN, then reused.
            // Values outside 0 to 1 become 1: a setting of 1.5 gives 1, and 0.8 is kept.
            get
            {
                if (Double.IsNaN(sizeFactor))
                {
                    sizeFactor = Settings.Default.ThumbnailSizeFactor;
                    if (sizeFactor < 0 || sizeFactor > 1)
                    {
                        sizeFactor = 1;
                    }
                }

                return sizeFactor;
            }
        }

        public static double ThumbnailHeightToWidthFactor
        {
            get
            {
                // Same lazy read as ThumbnailSizeFactor, but only negative values are replaced by
                // 1; values above 1 are kept, so thumbnails may be taller than they are wide.
                if (Double.IsNaN(heightToWidthFactor))
                {
                    heightToWidthFactor = Settings.Default.ThumbnailHeightToWidthFactor;
                    if (heightToWidthFactor < 0)
                    {
                        heightToWidthFactor = 1;
                    }
                }

                return heightToWidthFactor;
            }
        }

        /// <summary>
        /// Product of the two cached factors; for example, 0.8 × 1.25 gives 1.0.
        /// </summary>
        public static double MixedFactor => (ThumbnailSizeFactor * ThumbnailHeightToWidthFactor);

        #endregion

        #region Resource strings for text labels
        [PropertyDependency("IsSingleSelection")]
        public string RenameFileMenuHeader => this.IsSingleSelection ? SdkStrings.IDS_RENAME_FILE : SdkStrings.IDS_RENAME_FILES;

        [PropertyDependency("IsSingleGroupSelection")]
        public string DeletePersonsMenuHeader => this.IsSingleGroupSelection ? Strings.IDS_PLUGIN_FACES_DELETE_PERSON : Strings.IDS_PLUGIN_FACES_DELETE_PERSONS;

        [PropertyDependency("IsSingleGroupSelection")]
        public string AddToGroupMenuHeader => this.IsSingleGroupSelection ? Strings.IDS_PLUGIN_FACES_ADDTO_GROUP : Strings.IDS_PLUGIN_FACES_ADDTO_GROUP_MANY;

        [PropertyDependency("IsSingleSelection")]
        public string ViewImageHeader => this.IsSingleSelection ? SdkStrings.IDS_VIEW_PHOTO : SdkStrings.IDS_VIEW_PHOTOS;
        #endregion

        #region Large or Small Name Input
        /// <summary>
        /// ShowSmallLink and ShowLargeLink are exact complements, so exactly one of the two
        /// name-input links is shown.
        /// </summary>
        [PropertyDependency("HasUnnamedPerson")]
        public bool ShowSmallLink => this.NamedPersonCollectionView != null && !this.NamedPersonCollectionView.SourceCollection.IsNullOrEmpty();

        [PropertyDependency("HasUnnamedPerson")]
        public bool ShowLargeLink => this.NamedPersonCollectionView == null || this.NamedPersonCollectionView.SourceCollection.IsNullOrEmpty();

        #endregion

        public event EventHandler<EventArgs> RenamingPerson;

        public event EventHandler<DetailCollectionItemRemovingEventArgs> DetailCollectionItemRemoving;

        private void ReportDetailCollectionItemRemoving(DetailCollectionItemRemovingEventArgs args)
        {
            // The delegate is copied to a local first so that a handler removed between the null
            // check and the call cannot make the call fail. Handlers receive a null sender.
            EventHandler<DetailCollectionItemRemovingEventArgs> temp = DetailCollectionItemRemoving;
            if (temp != null)
            {
                temp(null, args);
            }
        }

        #region WatchFolder Notify
        private void MediaLibraryAdapter_DeviceChanged(object sender, MediaLibraryDeviceChangedEventArgs e)
        {
            // The forced query is queued, but IsForceUpdated is set right away, so it is already
            // true before the queued query runs.
            this.Dispatcher.BeginInvoke(new Action(() => this.BeginUpdateQuery(UpdateQueryMode.Force)));
            this.IsForceUpdated = true;
        }

        #endregion

        #region FaceOperations_FaceChanged
        private void FaceOperations_FaceChanged(object sender, FaceDataChangedEventArgs e)
        {
            var changedType = e.ChangedType;
            // The face data is copied into plain metadata objects on the raising thread, so the
            // queued dispatcher work never reads the event arguments later.
            var facesMetadata = e.Faces.Select(face => new FaceChangedMetadata
            {
                FaceKey = face.PKFace,
                PersonKey = face.FKPerson,
                FileKey = face.FKFile,
                FaceKind = face.State,
                FaceGuid = face.Guid,
                MatchedFaceKey = face.FKMatchingFace,
                MatchingScore = face.MatchingScore
            }).ToList();

            var oldPersonList = new List<long>();
            if (!e.PersonChangedFaces.IsNullOrEmpty())
            {
                // Keys of the persons these faces belonged to before the change; they are added to
                // the count update so the people who lost faces are recounted too.
                oldPersonList = e.PersonChangedFaces.Select(item => item.Key).ToList();
            }

            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.ResetCache();
                //两端发起者页面同时局部刷新
                FaceOperations_FaceChanged(changedType, facesMetadata);
                // Recounts every affected person once: for faces moved from person 5 to person 7,
                // the new keys give 7, the old keys give 5, and Distinct leaves [7, 5].
                this.UpdatePersonGroupFaceCount(-1, facesMetadata.Select(face => face.PersonKey).Concat(oldPersonList).Distinct().ToList());

                // Only a modification seen while this view is active and showing descriptions
                // triggers a view switch; other change types leave the current view alone.
                if (changedType == FaceDataChangedType.FaceModified && this.FaceItemViewMode == FaceItemViewMode.Description
                    && this.IsActive)
                {
                    SwitchToCorrectView();
                }
            }));
        }

        private bool UpdateFaceProperties(FaceItemViewModel oldFace, FaceChangedMetadata faceMetadata)
        {
            // Returns false and changes nothing when either argument is null or the keys differ,
            // so a mismatched pair is never overwritten.
            if (oldFace == null || faceMetadata == null || oldFace.FaceKey != faceMetadata.FaceKey)
            {
                return false;
            }

            // Computed before the fields are overwritten; after the assignments the old kind is
            // lost and the transition could no longer be detected. It is true only when the kind
            // actually changes into ConfirmedUnnamedFace.
            var isUpdateUnnamedToConfirmed = oldFace.FaceKind != faceMetadata.FaceKind && faceMetadata.FaceKind == FaceState.ConfirmedUnnamedFace;
            oldFace.PersonKey = faceMetadata.PersonKey;
            oldFace.FaceKind = faceMetadata.FaceKind;
            oldFace.FaceGuid = faceMetadata.FaceGuid;
            oldFace.MatchedFaceKey = faceMetadata.MatchedFaceKey;
            oldFace.MatchingScore = faceMetadata.MatchingScore;

            // A key of zero or less is treated as no person, so no person entry is updated. A key
            // not found in the person list is also skipped.
            if (oldFace.PersonKey > 0)
            {
                var newPerson = this.facePersonList.FirstOrDefault(person => person.PersonKey == oldFace.PersonKey);
                if (newPerson != null)
                {
                    newPerson.UpdateFace(oldFace);
                }
            }

            return isUpdateUnnamedToConfirmed;
        }

        private void FaceOperations_FaceChanged(FaceDataChangedType type, IEnumerable<FaceChangedMetadata> facesMetadata)
        {

            // An empty batch does nothing, so no view switch happens for it.
            if (facesMetadata.IsNullOrEmpty())
            {
                return;
            }

            switch (type)
            {
                case FaceDataChangedType.FaceReset:
                case FaceDataChangedType.FaceDeleted:
                    {
                        // The faces are removed from both the stack and the detail collection by
                        // key before the view switch, so the description view is built without
                        // them.
                        var removingFaceKeys = facesMetadata.Select(item => item.FaceKey).ToList();
                        this.RemoveFaceFromCollection(removingFaceKeys);
                        this.RemoveFaceFromDetailCollection(removingFaceKeys);
                        this.GoToFaceDescriptionView();
                    }

                    break;
                case FaceDataChangedType.FaceModified: // In AppDataTranslation or Reload 
                    this.UpdateFaces(facesMetadata);
                    this.GoToFaceDescriptionView();
                    break;
                case FaceDataChangedType.UnnamedFaceNamed:
                    this.ProcessUnamedFaceNamed(facesMetadata);

                    break;
                case FaceDataChangedType.FaceConfirmed:
                    // Only faces present in the stack are considered. Of those, only faces whose
                    // kind just became ConfirmedUnnamedFace, and that also exist in the detail
                    // collection, are collected for the detail refresh.
                    if (StackCollection != null)
                    {
                        var toBeUpdateFaces = new List<FaceItemViewModel>();
                        bool oldIsConfirmedFace = false;
                        foreach (var face in facesMetadata)
                        {
                            var gridItem = StackCollection.Where(item => item.FaceKey == face.FaceKey).FirstOrDefault();
                            if (gridItem != null)
                            {
                                oldIsConfirmedFace = this.UpdateFaceProperties(gridItem, face);
                                if (oldIsConfirmedFace)
                                {
                                    if (this.DetailCollection != null)
                                    {
                                        var detailItem = this.DetailCollection.FirstOrDefault(item => item.FaceKey == face.FaceKey);
                                        if (detailItem != null && oldIsConfirmedFace)
                                        {
                                            toBeUpdateFaces.Add(detailItem);
                                        }
                                    }
                                }
                            }
                        }

                        if (toBeUpdateFaces.Count() > MassItemsCount)
                        {
                            if (this.DetailCollectionView != null)
                            {
                                this.DetailCollectionView.Refresh();
                            }
                        }
                        else
                        {
                            foreach (var item in toBeUpdateFaces)
                            {
                                this.ReportDetailCollectionItemRemoving(new DetailCollectionItemRemovingEventArgs
                                {
                                    RemovingItem = item
                                });
                            }

                            if (this.DetailCollection != null)
                            {
                                // A single Replace notification carries the whole batch, with the
                                // same items as both the new and the old items, so bound views
                                // redraw them without the collection changing.
                                this.DetailCollection.ReportCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, toBeUpdateFaces, toBeUpdateFaces));
                            }
                        }
                    }

                    break;
            }
        }

        private void ProcessUnamedFaceNamed(IEnumerable<FaceChangedMetadata> facesMetadata)
        {
            if (facesMetadata.IsNullOrEmpty())
            {
                return;
            }

            // The whole batch is assumed to belong to one person: only the first face's person key
            // is used to look up the new name.
            var personKey = facesMetadata.First().PersonKey;

            // The person record is read through the library adapter, then the UI collections are
            // updated back on the dispatcher. If the person no longer exists, or is not in the
            // local list, nothing is updated.
            LibraryAdapter.BeginInvoke(new Action<MediaLibrary>(mediaLibrary =>
            {
                var personData = mediaLibrary.GetPerson(personKey);
                if (personData == null)
                {
                    return;
                }

                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    var person = this.facePersonList.FirstOrDefault(info => info.PersonKey == personKey);
                    if (person != null)
                    {
                        person.UpdateName(personData.PersonName);
                        if (this.StackCollection == null)
                        {
                            return;
                        }

                        // Matches each named face against every stack item by key, then updates
                        // the matching detail item too, so grid and detail show the same name and
                        // kind.
                        foreach (var faceMetaData in facesMetadata)
                        {
                            foreach (var groupItem in this.StackCollection)
                            {
                                if (groupItem.FaceKey == faceMetaData.FaceKey)
                                {
                                    UpdateUnnamedFaceProperty(groupItem, faceMetaData, person.PersonName);

                                    var detailItem = DetailCollection?.FirstOrDefault(item => item.FaceKey == faceMetaData.FaceKey);
                                    if (detailItem != null)
                                    {
                                        UpdateUnnamedFaceProperty(detailItem, faceMetaData, person.PersonName);
                                    }
                                }
                            }
                        }
                    }
                }));
            }));
        }

        /// <summary>
        /// Only kind, name and guid are copied; the person key, matching face and score are left as
        /// they were.
        /// </summary>
        private static void UpdateUnnamedFaceProperty(FaceItemViewModel oldFace, FaceChangedMetadata faceMetaData, string newPersonName)
        {
            oldFace.FaceKind = faceMetaData.FaceKind;
            oldFace.PersonName = newPersonName;
            oldFace.FaceGuid = faceMetaData.FaceGuid;
        }

        #endregion

        #region FaceOperations_PersonChanged
        private void FaceOperations_PersonChanged(object sender, PersonDataChangedEventArgs e)
        {
            // The person fields are copied before marshaling, so the queued work does not read the
            // event arguments later.
            var changedType = e.ChangedType;
            var personKey = e.Person.PKPerson;
            var personKeyFaceKey = e.Person.FKKeyFace;
            var personName = e.Person.PersonName;
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.ResetCache();
                FaceOperations_PersonChanged(changedType, personKey, personKeyFaceKey, personName);
            }));
        }

        private void FaceOperations_PersonChanged(FaceDataChangedType type, long personKey, long personKeyFaceKey, string personName)
        {
            switch (type)
            {
                case FaceDataChangedType.PersonAdded:
                    {
                        this.UpdatePersonCollection();
                    }
                    break;
                case FaceDataChangedType.PersonDeleted:
                    {
                        // The person list is refreshed only when the stack had items; otherwise,
                        // person removal and group recounts below still happen.
                        if (!this.StackCollection.IsNullOrEmpty())
                        {
                            var removingFaceKeys = this.StackCollection.Where(item => item.PKPerson == personKey).Select(item => item.FaceKey).ToList();
                            this.RemoveFaceFromCollection(removingFaceKeys);

                            this.UpdatePersonCollection();
                        }

                        if (!this.DetailCollection.IsNullOrEmpty())
                        {
                            var removingFaceKeys = this.DetailCollection.Where(item => item.PKPerson == personKey).Select(item => item.FaceKey).ToList();
                            this.RemoveFaceFromDetailCollection(removingFaceKeys);
                        }

                        var personItemRemoving = facePersonList.Where(person => person.PersonKey == personKey).FirstOrDefault();
                        if (personItemRemoving != null)
                        {
                            this.facePersonList.Remove(personItemRemoving);
                        }

                        // Every group is recounted, because the deleted person may have belonged
                        // to any of them.
                        foreach (var group in this.faceGroupList)
                        {
                            this.UpdateGroupPersonCount(group.GroupKey);
                        }

                        this.GoToFaceDescriptionView();
                    }

                    break;
                case FaceDataChangedType.PersonModified:
                    {
                        // Normalize to UnnamedPerson
                        if (personKeyFaceKey < 0 && personKey > 0)
                        {
                            // A negative key-face key on an existing person marks the person as
                            // reverted to unnamed. If the person is in the local list, it is
                            // removed, the list is refreshed and the switch ends here; if not,
                            // nothing further happens, and the stack branch is not tried.
                            var removingPersonItem = this.facePersonList.Where(info => info.PersonKey == personKey).FirstOrDefault();
                            if (removingPersonItem != null)
                            {
                                this.facePersonList.Remove(removingPersonItem);
                                this.UpdatePersonCollection();
                                break;
                            }
                        }
                        else if (!this.StackCollection.IsNullOrEmpty()) // Input Name in People cluster view
                        {
                            // Each stack face of this person gets the new key-face key on both the
                            // face and its person object, so the person tile shows the new key
                            // face.
                            foreach (var faceItem in this.StackCollection.OfType<FaceItemViewModel>().Where(face => face.PKPerson == personKey))
                            {
                                faceItem.PersonKeyFace = personKeyFaceKey;
                                faceItem.Person.PersonKeyFaceKey = personKeyFaceKey;
                            }

                            var personItem = this.PersonCollection?.FirstOrDefault(person => person.PersonKeyFaceKey == personKeyFaceKey);

                            if (personItem != null)
                            {
                                personItem.ReportPropertyChanged("KeyItem");
                            }
                        }
                    }

                    break;
                case FaceDataChangedType.PersonRenamed:
                    {
                        if (!this.StackCollection.IsNullOrEmpty() && this.PersonCollection != null)
                        {
                            // The person entry is found by key-face key, not person key. Faces are
                            // updated only when the name actually differs, which avoids redundant
                            // change notifications.
                            var personItem = this.PersonCollection?.FirstOrDefault(person => person.PersonKeyFaceKey == personKeyFaceKey);

                            if (personItem != null && personItem.PersonName != personName)
                            {
                                // The sequence is snapshotted with ToList before the names are
                                // changed, so setting the names cannot disturb the enumeration.
                                foreach (var faceItem in this.StackCollection.OfType<FaceItemViewModel>().Where(face => face.PersonKeyFaceKey == personKeyFaceKey).ToList())
                                {
                                    faceItem.PersonName = personName;
                                    faceItem.Person.SetPersonName(personName);
                                }

                                personItem.ReportPropertyChanged("PersonName");
                            }
                        }
                    }

                    break;
                case FaceDataChangedType.PersonMerged:
                    // The detail view for the surviving person is reset before the person list is
                    // rebuilt, so it does not keep showing faces from before the merge.
                    this.ResetFaceDetailView(personKey);
                    this.UpdatePersonCollection();

                    break;
            }
        }
        #endregion

        private void UpdatePersonCollection()
        {
            // Skipped entirely while the stack view is being built; the request is dropped, not
            // queued for later.
            if (IsBuildingFaceStackView)
                return;
            // Queued on the dispatcher instead of run inline: the direct update runs first, then
            // the cached person collection is reset so it is rebuilt from the updated data.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.DirectUpdatePersonCollection();

                this.ResetFacePersonCollection();
            }));
        }
    }
}
