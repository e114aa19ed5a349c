using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Library;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.Dialogs;
using Elnolin.Sdk.ViewModels;
using Strings = Elnolin.Resources.Strings;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// The user's place groups (face groups of the places' group type whose places are their
    /// members): their sidebar entries, and creating, filling, renaming and deleting them. The
    /// photos-and-videos places (this class itself) are exported for the sidebar's place groups
    /// (PlaceGroupItemsProvider), as the photo and video places are.
    /// </summary>
    [Export]
    public partial class ImageVideoPlacesViewModel
    {
        private readonly ObservableCollection<SidebarItem> sidebarItems = new ObservableCollection<SidebarItem>();

        public ImageVideoPlacesViewModel()
        {
            // The sidebar shows the place groups before the places screen is first opened.
            if (LibraryAdapter != null)
            {
                Load();
            }
        }

        /// <summary>
        /// The sidebar entries of the place groups, sorted by name.
        /// </summary>
        public ObservableCollection<SidebarItem> SidebarItems
        {
            get { return sidebarItems; }
        }

        /// <summary>
        /// Adds the selected places to the group whose key is the parameter (without a key it only
        /// tells whether places are selected).
        /// </summary>
        public ICommand AddToPlaceGroupCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = parameter => SelectedGroups != null && SelectedGroups.Any(),
                    ExecuteCallback = parameter =>
                    {
                        if (!(parameter is long) || SelectedGroups == null)
                        {
                            return;
                        }

                        long groupKey = (long)parameter;
                        var placeKeys = SelectedGroups.Select(place => place.PlaceKey).Distinct().ToList();
                        LibraryAdapter.BeginInvoke(mediaLibrary =>
                        {
                            var members = mediaLibrary.Entities.FaceGroupPerson.Where(item => item.FKGroup == groupKey).Select(item => item.FKPerson).ToList();
                            foreach (var placeKey in placeKeys.Where(key => !members.Contains(key)))
                            {
                                mediaLibrary.Entities.FaceGroupPerson.AddObject(FaceGroupPerson.CreateFaceGroupPerson(0, groupKey, placeKey));
                            }

                            mediaLibrary.Save(true);
                        });
                    }
                };
            }
        }

        /// <summary>
        /// Starts editing the name of the group that is the parameter (a PlaceGroupViewModel); the
        /// group saves the new name.
        /// </summary>
        public ICommand RenamePlaceGroupCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = parameter => parameter is PlaceGroupViewModel,
                    ExecuteCallback = parameter => ((PlaceGroupViewModel)parameter).IsEditingName = true
                };
            }
        }

        /// <summary>
        /// After the user confirms, deletes the group that is the parameter (a PlaceGroupViewModel)
        /// from the library (its places stay) and takes its sidebar entry out; a screen showing the
        /// group goes back to the places.
        /// </summary>
        public ICommand DeletePlaceGroupCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = parameter => parameter is PlaceGroupViewModel,
                    ExecuteCallback = parameter =>
                    {
                        var group = (PlaceGroupViewModel)parameter;
                        if (UXMessageBox.Show(string.Format(CultureInfo.CurrentCulture, Strings.IDS_PLACES_DELETE_GROUP_QUESTION, group.GroupName),
                                              Strings.IDS_PLACES_DELETE_GROUP_TITLE, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                        {
                            return;
                        }

                        long groupKey = group.GroupKey;
                        LibraryAdapter.BeginInvoke(mediaLibrary =>
                        {
                            foreach (var member in mediaLibrary.Entities.FaceGroupPerson.Where(item => item.FKGroup == groupKey).ToList())
                            {
                                mediaLibrary.Entities.DeleteObject(member);
                            }

                            var faceGroup = mediaLibrary.Entities.FaceGroup.FirstOrDefault(item => item.PKGroup == groupKey);
                            if (faceGroup != null)
                            {
                                mediaLibrary.Entities.DeleteObject(faceGroup);
                            }

                            mediaLibrary.Save(true);
                        });

                        var entry = sidebarItems.FirstOrDefault(item => item.ItemContext == group);
                        if (entry != null)
                        {
                            sidebarItems.Remove(entry);
                        }

                        if (MainView.CurrentContentViewModel is ImageVideoPlaceGroupViewModel shown && shown.ItemContext == group)
                        {
                            MainView.TrySelectView(ContentType == "ContentType.Image" ? "MainViewMode.ImagePlacesBrowsing" : "MainViewMode.VideoPlacesBrowsing");
                        }
                    }
                };
            }
        }

        /// <summary>
        /// The view mode that shows one place group of this screen's media kind.
        /// </summary>
        private string PlaceGroupViewMode
        {
            get { return ContentType == "ContentType.Image" ? "MainViewMode.ImagePlaceGroupBrowsing" : "MainViewMode.VideoPlaceGroupBrowsing"; }
        }

        /// <summary>
        /// Adds the group's sidebar entry (in name order); a group just made by the user is shown.
        /// </summary>
        private void AddSidebar(FaceGroup faceGroup, bool isNewGroup)
        {
            if (faceGroup == null || sidebarItems.Any(item => item.ItemContext is PlaceGroupViewModel shown && shown.GroupKey == faceGroup.PKGroup))
            {
                return;
            }

            var group = new PlaceGroupViewModel(faceGroup.GroupName, this) { GroupKey = faceGroup.PKGroup };
            int index = 0;
            while (index < sidebarItems.Count
                   && string.Compare(sidebarItems[index].SidebarTitle, faceGroup.GroupName, StringComparison.CurrentCulture) <= 0)
            {
                index++;
            }

            sidebarItems.Insert(index, new PlaceGroupSidebarItem(faceGroup.GroupName, PlaceGroupViewMode, group, this));
            if (isNewGroup)
            {
                MainView.TrySelectView(PlaceGroupViewMode, group);
            }
        }

        /// <summary>
        /// A drive that comes or goes changes which places have items on hand: the groups are read
        /// again once they were loaded.
        /// </summary>
        private void LibraryAdapter_DeviceChanged(object sender, MediaLibraryDeviceChangedEventArgs e)
        {
            if (IsInitialized && !IsLoading)
            {
                Dispatcher.BeginInvoke(new Action(() => LoadPlaceGroups(false)));
            }
        }
    }
}
