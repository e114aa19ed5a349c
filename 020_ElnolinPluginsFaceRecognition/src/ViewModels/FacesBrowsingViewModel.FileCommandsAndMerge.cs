/*
 * Supplies the face browser's file commands (permanent delete, rename, tag, print, place) and the
 * logic that moves faces between persons. Each command property builds a new GenericCommand on
 * every read, checking the current SelectedFaceItems and their offline state, and several hand off
 * to MainView or to an IMediaInfoViewModel taken from the composition container. Merge either
 * merges an unnamed person's faces into a target person in one call, or confirms each selected
 * face one at a time. OverrideFaceItem reads the target person from the media library, then on the
 * dispatcher takes the affected faces out of StackCollection, updates and regroups them, re-adds
 * them with the key face first, and refreshes counts and the detail view. Dispose disposes and
 * clears the group and person collections.
 */
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Library;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;
using Elnolin.Plugins.FaceRecognition.Helpers;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Features.LastView;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Data.Entity;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using FaceState = Ellemex.Framework.MediaLibrary.FaceState;

namespace Elnolin.Plugins.FaceRecognition.ViewModels
{
    public partial class FacesBrowsingViewModel : FacesBrowsingViewModelBase, IQuickSlideshowPlayer,
        ISendMailer, IEditImageItemsProvider, ILastViewSupport
    {
        private static double sizeFactor = double.NaN;

        public System.Windows.Input.ICommand PermanentDeleteItemCommand
        {
            get
            {
                // A new command is built on every read of the property, so CanExecute always looks
                // at the selection as it is at that moment.
                return new GenericCommand
                {
                    CanExecuteCallback = e =>
                    {
                        // Returns false while RecycleBin.IsRecycling is set, so no permanent
                        // delete can start during recycling.
                        if (RecycleBin.IsRecycling)
                        {
                            return false;
                        }

                        var lst = SelectedFaceItems;
                        if (lst.IsNullOrEmpty())
                        {
                            return false;
                        }

                        // One offline file anywhere in the selection disables the command; for
                        // example, three selected items with one offline gives false.
                        return !lst.Any(item => item.IsFileOffline);
                    },
                    ExecuteCallback = e =>
                    {
                        // The selection is read again here and an empty one returns at once, since
                        // it can change between CanExecute and Execute.
                        var lst = SelectedFaceItems;
                        if (lst.IsNullOrEmpty())
                        {
                            return;
                        }

                        DeleteHelperBase.Instance.DeleteItems(lst, false);
                    }
                };
            }
        }

        public System.Windows.Input.ICommand RenameItemCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = e =>
                    {
                        var lst = SelectedFaceItems;
                        if (lst.IsNullOrEmpty())
                        {
                            return false;
                        }

                        // Only One
                        if (lst.Skip(1).Any())
                        {
                            return false;
                        }

                        // Not offline
                        return !lst.Any(item => item.IsFileOffline);
                    },
                    ExecuteCallback = e =>
                    {
                        var mediaInfoViewModel = CompositionHelper.Default.Container.GetExportedValue<IMediaInfoViewModel>();
                        // The rename is handed to the shared IMediaInfoViewModel; when the
                        // container yields null, an error is traced and nothing is renamed.
                        if (mediaInfoViewModel == null)
                        {
                            System.Diagnostics.Trace.TraceError("Can't get MediaInfoViewModel");
                            return;
                        }

                        var item = SelectedFaceItems.FirstOrDefault();
                        // The handed-off command's own CanExecute is checked before Execute, so
                        // its rules apply on top of this command's checks.
                        if (mediaInfoViewModel.RenameItemCommand.CanExecute(item))
                        {
                            mediaInfoViewModel.RenameItemCommand.Execute(item);
                        }
                    }
                };
            }
        }

        public System.Windows.Input.ICommand AddTagCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = e =>
                    {
                        // Enabled whenever anything is selected; unlike rename and print, offline
                        // items do not disable it.
                        return !SelectedFaceItems.IsNullOrEmpty();
                    },
                    ExecuteCallback = e =>
                    {
                        // Passes the whole selection to the media info view model to start editing
                        // a tag name, resolving that view model only when the command runs.
                        CompositionHelper.Default.Container.GetExport<IMediaInfoViewModel>().Value.StartEditingTagName(SelectedFaceItems);
                    }
                };
            }
        }

        public System.Windows.Input.ICommand PrintItemCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = (parameter) =>
                    {
                        // Requires exactly one selected item that is in the media library and not
                        // offline; SelectedFaceItems is enumerated again for each check.
                        return !SelectedFaceItems.IsNullOrEmpty()
                            && SelectedFaceItems.Count() == 1
                            && SelectedFaceItems.First().IsMediaItemInLibrary()
                            && SelectedFaceItems.All(item => !item.IsFileOffline);
                    },
                    ExecuteCallback = (parameter) =>
                    {
                        SelectedFaceItems.First().PrintItem();
                    }
                };
            }
        }

        /// <summary>
        /// This command and the two after it are taken straight from MainView, so their enablement
        /// and behavior come from there.
        /// </summary>
        public System.Windows.Input.ICommand CreateVirtualAlbumCommand
        {
            get
            {
                return MainView.CreateImageAlbumCommand;
            }
        }

        public System.Windows.Input.ICommand ChangeDateAndTimeCommand
        {
            get
            {
                return MainView.ChangeDateAndTimeCommand;
            }
        }

        public System.Windows.Input.ICommand OpenFileDialogCommand
        {
            get
            {
                return MainView.OpenFileDialogCommand;
            }
        }

        public System.Windows.Input.ICommand AddPlaceCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = e =>
                    {
                        // Needs a licensed OSMServices and at least one online item, so, unlike
                        // rename, one offline item does not disable it while another selected item
                        // is online.
                        return OSMServices.Instance.IsLicenced && SelectedFaceItems.Any(item => !item.IsFileOffline);
                    },
                    ExecuteCallback = e =>
                    {
                        // GetExport returns a lazy export; the null check guards that wrapper
                        // before Value opens the world map tab.
                        var rightSidebarModel = CompositionHelper.Default.Container.GetExport<IRightSidebarViewModel>();
                        if (rightSidebarModel != null)
                        {
                            rightSidebarModel.Value.OpenSelectedTab(TabType.WorldMap);
                        }
                    }
                };
            }
        }

        private static double heightToWidthFactor = double.NaN;

        public static readonly System.Windows.DependencyProperty IsLimitedFunctionalityProperty = System.Windows.DependencyProperty.Register(
                    "IsLimitedFunctionality", typeof(System.Boolean), typeof(FacesBrowsingViewModel));

        /// <summary>
        /// Builds the items for image editing. In stack view these are the selected faces. In face
        /// or group detail view they are the whole detail collection when one face is selected,
        /// otherwise the selection. Null is returned when nothing is selected or no items result.
        /// </summary>
        System.Collections.IEnumerable IEditImageItemsProvider.Items
        {
            get
            {
                if (SelectedFaceItems.IsNullOrEmpty())
                {
                    return null;
                }

                FaceItemViewModel currItem = null;
                IEnumerable<FaceItemViewModel> items = null;

                if (IsFaceStackView)
                {
                    items = SelectedFaceItems.OfType<FaceItemViewModel>();
                    currItem = items.FirstOrDefault();
                }
                else if (IsFaceDetailView || IsGroupDetailView)
                {
                    if (!DetailCollection.IsNullOrEmpty())
                    {
                        if (SelectedFaceItems.Count() == 1)
                        {
                            items = DetailCollectionView.OfType<FaceItemViewModel>();
                            var fileKey = SelectedFaceItems.OfType<FaceItemViewModel>().First().FileKey;
                            // The current item is matched by FileKey, so with one selected face
                            // the editor starts at that file's entry but can move through the
                            // whole detail view.
                            currItem = items.FirstOrDefault(item => item.FileKey == fileKey);
                        }
                        else
                        {
                            items = SelectedFaceItems.OfType<FaceItemViewModel>();
                            currItem = items.FirstOrDefault();
                        }

                    }
                }

                // Covers items left null by any other view mode or by an empty DetailCollection.
                if (items.IsNullOrEmpty())
                {
                    return null;
                }

                // Duplicates, as judged by FaceItemComparer, are dropped, then items are ordered
                // by PersonName and then FileName; for example, B/a.jpg, A/b.jpg, A/a.jpg become
                // A/a.jpg, A/b.jpg, B/a.jpg.
                items = items.Distinct(new FaceItemComparer()).OrderBy(item => item.PersonName).ThenBy(item => item.FileName);

                // Wrapping a fresh ObservableCollection in its default view gives the editor a
                // current position, and MoveCurrentTo sets it to the chosen item.
                ICollectionView viewSource = CollectionViewSource.GetDefaultView(new ObservableCollection<FaceItemViewModel>(items));
                viewSource.MoveCurrentTo(currItem);
                return viewSource;
            }
        }

        ImageEditMode IEditImageItemsProvider.ImageEditMode
        {
            get { return ImageEditMode.Normal; }
        }

        GroupDescription IEditImageItemsProvider.EffectiveGroupDescription
        {
            get { return null; }
        }

        /// <summary>
        /// The event is static, so subscribers hear group changes from every FacesBrowsingViewModel
        /// instance, with that instance as sender.
        /// </summary>
        public static event EventHandler<FacesGroupEventArgs> FacesGroupChanged;

        private void OnFacesGroupChange(FacesGroupEventArgs e)
        {
            // The handler is copied into a local before the null check, so an unsubscribe on
            // another thread between check and call cannot leave a null delegate to invoke.
            var handler = FacesGroupChanged; if (handler != null) handler(this, e);
        }

        protected override void Dispose(bool disposing)
        {
            // Base disposal runs first. Only explicit disposal then disposes every group and
            // person item and empties both collections. The person collection is skipped when null
            // or empty.
            base.Dispose(disposing);

            if (disposing)
            {
                //disposing faceGroupCollection
                foreach (var item in faceGroupCollection)
                {
                    item.Dispose();
                }

                faceGroupCollection.Clear();

                if (!facePersonCollection.IsNullOrEmpty())
                {
                    //disposing facePersonCollection
                    foreach (var item in facePersonCollection)
                    {
                        item.Dispose();
                    }

                    facePersonCollection.Clear();
                }
            }
        }

        public bool IsLimitedFunctionality
        {
            get
            {
                // Backed by IsLimitedFunctionalityProperty so it can be bound; the registration
                // gives no metadata, so the default is false.
                return (bool)GetValue(IsLimitedFunctionalityProperty);
            }
            set
            {
                SetValue(IsLimitedFunctionalityProperty, value);
            }
        }

        // It is implemented for the ILastViewSupport interface
        ILastView ILastViewSupport.LastView
        {
            get
            {
                // Stack and person modes return the shared "Image.Faces" last view. Detail modes
                // return a keyed "Image.FaceGroup" last view with Key set to CurrentGroupKey, or
                // null when that key is negative. Any other mode returns null.
                switch (FaceItemViewMode)
                {
                    case FaceItemViewMode.FaceStackView:
                    case FaceItemViewMode.FacePersonView:
                        return CompositionHelper.Default.Container.GetExportedValue<ILastView>("Image.Faces");
                    case FaceItemViewMode.FaceDetailView:
                    case FaceItemViewMode.GroupDetailView:
                        if (CurrentGroupKey < 0)
                        {
                            return null;
                        }

                        var res = CompositionHelper.Default.Container.GetExportedValue<IKeyedLastView>("Image.FaceGroup");
                        res.Key = CurrentGroupKey;
                        return res;
                }

                return null;
            }
        }

        public override bool IsBalloonWindowClosed
        {
            get
            {
                return base.IsBalloonWindowClosed;
            }
            set
            {
                // Only a real change updates the base value and raises the notification. Closing
                // also clears IsShowBalloonForImage, while reopening leaves that flag unchanged.
                if (base.IsBalloonWindowClosed != value)
                {
                    base.IsBalloonWindowClosed = value;
                    ReportPropertyChanged("IsBalloonWindowClosed");
                    if (value)
                    {
                        IsShowBalloonForImage = false;
                    }
                }
            }
        }

        private bool CanExecuteMergeCommand(object parameter)
        {
            if (parameter == null || SelectedFaceItems.IsNullOrEmpty())
            {
                return false;
            }

            // The parameter must be a boxed long. With -1 any selection enables the command. Any
            // other key needs at least one selected face of a different person; for example, faces
            // of persons 5 and 7 with key 5 give true, and only person 5 gives false.
            long personKey = (long)parameter;
            if (personKey == -1)
            {
                return !SelectedFaceItems.IsNullOrEmpty();
            }

            return SelectedFaceItems.OfType<FaceItemViewModel>().Any(item => item.PersonKey != personKey);
        }

        private void ExecuteMergeCommand(object parameter)
        {
            if (parameter != null)
            {
                long personKey = (long)parameter;

                FaceItemViewModel firstFace = SelectedFaceItems.FirstOrDefault() as FaceItemViewModel;
                if (firstFace == null)
                {
                    return;
                }

                // When the first selected face is unnamed, its person is merged into the target in
                // a single call. Only faces whose person differs from the first face's person are
                // listed.
                if (firstFace.FaceKind == FaceState.UnnamedFace)
                {
                    long firstItemPersonKey = firstFace.PersonKey;

                    // The casts require every selected item to be a FaceItemViewModel. For
                    // example, faces 10 and 11 of person 3 and face 12 of person 8, with face 10
                    // first, give keys [12].
                    List<long> keys = SelectedFaceItems.Where(item => ((FaceItemViewModel)item).PersonKey != firstItemPersonKey).Select(item => ((FaceItemViewModel)item).FaceKey).ToList();

                    FaceOperations.MergeUnnamedPersonToPerson(firstFace.PersonKey, personKey, keys);
                    return;
                }

                // Otherwise each selected face not already on the target person is confirmed one
                // at a time; the lazy Where is evaluated as the loop runs.
                IEnumerable<FaceItemViewModel> confirmedFaces = SelectedFaceItems.OfType<FaceItemViewModel>().Where(item => item.PersonKey != personKey);
                foreach (var sel in confirmedFaces)
                {
                    FaceOperations.ConfirmFace(sel.FaceKey, personKey);
                }
            }
        }

        /// <summary>
        /// Handles the message
        /// </summary>
        /// <param name="facesMetadata">Sorted  all faces from parameters</param>
        /// <param name="personKey">Person to override</param>
        public void OverrideFaceItem(IEnumerable<FaceChangedMetadata> facesMetadata, long personKey)
        {
            // The target person's key face and name are read on the calling thread. The collection
            // work is queued with BeginInvoke, so the method returns before anything changes.
            // Nothing happens when there is no media library or no person with personKey.
            MediaLibrariesField
                .GetMediaLibrary().OptionIf(ml => ml != null) // not in initializes
                .Iter(mediaLibrary =>
                {
                    Person2 person = mediaLibrary.Entities.Person2.FirstOrDefault(item => item.PKPerson == personKey);
                    if (person == null)
                    {
                        return;
                    }

                    long personKeyFaceKey = person.FKKeyFace;
                    string newPersonName = person.PersonName;

                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (StackCollection == null) // that means that the control hasn't been initialized yet
                        {
                            return;
                        }

                        // The target person's current entry is removed from facePersonList before
                        // the faces are regrouped.
                        var faceItem = facePersonList.FirstOrDefault(item => item.PersonKey == personKey);
                        if (faceItem != null)
                        {
                            this.facePersonList.Remove(faceItem);
                        }

                        var keyFaces = new List<FaceItemViewModel>();

                        // Get affected persons
                        var affectedPersonKeys = new List<long>();

                        // facesMetadata is enumerated only when the dispatcher runs this action.
                        // Each entry is matched by FaceKey against StackCollection and unmatched
                        // ones are skipped. Each matched face's previous person is recorded so its
                        // count is refreshed, then the face is taken out of the stack and given
                        // the new person name.
                        foreach (var face in facesMetadata)
                        {
                            var stackItem = StackCollection.Where(item => item.FaceKey == face.FaceKey).FirstOrDefault();

                            // Select a person key
                            if (stackItem != null)
                            {
                                if (!affectedPersonKeys.Contains(stackItem.PersonKey))
                                {
                                    affectedPersonKeys.Add(stackItem.PersonKey);
                                }

                                RemoveFromStackCollection(stackItem);
                                UpdateUnnamedFaceProperty(stackItem, face, newPersonName);
                                keyFaces.Add(stackItem);
                            }
                        }

                        // The StackCollection has been completely modifid, so we must to reinitiolaize the object Grouping
                        GeneratePersons(keyFaces);

                        // The face whose key equals the person's FKKeyFace is moved to the front
                        // so it is added to StackCollection first; for example, [f4, f9, f2] with
                        // key face f9 becomes [f9, f4, f2].
                        var keyFace = keyFaces.FirstOrDefault(item => item.FaceKey == personKeyFaceKey);

                        if (keyFace != null)
                        {
                            keyFaces.Remove(keyFace);
                            keyFaces.Insert(0, keyFace);
                        }

                        foreach (var face in keyFaces)
                        {
                            StackCollection.Add(face);

                            // Each re-added face's current PersonKey is recorded too, so both the
                            // previous and current persons appear once in the list passed to
                            // OnPersonFacesCountChanged.
                            if (!affectedPersonKeys.Contains(face.PersonKey))
                            {
                                affectedPersonKeys.Add(face.PersonKey);
                            }
                        }

                        OnPersonFacesCountChanged(affectedPersonKeys);
                        DirectUpdatePersonCollection();

                        //refresh face detail view
                        ResetFaceDetailView(personKey);
                    }));
                });
        }
    }
}
