using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Media;

namespace ZennoRo.Model
{
    /// <summary>
    /// A folder as the explorer tree and the list of added folders show it: its node data, its
    /// check state (null = partly checked), its loaded child folders and its files.
    /// </summary>
    public class FolderInfo : INotifyPropertyChanged
    {
        private string _fullPath;
        private string _displayName;
        private ImageSource _icon;
        private bool? _isChecked = false;
        private bool _isSelectedItem;
        private bool _isExpanded;

        public event PropertyChangedEventHandler PropertyChanged;

        public string FullPath
        {
            get { return _fullPath; }
            set { _fullPath = value; OnPropertyChanged("FullPath"); }
        }

        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; OnPropertyChanged("DisplayName"); }
        }

        public ImageSource Icon
        {
            get { return _icon; }
            set { _icon = value; OnPropertyChanged("Icon"); }
        }

        public bool? IsChecked
        {
            get { return _isChecked; }
            set { _isChecked = value; OnPropertyChanged("IsChecked"); }
        }

        public bool IsSelectedItem
        {
            get { return _isSelectedItem; }
            set { _isSelectedItem = value; OnPropertyChanged("IsSelectedItem"); }
        }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set { _isExpanded = value; OnPropertyChanged("IsExpanded"); }
        }

        /// <summary>
        /// The node this folder was made from; null for a folder added by path.
        /// </summary>
        public FileExplorerData FileExplorerData { get; set; }

        public FolderInfo Parent { get; set; }

        /// <summary>
        /// Until the folder is first expanded this holds at most one placeholder (IsPlaceholder).
        /// </summary>
        public ObservableCollection<FolderInfo> ChildNodes { get; } = new ObservableCollection<FolderInfo>();

        public bool IsPlaceholder { get; set; }

        public bool IsLoaded { get; set; }

        public List<string> AllFiles { get; set; }

        public List<string> CheckedFiles { get; set; }

        private void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
