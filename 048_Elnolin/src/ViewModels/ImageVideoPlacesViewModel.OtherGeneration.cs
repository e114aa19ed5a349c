using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using GalaSoft.MvvmLight.Command;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Library.Extensions;
using Elnolin.Do.Contracts.Data;
using Elnolin.Sdk.Composition;
using Elnolin.Sdk.Services;
using Elnolin.Sdk.ViewModels;
using Elnolin.Sdk.ViewModels.Utilities;
using MediaLibrary = Ellemex.Framework.MediaLibrary.MediaLibrary;
using Timer = System.Timers.Timer;
using MediaHub_Main_GUI.MediaCenterApp.ViewModel;
using PropertyKeys = Elnolin.Sdk.Contracts.Data.Base.PropertyKeys;
using ErrorStatus = Elnolin.Sdk.Contracts.DataServices.ErrorStatus;
using GalaSoft.MvvmLight.Threading;
using MediaHub.Common.Extensions;
using Elnolin.Sdk.Contracts.Data;
using Elnolin.Sdk.Contracts.DataServices;
using Elnolin.Sdk.Resources;
using Service = Elnolin.Sdk.Contracts.DataServices.Service;


namespace Elnolin.ViewModels
{
    /// <summary>
    /// View model for places tab in image and video type libraries.
    /// </summary>
    public partial class ImageVideoPlacesViewModel : MainViewModelBase, IPlacesTabViewModel, Ellemex.Library.IDropTargetExtension, Ellemex.Library.IDropTarget, IItemInfoSupportingViewModel, ISelectionProvider, IBrowsingExtension, Ellemex.Library.IDragSource
    {
        /// <summary>
        /// Adds places to existing place item group.
        /// </summary>
        /// <param name="places"> Place items which need to be added to existing group.</param>
        /// <param name="pl"> Place view model to which place items belong.</param>
        public static void AddToPlaces(List<long> places, PlacesViewModel pl)
        {
            if (pl.Places == null || pl.Places.Items == null)
            {
                return;
            }
            var existingGroups = pl.Places.Items.Where(pi => places.Contains(pi.FileKey)) as IEnumerable<LibraryItemViewModel>;
            if (existingGroups == null)
            {
                return;
            }
            // The group list is copied before removal so that the lazy Where query is not read
            // again after the source has changed.
            var copyList = new List<LibraryItemViewModel>(existingGroups);
            // Removing the matching items and adding them again moves them to the end of the
            // collection in their present order.
            pl.Places.RemoveRangeFromSource(copyList);
            pl.Places.AddRange(copyList);
        }

        /// <summary>
        /// Method which inserts groups to groupview collection sorting it.
        /// </summary>
        /// <param name="placeType"></param>
        /// <param name="groups"> Groups to be added.</param>
        public void AddGroups(PlaceType placeType, List<PlaceGroupItemViewModel> groups)
        {
            Dispatch(() =>
            {
                if (groupCollection == null)
                {
                    groupCollection = CreateGroupCollectionView(null);
                }

                // Adding item sorted here
                foreach (var g in groups)
                {
                    // Counts items whose name sorts at or before the new one in the current
                    // culture, so a name equal to an existing one is placed after it. For existing
                    // names "A", "B", "B", "C" and new "B", insertAt is 3.
                    var insertAt = groupCollection.Count(it => string.Compare(it.Name, g.Name, StringComparison.CurrentCulture) <= 0);
                    groupCollection.Insert(insertAt,g);
                }
            });
            // Reads the count after Dispatch returns, so it is only current if Dispatch runs the
            // insert synchronously on this thread.
            ItemCount = groupCollection.Count;
            ReportPropertyChanged("ItemCount");
            groups.ForEach(group => group.PlacesView = this);
            ReportItemsChanged(TagItemsChangedType.Added, groups);
        }

        /// <summary>
        /// Method to host place people group.
        /// </summary>
        /// <param name="groupName"> Name of place people group.</param>
        /// <param name="placeKeys"> Keys of places whose faces to add.</param>
        protected override void CreateNewFaceGroup(string groupName,  IEnumerable<long> placeKeys )
        {
            // IsLoading is set here and is not reset anywhere in this method.
            IsLoading = true;
            Task.Factory.StartNew(() =>
            {
                MediaLibrary.GetMediaLibraryWithRetry(mediaLibrary =>
                {
                    // Only the exact string "ContentType.Image" picks the image group type. Every
                    // other content type, null included, makes a video group.
                    long type = ContentType == "ContentType.Image" ? ((int)FaceGroupType.FaceGroupTypeImage) : ((int)FaceGroupType.FaceGroupTypeVideo);
                    var faceGroup = FaceGroup.CreateNewFaceGroup(mediaLibrary.Entities, groupName,
                                FaceGroupSortingMode.FaceGroupSortingModeFront, type);
                    // This save must come before the reload by name, or the query would not find
                    // the new group.
                    mediaLibrary.Save();
                    if (!placeKeys.IsNullOrEmpty())
                    {
                        // Reloads the group by name and type after the first save, so PKGroup
                        // comes from the stored row. If two groups share that name and type, the
                        // one with the highest key, the newest, is used.
                        faceGroup = mediaLibrary.Entities.FaceGroup.Where(fg => fg.GroupName == faceGroup.GroupName && fg.GroupType == type).OrderByDescending(fg => fg.PKGroup).FirstOrDefault();
                        foreach (var p in placeKeys)
                        {
                            var fp = FaceGroupPerson.CreateFaceGroupPerson(0, faceGroup.PKGroup, p);
                            mediaLibrary.Entities.FaceGroupPerson.AddObject(fp);
                        }
                        mediaLibrary.Save();
                    }
                    //Sidebar will be automatically refreshed.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() => AddSidebar(faceGroup,true)));
                });
            });
        }
    }
}
