// Stand-in for FileExplorer's view model: the tree of this computer, the paths checked in it, and setting checks
// from a list of paths (IsChecking while it does).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using FileExplorer.Model;

namespace FileExplorer.ViewModel
{
    public class FileExplorerViewModel : INotifyPropertyChanged, IDisposable
    {
        private bool isChecking;

        public event PropertyChangedEventHandler PropertyChanged;

        public FileBase RootFolder { get; private set; }

        public bool IsChecking
        {
            get { return isChecking; }
            private set
            {
                isChecking = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsChecking"));
            }
        }

        public void LoadLocalExplorer()
        {
            RootFolder = new ComputerFolder(Environment.MachineName) { IsExpanded = true };
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("RootFolder"));
        }

        /// <summary>Checks each path's node, reading the folders on the way to it.</summary>
        public void SetCheckedPaths(IEnumerable<string> paths)
        {
            if (RootFolder == null || paths == null)
                return;
            IsChecking = true;
            try
            {
                foreach (var path in paths.ToList())
                {
                    var node = Find(path);
                    if (node != null)
                        node.IsChecked = true;
                }
            }
            finally
            {
                IsChecking = false;
            }
        }

        /// <summary>The topmost checked nodes' paths: a checked folder stands for all below it.</summary>
        public IEnumerable<string> GetCheckedPaths()
        {
            var result = new List<string>();
            if (RootFolder != null)
                Collect(RootFolder, result);
            return result;
        }

        public void Dispose()
        {
            RootFolder = null;
        }

        private static void Collect(FileBase node, List<string> result)
        {
            if (node.IsChecked == true && !string.IsNullOrEmpty(node.FullPath))
            {
                result.Add(node.FullPath);
                return;
            }
            if (node.IsChecked == false && !string.IsNullOrEmpty(node.FullPath))
                return;
            if (node.ChildrenLoaded || string.IsNullOrEmpty(node.FullPath))
            {
                foreach (var child in node.Children)
                    Collect(child, result);
            }
        }

        private FileBase Find(string path)
        {
            var full = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar);
            FileBase node = RootFolder;
            while (node != null)
            {
                if (string.Equals(node.FullPath.TrimEnd(Path.DirectorySeparatorChar), full, StringComparison.OrdinalIgnoreCase))
                    return node;
                node = node.Children.FirstOrDefault(c => IsSameOrParent(c.FullPath, full));
            }
            return null;
        }

        private static bool IsSameOrParent(string candidate, string path)
        {
            var c = candidate.TrimEnd(Path.DirectorySeparatorChar);
            return string.Equals(c, path, StringComparison.OrdinalIgnoreCase)
                   || path.StartsWith(c + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
        }
    }
}
