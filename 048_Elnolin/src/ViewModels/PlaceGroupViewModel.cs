/*
 * View model for one place group: its name, file count, editing flag and thumbnail. A changed name
 * is written back to the local media library on its own invocation. Adding files, by command or by
 * drag and drop, goes through the owning places view model's AddToPlaceGroupCommand with this
 * group's GroupKey, and only while that view model is the main view's current content.
 */
using System.ComponentModel.Composition;
using System.Collections;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Ellemex.Library;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;
using Elnolin.Sdk;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.Interfaces;
using Elnolin.Sdk.ViewModels;
using System.Windows;

namespace Elnolin.ViewModels
{
    public class PlaceGroupViewModel : ViewModelBase, IAddToApplicable, ICheckableDropTarget, IDropTarget
    {
        private string groupName;
        private int placeFileCount;
        private bool isEditingName;
        private object libraryItem;

        public ImageVideoPlacesViewModel ImageVideoPlaces
        {
            get;
            private set;
        }

        /// <summary>
        /// Matched against PKGroup when a renamed name is saved, so it must be set before GroupName
        /// changes.
        /// </summary>
        public long GroupKey
        {
            get;
            set;
        }

        public string GroupName
        {
            get
            {
                return groupName;
            }
            set
            {
                if (groupName != value)
                {
                    groupName = value;

                    ReportPropertyChanged("GroupName");
                    // The save runs through BeginInvoke and reads the groupName field when it
                    // runs, so a second rename made first is what gets stored. If no record has
                    // PKGroup equal to GroupKey, nothing is saved.
                    MediaLibraries.LocalLibrary.BeginInvoke(mediaLibrary =>
                    {
                        var group = mediaLibrary.Entities.FaceGroup.FirstOrDefault(g => g.PKGroup == GroupKey);
                        if (group != null)
                        {
                            group.GroupName = groupName;
                            mediaLibrary.Save(true);
                        }
                    });
                }
            }
        }

        public int PlaceFileCount
        {
            get
            {
                return placeFileCount;
            }
            set
            {
                if (placeFileCount != value)
                {
                    placeFileCount = value;

                    ReportPropertyChanged("PlaceFileCount");
                }
            }
        }

        public bool IsEditingName
        {
            get
            {
                return isEditingName;
            }
            set
            {
                if (isEditingName != value)
                {
                    isEditingName = value;

                    ReportPropertyChanged("IsEditingName");
                }
            }
        }

        public object LibraryItem
        {
            get
            {
                // With no item set, a new box around the default photo thumbnail is returned on
                // every read.
                if (libraryItem == null)
                {
                    return new BoxImage<BitmapImage>(ImageProvider.DefaultPhotoThumbnail);
                }

                return libraryItem;
            }
            set
            {
                if (libraryItem != value)
                {
                    libraryItem = value;

                    ReportPropertyChanged("LibraryItem");
                }
            }
        }

        /// <summary>
        /// Assigns the field directly, so the initial name raises no change and is not saved to the
        /// library.
        /// </summary>
        public PlaceGroupViewModel(string groupName, ImageVideoPlacesViewModel imageVideoPlaces)
        {
            this.groupName = groupName;
            this.ImageVideoPlaces = imageVideoPlaces;
        }

        /// <summary>
        /// Each read builds a new command whose callbacks ignore their parameter and pass GroupKey
        /// to the places view model's command.
        /// </summary>
        public ICommand AddToPlaceGroupCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = parameter =>
                    {
                        return ImageVideoPlaces.AddToPlaceGroupCommand.CanExecute(this.GroupKey);
                    },
                    ExecuteCallback = parameter =>
                    {
                        ImageVideoPlaces.AddToPlaceGroupCommand.Execute(this.GroupKey);
                    },
                };
            }
        }


        public bool CanApplyAddTo
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// An expired trial refuses every drop. Otherwise Add is offered only when this group's
        /// places view model is the current content and its add command can execute with a null
        /// argument.
        /// </summary>
        public int CanDrop(DragEventArgs e, int insertionIndex)
        {
            if (LicenseHelper.IsTrialExpired())
            {
                return (int)DragDropHelper.DropAction.None;
            }

            if ((ImageVideoPlaces == base.MainView.CurrentContentViewModel)
                && ImageVideoPlaces.AddToPlaceGroupCommand.CanExecute(null))
            {
                return (int)DragDropHelper.DropAction.Add;
            }

            return (int)DragDropHelper.DropAction.None;
        }

        public void Drop(DragEventArgs e, int insertionIndex, object targetItem)
        {
            // Applies the view and command conditions from CanDrop before adding the dragged files
            // under GroupKey.
            if ((ImageVideoPlaces == base.MainView.CurrentContentViewModel)
                && ImageVideoPlaces.AddToPlaceGroupCommand.CanExecute(null))
            {
                ImageVideoPlaces.AddToPlaceGroupCommand.Execute(GroupKey);
            }
        }

        /// <summary>
        /// Returns the count of the list stored under the DragDropHelper type format. It returns 0
        /// when data is null, the conditions fail, or that entry is not an IList.
        /// </summary>
        public int GetAcceptedItemsCount(IDataObject data)
        {
            int acceptedItemsCount = 0;
            if (data != null
                && ImageVideoPlaces == base.MainView.CurrentContentViewModel
                && ImageVideoPlaces.AddToPlaceGroupCommand.CanExecute(null))
            {
                IList dragItems = data.GetData(typeof(DragDropHelper)) as IList;
                if (dragItems != null)
                {
                    acceptedItemsCount = dragItems.Count;
                }
            }
            return acceptedItemsCount;
        }
    }
}
