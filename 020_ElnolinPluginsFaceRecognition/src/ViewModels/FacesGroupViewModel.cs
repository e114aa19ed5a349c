using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Ellemex.Framework.MediaLibrary;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.Interfaces;

namespace Elnolin.Plugins.FaceRecognition.ViewModels
{
    /// <summary>
    /// A face group (a FaceGroup2 row): its name, which the user edits in place, its persons with
    /// their counts, how its faces are sorted and which of them are selected in its view.
    /// </summary>
    public class FacesGroupViewModel : INotifyPropertyChanged
    {
        private string groupName;
        private string nameBeforeEditing;
        private bool isEditingName;
        private int faceCount;
        private int photoCount;
        private int videoCount;
        private IEnumerable<IUIMediaItem> selectedItems;

        public FacesGroupViewModel()
        {
            GroupPersons = new ObservableCollection<FacesGroupPersonViewModel>();
            UnNamedFacesCount = new Dictionary<long, int>();
            NamedFacesCount = new Dictionary<long, IEnumerable<long>>();
        }

        public FacesGroupViewModel(long groupKey, string groupName, FaceGroupSortingMode sortingMode)
            : this()
        {
            GroupKey = groupKey;
            this.groupName = groupName;
            SortingMode = sortingMode;
        }

        /// <summary>
        /// Raised when the user renamed a group (the sender).
        /// </summary>
        public static event EventHandler<FacesGroupEventArgs> GroupChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        public long GroupKey { get; set; }

        public string GroupName
        {
            get { return groupName; }
            set { Set(ref groupName, value, "GroupName"); }
        }

        public FaceGroupSortingMode SortingMode { get; set; }

        /// <summary>
        /// How the group's faces are grouped in its view: by date or by person.
        /// </summary>
        public FaceItemGroupingMode GroupingMode
        {
            get { return SortingMode == FaceGroupSortingMode.Person ? FaceItemGroupingMode.Person : FaceItemGroupingMode.Day; }
        }

        /// <summary>
        /// Whether the group's persons are kept up to date by the program (their key faces follow
        /// the persons' key faces).
        /// </summary>
        public bool IsAutoOperate { get; set; }

        /// <summary>
        /// While true the name is edited in place; when editing ends with another name, the
        /// rename is reported through GroupChanged.
        /// </summary>
        public bool IsEditingName
        {
            get { return isEditingName; }
            set
            {
                if (isEditingName == value)
                {
                    return;
                }

                isEditingName = value;
                if (value)
                {
                    nameBeforeEditing = groupName;
                }
                else if (!string.IsNullOrWhiteSpace(groupName) && groupName != nameBeforeEditing)
                {
                    GroupChanged?.Invoke(this, new FacesGroupEventArgs(this, FacesGroupAction.Rename));
                }
                else
                {
                    SetOldName();
                }

                OnPropertyChanged("IsEditingName");
            }
        }

        public ObservableCollection<FacesGroupPersonViewModel> GroupPersons { get; private set; }

        public IEnumerable<long> PersonKeys
        {
            get { return GroupPersons.Select(person => person.PersonKey).ToList(); }
        }

        /// <summary>
        /// The number of unnamed faces of each person of the group.
        /// </summary>
        public Dictionary<long, int> UnNamedFacesCount { get; private set; }

        /// <summary>
        /// The keys of the named faces of each person of the group.
        /// </summary>
        public Dictionary<long, IEnumerable<long>> NamedFacesCount { get; private set; }

        public int FaceCount
        {
            get { return faceCount; }
            set { Set(ref faceCount, value, "FaceCount"); }
        }

        public int PhotoCount
        {
            get { return photoCount; }
            set { Set(ref photoCount, value, "PhotoCount"); }
        }

        public int VideoCount
        {
            get { return videoCount; }
            set { Set(ref videoCount, value, "VideoCount"); }
        }

        public int PersonCount
        {
            get { return GroupPersons.Count; }
        }

        /// <summary>
        /// The items selected in the group's view (null: none kept yet).
        /// </summary>
        public IEnumerable<IUIMediaItem> SelectedItems
        {
            get { return selectedItems; }
        }

        public void SetSelectedItems(IEnumerable<IUIMediaItem> items)
        {
            selectedItems = items == null ? null : items.ToList();
        }

        /// <summary>
        /// Makes the group's persons the given ones: persons no longer in the group are dropped,
        /// new ones added with no counts yet.
        /// </summary>
        public void UpdatePersonCount(IEnumerable<long> personKeys)
        {
            var keys = personKeys == null ? new List<long>() : personKeys.Distinct().ToList();
            foreach (var person in GroupPersons.Where(person => !keys.Contains(person.PersonKey)).ToList())
            {
                GroupPersons.Remove(person);
                UnNamedFacesCount.Remove(person.PersonKey);
                NamedFacesCount.Remove(person.PersonKey);
            }

            foreach (var key in keys.Where(key => GroupPersons.All(person => person.PersonKey != key)))
            {
                GroupPersons.Add(new FacesGroupPersonViewModel { PersonKey = key });
            }

            OnPropertyChanged("PersonKeys");
            OnPropertyChanged("PersonCount");
        }

        /// <summary>
        /// Puts back the name the group had before it was edited (the new one was refused).
        /// </summary>
        public void SetOldName()
        {
            if (nameBeforeEditing != null)
            {
                GroupName = nameBeforeEditing;
            }
        }

        /// <summary>
        /// Stores the group's sorting mode in its row.
        /// </summary>
        public void SaveCurrentSortingMode()
        {
            var groupKey = GroupKey;
            var sortingMode = SortingMode;
            MediaLibraries.LocalLibrary.BeginInvoke(mediaLibrary =>
            {
                var faceGroup = FaceGroup2.GetFaceGroup(mediaLibrary.Entities, groupKey);
                if (faceGroup != null && faceGroup.FaceGroupSortingMode != sortingMode)
                {
                    faceGroup.FaceGroupSortingMode = sortingMode;
                    mediaLibrary.Save();
                }
            });
        }

        private void Set<T>(ref T field, T value, string propertyName)
        {
            if (Equals(field, value))
            {
                return;
            }

            field = value;
            OnPropertyChanged(propertyName);
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
