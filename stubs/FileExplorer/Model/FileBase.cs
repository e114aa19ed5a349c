// Stand-in for FileExplorer's FileBase: a node of the tree (the computer, a drive, a folder or a file). Children are
// read from disk when first needed. Checking a node checks or clears everything below it and sets its parents to
// checked, cleared or mixed (null); every change raises ItemCheckedChanged, flagged IsProperty only for the node
// whose check box was set.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;

namespace FileExplorer.Model
{
    public class FileBase : IFile, INotifyPropertyChanged
    {
        public static event EventHandler<ContentEventArgs<IFile>> ItemCheckedChanged;

        private ObservableCollection<FileBase> children;
        private bool? isChecked = false;
        private bool isExpanded;

        public FileBase(string name, string fullPath, bool isFolder, FileBase parent)
        {
            Name = name;
            FullPath = fullPath;
            IsFolder = isFolder;
            Parent = parent;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Name { get; private set; }

        public string FullPath { get; private set; }

        public bool IsFolder { get; private set; }

        public FileBase Parent { get; private set; }

        public bool IsExpanded
        {
            get { return isExpanded; }
            set
            {
                isExpanded = value;
                OnPropertyChanged("IsExpanded");
                OnPropertyChanged("Children");
            }
        }

        public ObservableCollection<FileBase> Children
        {
            get
            {
                if (children == null)
                {
                    children = new ObservableCollection<FileBase>(LoadChildren());
                    if (isChecked.HasValue)
                    {
                        foreach (var child in children)
                            child.isChecked = isChecked;
                    }
                }
                return children;
            }
        }

        internal bool ChildrenLoaded
        {
            get { return children != null; }
        }

        public bool? IsChecked
        {
            get { return isChecked; }
            set
            {
                if (isChecked == value)
                    return;
                SetChecked(value, true);
            }
        }

        private void SetChecked(bool? value, bool isProperty)
        {
            isChecked = value;
            OnPropertyChanged("IsChecked");
            ItemCheckedChanged?.Invoke(this, new ContentEventArgs<IFile>(this, isProperty));
            if (value.HasValue && children != null)
            {
                foreach (var child in children.Where(c => c.isChecked != value))
                    child.SetCheckedDown(value.Value);
            }
            Parent?.UpdateFromChildren();
        }

        private void SetCheckedDown(bool value)
        {
            isChecked = value;
            OnPropertyChanged("IsChecked");
            ItemCheckedChanged?.Invoke(this, new ContentEventArgs<IFile>(this, false));
            if (children != null)
            {
                foreach (var child in children.Where(c => c.isChecked != value))
                    child.SetCheckedDown(value);
            }
        }

        private void UpdateFromChildren()
        {
            bool? state = children == null || children.Count == 0 ? isChecked
                : children.All(c => c.isChecked == true) ? true
                : children.All(c => c.isChecked == false) ? (bool?)false
                : null;
            if (state == isChecked)
                return;
            isChecked = state;
            OnPropertyChanged("IsChecked");
            ItemCheckedChanged?.Invoke(this, new ContentEventArgs<IFile>(this, false));
            Parent?.UpdateFromChildren();
        }

        protected virtual FileBase[] LoadChildren()
        {
            if (!IsFolder)
                return new FileBase[0];
            try
            {
                var info = new DirectoryInfo(FullPath);
                var folders = info.EnumerateDirectories()
                    .Where(d => (d.Attributes & (FileAttributes.Hidden | FileAttributes.System)) == 0)
                    .OrderBy(d => d.Name, StringComparer.CurrentCultureIgnoreCase)
                    .Select(d => new FileBase(d.Name, d.FullName, true, this));
                var files = info.EnumerateFiles()
                    .Where(f => (f.Attributes & (FileAttributes.Hidden | FileAttributes.System)) == 0)
                    .OrderBy(f => f.Name, StringComparer.CurrentCultureIgnoreCase)
                    .Select(f => new FileBase(f.Name, f.FullName, false, this));
                return folders.Concat(files).ToArray();
            }
            catch (UnauthorizedAccessException)
            {
                return new FileBase[0];
            }
            catch (IOException)
            {
                return new FileBase[0];
            }
        }

        protected void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
