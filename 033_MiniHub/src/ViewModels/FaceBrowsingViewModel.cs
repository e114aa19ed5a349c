using System;
using System.Collections.Generic;
using System.Linq;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.ViewModels;

namespace MiniHub.ViewModels
{
    /// <summary>
    /// The face groups (persons) of the library shown as a stack (FaceStackView): the groups the
    /// user picked and the switch to their detail; whether the face views show faces rather than
    /// whole pictures is shared by all of them (ShowFaceThumbnail).
    /// </summary>
    [ExportViewModel("MainViewMode.FaceBrowsing")]
    public class FaceBrowsingViewModel : MainViewModelBase
    {
        private IList<CollectionViewGroupWrapper> selectedGroups = new List<CollectionViewGroupWrapper>();
        private bool isDetailView;

        /// <summary>
        /// Whether the face views show the faces (true, the default) or the whole pictures.
        /// </summary>
        public static bool ShowFaceThumbnail { get; set; } = true;

        public IList<CollectionViewGroupWrapper> SelectedGroups
        {
            get { return selectedGroups; }
        }

        /// <summary>
        /// Whether the items of the selected groups are shown instead of the stack of groups.
        /// </summary>
        public bool IsDetailView
        {
            get { return isDetailView; }
            private set
            {
                if (isDetailView != value)
                {
                    isDetailView = value;
                    ReportPropertyChanged(nameof(IsDetailView), nameof(CanGoBack));
                }
            }
        }

        public override bool CanGoBack
        {
            get { return IsDetailView; }
        }

        public void SetSelectedGroups(IEnumerable<CollectionViewGroupWrapper> value)
        {
            selectedGroups = value == null ? new List<CollectionViewGroupWrapper>() : value.Where(group => group != null).ToList();
            ReportPropertyChanged(nameof(SelectedGroups));
        }

        /// <summary>
        /// Shows the items of the selected groups; nothing happens while no group is selected.
        /// </summary>
        public void SwitchToDetailView()
        {
            if (selectedGroups.Count > 0)
            {
                IsDetailView = true;
            }
        }

        public override void GoBack()
        {
            IsDetailView = false;
        }
    }
}
